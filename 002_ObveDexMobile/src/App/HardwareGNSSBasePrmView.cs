/*
 * Edits the reference station settings for RTK measurement: how correction data is carried
 * (external radio or internal Bluetooth), the base coordinate, the RTK data format, and the serial
 * port, baud rate and parity. The constructor builds the views, and the connection type choices
 * depend on the GNSS control's antenna ID. Changing the type shows or hides the serial views.
 * OnInitialzeView loads the stored base and serial settings into the views. On confirmation,
 * DoWork checks that a base coordinate is set, then WriteConfig stores the rover correction
 * source, the base settings and the serial settings, and finally the coordinate is saved to its
 * stack.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;


namespace ObveDex.Mobile.App
{
	/// <summary>基準局要否設定画面</summary>
    public class HardwareGNSSBasePrmView : BaseReferencePositionView
    {
        //----------------------------------------------------------------
        // プロパティ

        /// <summary>GNSSコントロール</summary>
        public GNSSControl GNSSControl { get; set; }
        
        //----------------------------------------------------------------
        // メソッド

        /// <summary>コンストラクタ</summary>
        public HardwareGNSSBasePrmView(
            DataCenter dataCenter, GNSSControl gnssControl
        )
        {
            // Initialize receives gnssControl directly because the GNSSControl property is
            // assigned only after it returns. The property is read later by OnInitialzeView.
            Initialize(dataCenter, gnssControl);
            this.GNSSControl = gnssControl;
        }
        /// <summary>初期化</summary>
        private void Initialize(
            DataCenter dataCenter, GNSSControl gnssControl
        )
        {
            ViewList = new List<BaseViewObject >();
       
            ViewTitle = Properties.Resources.CommunicationsGNSSSettingsBase;

            LayoutType = LayoutType.Normal;

            //----------------------------------------------------------
            this.ViewGNSSBaseType = new View_GNSSBaseType(gnssControl);
            // Each change of the connection type runs viewGNSSBase_SelectedChenged, which shows or
            // hides the serial views.
            this.ViewGNSSBaseType.SelectedChanged = viewGNSSBase_SelectedChenged;
            this.ViewGNSSBaseType.TextMainWeight = 1.0f;
            this.ViewGNSSBaseType.TextDataWeight = 2.0f;
            ViewList.Add(this.ViewGNSSBaseType);
          

            this.ViewBasePosition = new ViewGNSSCoordinate(dataCenter);
            this.ViewBasePosition.TextMain = Properties.Resources.CommunicationsGNSSSettingsBase_Coordinate;
            this.ViewBasePosition.TextMainWeight = 1.0f;
            this.ViewBasePosition.TextDataWeight = 2.0f;
            // The stack path built from dataCenter and "GNSSBase\\BasePosition" is where DoWork
            // later writes the chosen coordinate through WriteStack.
            this.ViewBasePosition.StackPath = StackTool.GetStackPath(  dataCenter , "GNSSBase\\BasePosition" );
            ViewList.Add( this.ViewBasePosition );

            //----------------------------------------------------------
            this.ViewRtkFormat = new ViewRtkFormat();
            this.ViewRtkFormat.TextMainWeight = 1.0f;
            this.ViewRtkFormat.TextDataWeight = 2.0f;
            ViewList.Add(this.ViewRtkFormat);

            //----------------------------------------------------------
            this.ViewSerialPort = new ViewSerialPort();
            this.ViewSerialPort.TextMainWeight = 1.0f;
            this.ViewSerialPort.TextDataWeight = 2.0f;
            ViewList.Add(this.ViewSerialPort);

            this.ViewSerialBaudRate = new ViewSerialBaudRate();
            this.ViewSerialBaudRate.TextMainWeight = 1.0f;
            this.ViewSerialBaudRate.TextDataWeight = 2.0f;
            ViewList.Add(this.ViewSerialBaudRate);

            this.ViewSerialParity = new ViewSerialParity();
            this.ViewSerialParity.TextMainWeight = 1.0f;
            this.ViewSerialParity.TextDataWeight = 2.0f;
            ViewList.Add(this.ViewSerialParity);
        }

        //----------------------------------------------------------------
        // 以下、View毎の表示・非表示をしめす。ViewGNSSBaseTypeで選択されているGPS基準局（外部・内蔵BT)に応じて
        // RTK基準局の設定が切り替わる。
        /// <summary>基準局入力方法</summary>
        public View_GNSSBaseType ViewGNSSBaseType { get; private set; }

        /// <summary>基準局座標入力</summary>
        public ViewGNSSCoordinate  ViewBasePosition { get; private set; }

        /// <summary>観測データ形式</summary>
        public ViewRtkFormat ViewRtkFormat { get; private set; }

        /// <summary>ポート</summary>
        public ViewSerialPort ViewSerialPort { get; private set; }

        /// <summary>ボーレート</summary>
        public ViewSerialBaudRate ViewSerialBaudRate { get; private set; }

        /// <summary>データビット</summary>
        public ViewSerialDataBits ViewSerialDataBits { get; private set; }

        /// <summary>パリティ</summary>
        public ViewSerialParity ViewSerialParity { get; private set; }

        /// <summary>ストップビット</summary>
        public ViewSerialStopBits ViewSerialStopBits { get; private set; }

		/// <summary>GPS基準局接続形態（外部・内蔵Bluetooth)変更時に呼び出される処理</summary>
        private void viewGNSSBase_SelectedChenged( object sender, EventArgs e )
        {
            try
            {
				//----------------------------------------------------------------
				// ポート、ボーレート、パリティの表示・非表示切替
                var type = this.ViewGNSSBaseType.Item;
                bool visible = true;
                // Any type other than the two cases keeps visible at true. For example, choosing
                // RTKLongRangeBase hides port, baud rate and parity, while choosing RTKBase shows
                // them again.
                switch (type) 
                {
				//----------------------------------------------------------------
				// 外部無線機
				case GNSSSurveySettings.Type.RTKBase:
                    visible = true;
                    break;

				//----------------------------------------------------------------
				// 内蔵Bluetooth
				case GNSSSurveySettings.Type.RTKLongRangeBase:
                    visible = false;
                    break;
                }

                // The same flag goes to each serial view in the list. Data bits and stop bits are
                // not in this screen's ViewList and are not touched.
                this.ViewSerialPort.Visible = visible;
                this.ViewSerialBaudRate.Visible = visible;
                this.ViewSerialBaudRate.Visible = visible;
                this.ViewSerialParity.Visible = visible;
            }
            catch (Exception ex)
            {
                // An exception in the handler is reported through MesBox.ShowUnexpected instead of
                // leaving the selection event.
                MesBox.ShowUnexpected(ex);
            }
        }

        //----------------------------------------------------------------
        /// <summary>設定表示命令</summary>
		/// <remarks>DoModal()から実行されます</remarks>
        public override void OnInitialzeView()
        {
			//----------------------------------------------------------------
			// RTK基準局用データを取得
            MeasureSettingGNSSPrmIO measureSettingGnssBaseIO = new MeasureSettingGNSSPrmIO();
            measureSettingGnssBaseIO.Read();

            // Changes made to baseSetting in this method are not passed to
            // SetCurrentSettingsRTKBase here. WriteConfig fetches the base settings again and
            // stores the values taken from the views.
            GNSSSurveySettings baseSetting = GNSSSurveySettings.GetCurrentSettingsRTKBase();

			//----------------------------------------------------------------
			// 内蔵モデムの受振機の場合、外部モデムを選択しないよう制限する
            if (this.GNSSControl != null)
            {
                // View_GNSSBaseType offers the RTKLongRangeBase choice only for antenna ID 608, so
                // for any other ID a stored RTKLongRangeBase is replaced by RTKBase before it is
                // shown. With no GNSSControl, the stored type is kept as is.
                if (GNSSControl.InstInformation.AntennaID != 608)
                {
                    if (baseSetting.CorrectionDataSourceType == GNSSSurveySettings.Type.RTKLongRangeBase)
                    {
                        baseSetting.CorrectionDataSourceType = GNSSSurveySettings.Type.RTKBase;
                    }
                }
            }
			
			//----------------------------------------------------------------
			// 表示
            this.ViewGNSSBaseType.Item = baseSetting.CorrectionDataSourceType;

            this.ViewRtkFormat.Item = baseSetting.RTKBase.RtkFormat;

            // Only port, baud rate and parity are shown on this screen. As on the serial settings
            // screen, the port is added to the port view's stack before being selected.
            GNSSSurveySettings.RS232C serialPrm = GNSSSurveySettings.GetCurrentSerialPrm();
            this.ViewSerialPort.AddStack(serialPrm.Port);
            this.ViewSerialPort.Port = serialPrm.Port;
            this.ViewSerialBaudRate.Item = serialPrm.BaudRate;
            this.ViewSerialParity.Item = serialPrm.Parity;
        }

        //----------------------------------------------------------------
        /// <summary>基準局選択呼出し命令</summary>
        public bool DoWork()
        {
			//----------------------------------------------------------------
			// 基準局座標の確認
            SurveyCoordinate refData = this.ViewBasePosition.Item;
            // A coordinate without both horizontal components counts as not set. The method then
            // warns and returns false before anything is written, so no setting or stack changes.
            if (!refData.Coordinate.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectBasePoint);
                return false;
            }
			
			//----------------------------------------------------------------
			// 基準局設定（ RTKBase/RTKLongRangeBase )を更新
			WriteConfig();
			
			//----------------------------------------------------------------
			// 座標スタックの更新
			this.ViewBasePosition.InputType = refData.DataSource == SurveyCoordinate.DataSourceT.GnssAlonePositioning
                ? CoordInputType.DirectGNSS : CoordInputType.CoordinateSystem;
            // The input type set just before this comes from the coordinate's source: a
            // GnssAlonePositioning result is stored as DirectGNSS, anything else as
            // CoordinateSystem. The stack is written only after WriteConfig has stored the
            // settings.
            this.ViewBasePosition.WriteStack();
            
            //----------------------------------------------------------------
            switch (this.ViewBasePosition.InputType)
            {
                // Only the CoordinateSystem case is handled; a DirectGNSS coordinate is left
                // unchanged. When the elevation equals Distance.DataEmpty, the item is replaced by
                // a coordinate with the same N and E and a Z of 0. For example, N 100, E 200 with
                // no elevation becomes (100, 200, 0).
                case CoordInputType.CoordinateSystem:
                    //標高だけ情報が無い可能性があるので補完
                    if (refData.Coordinate.Z == Distance.DataEmpty)
                    {
                        this.ViewBasePosition.Item.Coordinate = new Coordinate(refData.Coordinate.N, refData.Coordinate.E, 0);
                    }
                    break;
            }

            //----------------------------------------------------------------
            return true;
        }

        //----------------------------------------------------------------
        /// <summary>基準局設定（ RTKBase/RTKLongRangeBase )を更新</summary>
        public void WriteConfig()
        {
            // The rover correction parameters are read first, so values this method leaves alone
            // are written back unchanged by Write. One such value is the Bluetooth entry when
            // RTKBase is chosen.
            CorrectionDataSourceRtkRoverPrmIO  rtkBaseIO = new CorrectionDataSourceRtkRoverPrmIO();
            rtkBaseIO.Read();

			//-----------------------------
			// Bluetooth接続先の更新
            if (this.ViewGNSSBaseType.Item == GNSSSurveySettings.Type.RTKLongRangeBase)
            {
                var bluetoothIDPrmIO = new UtilityCommPrmGNSSView.BluetoothIDPrmIO();
                // The Bluetooth partner is read for the R4s instrument type. Only when its address
                // is non-empty is it recorded in the "GNSSBase\\Bluetooth" stack and copied to the
                // rover parameters. Otherwise the rover's Bluetooth address and name are set to
                // empty strings.
                bluetoothIDPrmIO.Read(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R4s);
                if (!string.IsNullOrEmpty(bluetoothIDPrmIO.Address))
                {
                    var viewCommGnssBluetoothID = new UtilityCommPrmTSMoterView.View_BluetoothID();
                    var path = StackTool.GetStackPath(null, "GNSSBase\\Bluetooth");
                    viewCommGnssBluetoothID.StackPath = path;

                    viewCommGnssBluetoothID.AddStackList(
                        bluetoothIDPrmIO.Address, bluetoothIDPrmIO.Name);
                    viewCommGnssBluetoothID.WriteStack();

                    rtkBaseIO.Bluetooth.Address = bluetoothIDPrmIO.Address;
                    rtkBaseIO.Bluetooth.Name = bluetoothIDPrmIO.Name;
                }
                else
                {
                    rtkBaseIO.Bluetooth.Address = string.Empty;
                    rtkBaseIO.Bluetooth.Name = string.Empty;
                }
            }

			//-----------------------------
			// 基準局のタイプを移動局のタイプに変換
            switch (this.ViewGNSSBaseType.Item)
            {
                // RTKBase becomes RTKRover and RTKLongRangeBase becomes RTKLongRangeRover. Any
                // other value leaves the type that was read from storage.
                case GNSSSurveySettings.Type.RTKBase:
                    rtkBaseIO.CorrectionDataSourceType = GNSSSurveySettings.Type.RTKRover;
                    break;

                case GNSSSurveySettings.Type.RTKLongRangeBase:
                    rtkBaseIO.CorrectionDataSourceType = GNSSSurveySettings.Type.RTKLongRangeRover;
                    break;
            }

			//-----------------------------
			// 移動局の補正データ設定を更新
            rtkBaseIO.Write();

			//-----------------------------
			// 基準局設定を更新
			// 基準点の座標は更新しない。
            GNSSSurveySettings baseSetting = GNSSSurveySettings.GetCurrentSettingsRTKBase();

            // Only the RTK format and the connection type are taken from the views before
            // SetCurrentSettingsRTKBase stores the settings.
            baseSetting.RTKBase.RtkFormat = this.ViewRtkFormat.Item;
            baseSetting.CorrectionDataSourceType = this.ViewGNSSBaseType.Item;

            GNSSSurveySettings.SetCurrentSettingsRTKBase(baseSetting);

			//-----------------------------
			// シリアル設定を更新
            GNSSSurveySettings.RS232C serialPrm = GNSSSurveySettings.GetCurrentSerialPrm();
            // Only port, baud rate and parity are replaced. Data bits and stop bits keep the
            // values already stored, because this screen's list has no views for them.
            serialPrm.Port = this.ViewSerialPort.Port;
            serialPrm.BaudRate = this.ViewSerialBaudRate.Item;
            serialPrm.Parity = this.ViewSerialParity.Item;

            GNSSSurveySettings.SetCurrentSerialPrm(serialPrm);
        }

		/// <summary>設定情報取得命令</summary>
		/// <remarks>OK/キャンセルに関わらず、DoModal()から実行されます</remarks>
        public override void OnGetViewData()
        {
        }
		
		
        //----------------------------------------------------------------
        /// <summary>基準局入力方法</summary>
        public class View_GNSSBaseType : ViewObject
        {
            /// <summary>コンストラクタ</summary>
            public View_GNSSBaseType( GNSSControl gnssControl )
            {
                // RTKBase is always the first choice. RTKLongRangeBase is added only when a
                // GNSSControl is given and its antenna ID is 608, so with a null control the list
                // has one entry.
                this.StackList.Add(
                    new SelectItemData(
                            GNSSSurveySettings.Type.RTKBase,
                            ToString(GNSSSurveySettings.Type.RTKBase)));

                if (gnssControl != null)
                {
                    if (gnssControl.InstInformation.AntennaID == 608)
                    {
                        this.StackList.Add(
                            new SelectItemData(
                                    GNSSSurveySettings.Type.RTKLongRangeBase,
                                    ToString(GNSSSurveySettings.Type.RTKLongRangeBase)));
                    }
                }

                this.TextMain = Properties.Resources.CommunicationsGNSSReferenceType;
                this.ViewControlType = ViewControlType.Select;
                // The selection starts at RTKBase until OnInitialzeView assigns the stored type.
                this.Item = GNSSSurveySettings.Type.RTKBase;
            }

            /// <summary>選択されている基準局種別</summary>
            public GNSSSurveySettings.Type Item
            {
                // The getter casts the data of the selected entry back to the type. The setter
                // stores the value together with its display text from ToString.
                get { return (GNSSSurveySettings.Type)this.SelectItemData.Data; }
                set { this.SetData(value, ToString(value)); }
            }

            /// <summary>出力文字列の取得</summary>
            public override string ToString()
            {
                return ToString(this.Item);
            }

            /// <summary>出力文字列の取得</summary>
            static private String ToString(GNSSSurveySettings.Type type)
            {
                // Any type other than the two listed, for example RTKRover, falls back to the
                // external radio text.
                switch (type)
                {
                    case GNSSSurveySettings.Type.RTKBase: return Properties.Resources.CommunicationsGNSSRTKComType_ExternalRadio;
                    case GNSSSurveySettings.Type.RTKLongRangeBase: return Properties.Resources.CommunicationsGNSSRTKComType_InternalBluetooth;
                }

                return Properties.Resources.CommunicationsGNSSRTKComType_ExternalRadio;
            }
        }


    }
}
