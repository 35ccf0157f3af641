/*
 * Builds an import screen as a list of row views for the format, the file, a SIMA point-name
 * switch, a pitch distance, the storage device and a help line, and runs the selected import.
 * Changing the format or device recomputes the import folder and file filter, refreshes the file
 * list, shows or hides the format-specific rows, and raises Invalidate when the selection really
 * changed. DoWork checks that the chosen file exists, records the USB root, dispatches to a
 * per-format importer, and on success saves the format to the registry and reloads coordinates and
 * map visibility. The formats offered depend on Import_Way, the job type and installed packages,
 * and the last format used for each Import_Way is restored from the registry when the view is
 * initialized.
 */
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using static ObveDex.Mobile.DataExchange.Context;
using ObveDex.Mobile.DBManager;
using static ObveDex.Mobile.DBManager.XmlImport;
using static ObveDex.Mobile.App.USBTool;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
	public class DataExchangeImportView : BaseView
	{
		#region パブリック変数
		/// <summary>
		/// Optional callback raised after a format or device change whose SelectItemData.IsSame is
		/// false; it is null-checked before each call, so leaving it unset just skips the call.
		/// </summary>
		public System.Action Invalidate;
		#endregion

		#region メンバ変数
		/// <summary>
		/// Registry key holding the last import formats; importFormat is the base value name that
		/// GetRegistryPath extends for each Import_Way.
		/// </summary>
		const string keyName = @"App\DataExchange";
		const string importFormat = "ImportFormat";
		#endregion

		#region プロパティ
		/// <summary>
		/// Context handed to every importer and to the refresh after a successful import; it
		/// supplies the DB connection, job info and coordinate lists.
		/// </summary>
		DataCenter DataCenter
		{
			get;
			set;
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// Initialze must run first because the device selection below needs ViewImportDevice to
		/// exist. ImportPath starts as the saved main-device path, even when a USB entry is then
		/// selected.
		/// </summary>
		public DataExchangeImportView( DataCenter dataCenter )
		{
			this.Initialze( dataCenter );
			this.DataCenter = dataCenter;

			DataExchangePrmIO prmIO = new DataExchangePrmIO();
			prmIO.Read();
			this.ImportPath = prmIO.PathImport;

			// The saved USB path is matched to a device entry only when it is recognised as a USB
			// memory path; otherwise the first entry is selected.
			if ( false == USBTool.IsUSBMemoryPath( prmIO.PathImportUSB ) )
			{
				this.ViewImportDevice.SelectIndex = 0;
			}
			else
			{
				this.ViewImportDevice.SelectIndex = this.ViewImportDevice.FindIndex( prmIO.PathImportUSB );
			}
		}

		/// <summary>
		/// Adds the rows to ViewList in display order; the SIMA switch and the pitch row start
		/// hidden and are shown by viewImportFormat_SelectedChanged only for their own format.
		/// </summary>
		void Initialze( DataCenter dataCenter )
		{
			this.ViewList = new System.Collections.Generic.List<ObveDex.Mobile.Common.BaseViewObject>();
			this.LayoutType = LayoutType.Normal;

			this.ViewImportFormat = new View_ImportFormat();
			this.ViewImportFormat.TextMain = Properties.Resources.DataExchangeImport_Format;
			this.ViewImportFormat.SelectedChanged += new System.EventHandler( this.viewImportFormat_SelectedChanged );
			this.ViewList.Add( this.ViewImportFormat );

			this.ViewImportFileName = new ObveDex.Mobile.Common.ViewFile();
			this.ViewImportFileName.TextMain = Properties.Resources.DataExchangeImport_FileName;
			this.ViewImportFileName.ImageItemMenu = AppResources.GetImage( DrawableType.Icon_Job );
			this.ViewList.Add( this.ViewImportFileName );

			this.ViewSIMAIsPointNoToPointName = new ObveDex.Mobile.Common.ViewBool();
			this.ViewSIMAIsPointNoToPointName.TextMain = Properties.Resources.DataExchangeImport_SIMAPointName;
			this.ViewSIMAIsPointNoToPointName.Item = false;
			this.ViewSIMAIsPointNoToPointName.Visible = false;
			this.ViewList.Add( this.ViewSIMAIsPointNoToPointName );


			// Accepts 0.001 to 999.99 with a default of 20; StackPath links the row's history to a
			// fixed key used by SelectFirstStackList in OnInitialzeView and by WriteStack in
			// DoWork.
			this.ViewPitch = new ViewDistance();
			this.ViewPitch.TextMain = Properties.Resources.RoadManagerHorizontal_PitchIntervalSub;
			this.ViewPitch.Min = 0.001;
			this.ViewPitch.Max = 999.99;
			this.ViewPitch.Item = 20.000;
			this.ViewPitch.Visible = false;
			this.ViewPitch.StackPath = StackTool.GetStackPath( null, @"DataImport\StationPitch" );
			this.ViewList.Add( this.ViewPitch );

			this.ViewImportDevice = new View_USBDevice();
			this.ViewImportDevice.TextMain = Properties.Resources.DataExchangeDevideName;
			this.ViewImportDevice.SelectedChanged += new System.EventHandler( ViewImportDevice_SelectedChanged );
			this.ViewList.Add( this.ViewImportDevice );

			// Small detail row with empty text; it is added to the layout but not kept in a
			// property.
			var viewDetail = new ObveDex.Mobile.Common.ViewDetail();
			viewDetail.TextMain = string.Empty;
			viewDetail.ViewControlSize = ViewControlSize.Small;
			this.ViewList.Add( viewDetail );

			this.ViewHelpMessage = new ObveDex.Mobile.Common.ViewTitle();
			this.ViewHelpMessage.ViewControlSize = ViewControlSize.Small;
			this.ViewHelpMessage.BackColor = System.Drawing.Color.LightGray;
			this.ViewList.Add( this.ViewHelpMessage );
		}
		#endregion

		#region ビュープロパティ
		public View_ImportFormat ViewImportFormat
		{
			get;
			set;
		}

		public ObveDex.Mobile.Common.ViewFile ViewImportFileName
		{
			get;
			private set;
		}

		ObveDex.Mobile.Common.ViewBool ViewSIMAIsPointNoToPointName
		{
			get;
			set;
		}

		public ViewDistance ViewPitch
		{
			get;
			private set;
		}

		public View_USBDevice ViewImportDevice
		{
			get;
			private set;
		}

		public ObveDex.Mobile.Common.ViewTitle ViewHelpMessage
		{
			get;
			private set;
		}

		/// <summary>
		/// Filled only by the generic Import branch of DoWork; the GT form, LandXML and background
		/// branches leave it untouched.
		/// </summary>
		public System.Collections.Generic.List<Context.ErrorInfo> ErrorInfoList
		{
			get;
			set;
		}

		/// <summary>
		/// Chooses which formats are offered and which registry value is read and written; it must
		/// be set before OnInitialzeView, which reads it.
		/// </summary>
		public Import_Way ImportWay
		{
			get;
			set;
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// Rebuilds the file list of ImportPath using the filter for the selected format, shows the
		/// SIMA row only for SIMA coordinates and the pitch row only for GT form control, and
		/// updates the help line. Other methods call it directly to refresh after ImportPath
		/// changes.
		/// </summary>
		private void viewImportFormat_SelectedChanged( object sender, System.EventArgs e )
		{
			try
			{
				var view = sender as View_ImportFormat;
				if ( null != view )
				{
					var filter = GetFileFilter( this.ViewImportFormat.Item );
					this.ViewImportFileName.GetFiles( ImportPath, filter, true );
					this.ViewSIMAIsPointNoToPointName.Visible = ( view.Item == ImportFormat.SIMA_Coord );
					this.ViewHelpMessage.TextMain = GetHelpMessage( this.ViewImportFormat.Item );
					this.ViewPitch.Visible = ( view.Item == ImportFormat.GTFormControl );

					// Invalidate is raised only when SelectItemData.IsSame is false, so direct
					// refresh calls lead to Invalidate only in that case.
					if ( false == view.SelectItemData.IsSame )
					{
						this.Invalidate?.Invoke();
					}
				}
			}
			catch ( System.Exception ex )
			{
				MesBox.ShowUnexpected( ex );
			}
		}

		/// <summary>
		/// Maps each format to the wildcard passed to ViewFile.GetFiles; both CSV formats share
		/// *.csv and both SIMA formats share *.sim, while APA and any unlisted format fall to the
		/// default pattern.
		/// </summary>
		static private string GetFileFilter( ImportFormat type )
		{
			switch ( type )
			{
				case ImportFormat.CSV_Coord:
				case ImportFormat.CSV_CoordGNSSControl:
					return "*.csv";

				case ImportFormat.SIMA_Road:
				case ImportFormat.SIMA_Coord:
					return "*.sim";

				case ImportFormat.GTFormControl:
					return "*.gtr";

				case ImportFormat.RXL_Road:
					return "*.rxl";

				case ImportFormat.LandXML:
					return "*.xml";

				case ImportFormat.BgiDXF:
					return "*.dxf";

				case ImportFormat.BgiBitmap:
					return "*.pgw";

				case ImportFormat.APA_Coord:
				default:
					return "*.xyz | *.apa";
			}
		}

		/// <summary>
		/// Both CSV variants share one help text, and so do both background formats; an unlisted
		/// format yields an empty string.
		/// </summary>
		static private string GetHelpMessage( ImportFormat format )
		{
			string ret = string.Empty;

			switch ( format )
			{
				case ImportFormat.APA_Coord:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_APACoord;
					break;
				case ImportFormat.CSV_Coord:
				case ImportFormat.CSV_CoordGNSSControl:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_CSVCoord;
					break;
				case ImportFormat.SIMA_Coord:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_SIMACoord;
					break;
				case ImportFormat.SIMA_Road:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_SIMARoad;
					break;
				case ImportFormat.GTFormControl:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_GTRRoad;
					break;
				case ImportFormat.RXL_Road:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_RXLRoad;
					break;
				case ImportFormat.LandXML:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_LandXML;
					break;
				case ImportFormat.BgiDXF:
				case ImportFormat.BgiBitmap:
					ret = Properties.Resources.DataExchangeHelpMessage_Import_Bgi;
					break;
			}

			return ret;
		}

		/// <summary>
		/// On a device change, re-reads the saved paths and picks the folder: the main device uses
		/// PathImport, and a USB memory whose root exists uses the saved USB path if that folder
		/// exists, else a fixed subfolder under the root. If the USB root does not exist,
		/// ImportPath keeps its previous value.
		/// </summary>
		void ViewImportDevice_SelectedChanged( object sender, System.EventArgs e )
		{
			try
			{
				if ( false == this.ViewImportDevice.SelectItemData.IsSame )
				{
					var item = this.ViewImportDevice.Item;

					DataExchangePrmIO prmIO = new DataExchangePrmIO();
					prmIO.Read();

					switch ( item.DeviceType )
					{
						case DeviceType.MainDevice:
							this.ImportPath = prmIO.PathImport;
							break;
						case DeviceType.USBMemory:
							if ( System.IO.Directory.Exists( item.RootPath ) )
							{
								if ( System.IO.Directory.Exists( prmIO.PathImportUSB ) )
									this.ImportPath = prmIO.PathImportUSB;
								else
								{
									// Relative folder joined to the device root, so a root of E:\
									// gives E:\ followed by this folder.
									string folder = @"Brimeto Data\Projects";
									this.ImportPath = System.IO.Path.Combine( item.RootPath, folder );
								}
							}
							break;
					}

					// Calling this refreshes the file list for the new path. The format view is
					// passed as sender, so the handler does not return early.
					this.viewImportFormat_SelectedChanged( this.ViewImportFormat, e );

					if ( false == this.ViewImportDevice.SelectItemData.IsSame )
					{
						this.Invalidate?.Invoke();
					}
				}
			}
			catch ( System.Exception ex )
			{
				MesBox.ShowUnexpected( ex );
			}
		}
		#endregion

		#region パブリック
		/// <summary>
		/// Returns false without importing when the composed path is not an existing file.
		/// Otherwise the USB root is saved before any importer runs, each format branch sets ret
		/// and shows its own error, and only a true result saves the format and reloads
		/// coordinates, the coordinate layer and map visibility.
		/// </summary>
		public async Task<bool> DoWork()
		{
			if ( CheckFileName( this.FullPath ) )
			{
				this.WriteUSBInfo();

				bool ret = false;

				// The GT form importer receives the asset folder as its schema path and the pitch
				// value; the pitch history is written whether or not the import succeeded.
				if ( ImportFormat.GTFormControl == this.ViewImportFormat.Item )
				{
					var assertPath = Utility.GetAssertFolder();

					//GTフォームでの読み込み
					ret = ImportGTFormControl( this.DataCenter, this.FullPath, assertPath, ViewPitch.Item );
					if ( ret == false )
					{
						await MesBox.ShowErrorAsync( Properties.Resources.DataExchangeMessage_ImportFaild );
					}
					
					ViewPitch.WriteStack();
				}
				else if ( ImportFormat.LandXML == this.ViewImportFormat.Item )
				{
					//変換データフォルダ取得
					var assertPath = Utility.GetAssertFolder();

					//XMLImportクラスを使用しているため、こちらで実装
					var error = ImportLandXML( this.DataCenter, this.FullPath, assertPath );
					// Each LandXML error code maps to its own message; OverMaxNumber reads the
					// surface settings so the message can show the readable TIN limit.
					switch ( error )
					{
						case ErrorCode.Success:
							ret = true;
							break;
						case ErrorCode.FailNotFound:
						case ErrorCode.FormatError:
							ret = false;
							await MesBox.ShowErrorAsync( Properties.Resources.DataExchangeMessage_ImportFaild );
							break;
						case ErrorCode.OverMaxNumber:
							{
								ret = false;
								var prm = new SurfacePrmIO();
								prm.Read();
								await MesBox.ShowErrorAsync( string.Format( Properties.Resources.SurveySurface_ReadError_ReachMaxNumber, prm.ReadableTinNumber ) );

							}
							break;
						case ErrorCode.NotSupportedFormat:
							{
								ret = false;
								await MesBox.ShowErrorAsync( Properties.Resources.DataExchangeMessage_ImportInvalidFormat );
							}
							break;
					}
				}
				else if ( ImportFormat.BgiDXF == this.ViewImportFormat.Item )
				{
					// DXF errors follow the same pattern, with the object limit taken from
					// DxfImporter.ReadableObjectsNumber.
					var error = ImportBgi( this.DataCenter, this.FullPath );

					switch ( error )
					{
						case DxfImporter.ErrorCode.Success:
							ret = true;
							break;
						case DxfImporter.ErrorCode.FailNotFound:
							ret = false;
							await MesBox.ShowErrorAsync( Properties.Resources.DataExchangeMessage_ImportFaild );
							break;
						case DxfImporter.ErrorCode.NoEntities:
							ret = false;
							await MesBox.ShowErrorAsync( Properties.Resources.DataExchangeMessage_ImportFailedNoEntities );
							break;
						case DxfImporter.ErrorCode.OverMaxNumber:
							ret = false;
							await MesBox.ShowErrorAsync( string.Format( Properties.Resources.SurveySurface_ReadError_ReachMaxNumber, DxfImporter.ReadableObjectsNumber ) );
							break;
					}
				}
				else if ( ImportFormat.BgiBitmap == this.ViewImportFormat.Item )
				{
					ret = ImportImage( DataCenter, FullPath );
					if ( ret == false )
					{
						await MesBox.ShowErrorAsync( Properties.Resources.DataExchangeMessage_ImportFaild );
					}
				}
				else
				{
					//その他はこちらで実装
					var async = await Import( this.DataCenter, this.FullPath, ViewImportFormat.Item, this.ViewSIMAIsPointNoToPointName.Item );

					ret = async.Result;
					ErrorInfoList = async.ErrorInfoList;
				}

				if ( ret )
				{
					SaveImportPrm( this.ImportWay );

					this.DataCenter.CoordinateControlList.InitialCoordinate( this.DataCenter.DBConnection, this.DataCenter.Horizontal, false );
					this.DataCenter.RoadCadControl.InitializeCoordinateLayer( this.DataCenter );

					SortItemData sortItemData = new SortItemData();
					sortItemData.ReadSortType( this.DataCenter );
					this.DataCenter.SetVisibleMapEntitiy( sortItemData );

					// Warns after a successful import when the coordinate list's total count is
					// 3000 or more, so a total of 3000 warns and 2999 does not.
					if ( this.DataCenter.CoordinateControlList.GetTotalCount() >= 3000 )
					{
						await MesBox.ShowWarningAsync( Properties.Resources.DataExchangeMessage_Over3000Points );
					}
				}

				return ret;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// A folder path, which is what FullPath gives when the file name is empty, also fails
		/// File.Exists and shows the selection warning.
		/// </summary>
		static private bool CheckFileName( string fullPath )
		{
			bool ret = true;
			if ( false == System.IO.File.Exists( fullPath ) )
			{
				MesBox.ShowWarning( Properties.Resources.DataExchangeMessage_SelectImportFile );
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Builds exchange parameters from DataCenter and the path, fills them with the export
		/// view's settings, then overrides only the SIMA point-name flag before running a
		/// file-stream import. A null DataCenter yields null instead of a result.
		/// </summary>
		static async private Task<ImportAsyncData> Import( DataCenter dataCenter, string path, ImportFormat format, bool sima_IsPointNoToPointName )
		{
			if ( null != dataCenter )
			{
				DataExchangeParam param = new DataExchangeParam( dataCenter, path );
				DataExchangeExportView.SetDataExchangeParam( ref param );

				ImportHandler importHandler = new ImportHandler( StreamType.File, path, format, null, null );

				param.Settings.SIMA_IsPointNoToPointName = sima_IsPointNoToPointName;

				return await importHandler.Import( param, null, null );
			}

			return null;
		}

		/// <summary>
		/// Success means only that ImportGTR returned a non-null object; a null DataCenter returns
		/// false without calling it.
		/// </summary>
		static private bool ImportGTFormControl( DataCenter dataCenter, string xmlPath, string schemaPath, Distance intervalSub )
		{
			if ( null != dataCenter )
			{
				var importer = new XmlImport();
				return ( null != importer.ImportGTR( dataCenter, xmlPath, schemaPath, intervalSub ) );
			}

			return false;
		}

		/// <summary>
		/// This is the selected file name joined to the current ImportPath. For example, the folder
		/// "D:\Brimeto Data\Projects" and the file "a.sim" give "D:\Brimeto Data\Projects\a.sim".
		/// </summary>
		string FullPath
		{
			get
			{
				return System.IO.Path.Combine( this.ImportPath, this.ViewImportFileName.Item );
			}
		}

		public string ImportPath
		{
			get;
			set;
		}

		/// <summary>
		/// A null DataCenter is reported as FailNotFound, which DoWork shows as the generic import
		/// failure.
		/// </summary>
		static ObveDex.Mobile.DBManager.XmlImport.ErrorCode ImportLandXML( DataCenter dataCenter, string xmlPath, string schemaPath )
		{
			if ( null != dataCenter )
			{
				var importer = new ObveDex.Mobile.DBManager.XmlImport();
				return importer.ImportLandXML( dataCenter, xmlPath, schemaPath );
			}

			return ErrorCode.FailNotFound;
		}

		/// <summary>
		/// Reads the block-expansion and text-import options from BGIImportIO; after a successful
		/// import, the background images are re-read into DataCenter.
		/// </summary>
		static DxfImporter.ErrorCode ImportBgi( DataCenter dataCenter, string fullPath )
		{
			if ( null != dataCenter )
			{
				var importer = new DxfImporter();
				var io = new BGIImportIO();
				io.Read();

				var ret = importer.Import( dataCenter.DBConnection, fullPath, io.DxfExpandBlocks, io.DxfImportText, null );
				if ( DxfImporter.ErrorCode.Success == ret )
				{
					//背景図形読み込みビューでの取得の為、ここで再取得が必要
					BgiManagerView.ReadBackGroundImage( dataCenter );
				}

				return ret;
			}

			return DxfImporter.ErrorCode.FailNotFound;
		}

		/// <summary>
		/// Does the same re-read after success as ImportBgi; a null DataCenter short-circuits
		/// before Import is called.
		/// </summary>
		static bool ImportImage( DataCenter dataCenter, string fullPath )
		{
			var importer = new ImageImporter();
			if ( null != dataCenter && importer.Import( dataCenter.DBConnection, fullPath, null ) )
			{
				//背景図形読み込みビューでの取得の為、ここで再取得が必要
				BgiManagerView.ReadBackGroundImage( dataCenter );

				return true;
			}

			return false;
		}

		/// <summary>
		/// Stores the selected USB root, or an empty string for the main device, and the
		/// constructor later looks for this value to restore the device; the settings are read
		/// first, so only PathImportUSB changes.
		/// </summary>
		void WriteUSBInfo()
		{
			var prm = new DataExchangePrmIO();
			prm.Read();

			var item = this.ViewImportDevice.Item;
			prm.PathImportUSB = ( item.DeviceType == DeviceType.USBMemory ) ? item.RootPath : string.Empty;

			prm.Write();
		}

		/// <summary>
		/// Order matters: the format list is filled before an item is set, SIMA coordinates is the
		/// starting choice, and RestoreImportPrm then replaces it with the saved format only if
		/// that format is in the list.
		/// </summary>
		public override void OnInitialzeView()
		{
			this.ViewImportFormat.SetImportFileType( this.DataCenter, this.ImportWay );

			this.ViewImportFormat.Item = ImportFormat.SIMA_Coord;
			this.ViewPitch.SelectFirstStackList();

			this.RestoreImportPrm( this.ImportWay );
		}

		

		/// <summary>
		/// Saves the path to the USB slot when a USB device is selected and to the main slot
		/// otherwise, then makes it current and refreshes the file list.
		/// </summary>
		public void SetImportPath( string path )
		{
			DataExchangePrmIO prm = new DataExchangePrmIO();
			prm.Read();

			if ( this.ViewImportDevice.Item.DeviceType == DeviceType.USBMemory )
			{
				prm.PathImportUSB = path;
			}
			else
			{
				prm.PathImport = path;
			}

			prm.Write();

			this.ImportPath = path;
			viewImportFormat_SelectedChanged( this.ViewImportFormat, System.EventArgs.Empty );
		}
		#endregion

		#region オーバーライド

		/// <summary>
		/// Offers one folder item, and the list is built fresh on each get.
		/// </summary>
		public override System.Collections.Generic.List<SelectItemData> PopupMenu
		{
			get
			{
				var dataList = new System.Collections.Generic.List<SelectItemData>();

				SelectItemData.AddMenuItem( Properties.Resources.CommonPath_Read, PopupMenuItem.Folder, ref dataList );

				return dataList;
			}
		}

		/// <summary>
		/// ExportFolder has the same value as Folder, so both names denote one menu item.
		/// </summary>
		public enum PopupMenuItem
		{
			Folder,
			ExportFolder = Folder,
		}
		#endregion

		#region 読み込み設定

		/// <summary>
		/// Applies the saved format only if it is among the formats now offered, and otherwise
		/// keeps the current selection. For example, a saved LandXML under Normal is ignored when
		/// the Surface package is absent, because the list then has no LandXML entry.
		/// </summary>
		public void RestoreImportPrm( Import_Way type )
		{
			var currentFormat = this.ViewImportFormat.Item;
			var registryFormat = GetImportFormat( type );

			var importFormats = this.ViewImportFormat.StackList.Where( data => Equals( data.Data, registryFormat ) );
			var format = importFormats.FirstOrDefault();

			if ( null != format )
			{
				this.ViewImportFormat.Item = registryFormat;
			}
		}

		/// <summary>
		/// Reads the saved format for the way, passing LandXML, DXF background or SIMA coordinates
		/// as the default value.
		/// </summary>
		static private ObveDex.Mobile.DataExchange.ImportFormat GetImportFormat( Import_Way type )
		{
			switch ( type )
			{
				case Import_Way.LandXML:
					return RegistryMgr.GetValue( keyName, GetRegistryPath( type ), ImportFormat.LandXML );
				case Import_Way.Bgi:
					return RegistryMgr.GetValue( keyName, GetRegistryPath( type ), ImportFormat.BgiDXF );
				default:
					return RegistryMgr.GetValue( keyName, GetRegistryPath( type ), ImportFormat.SIMA_Coord );
			}
		}

		/// <summary>
		/// Uses the base value name for Normal and the base name with a LandXML or Bgi suffix
		/// otherwise, e.g. ImportFormat\LandXML.
		/// </summary>
		static private string GetRegistryPath( Import_Way type )
		{
			switch ( type )
			{
				case Import_Way.LandXML:
					return $"{importFormat}\\LandXML";
				case Import_Way.Bgi:
					return $"{importFormat}\\Bgi";
				case Import_Way.Normal:
				default:
					return $"{importFormat}";
			}
		}

		/// <summary>
		/// Saves under the current way's value; a Normal import of LandXML or of a background
		/// format also writes that dedicated way's value, so those screens restore the format last
		/// used from the Normal screen too.
		/// </summary>
		private void SaveImportPrm( Import_Way type )
		{
			switch ( type )
			{
				case Import_Way.LandXML:
					RegistryMgr.SetValue( keyName, GetRegistryPath( type ), this.ViewImportFormat.Item );
					break;
				case Import_Way.Bgi:
					RegistryMgr.SetValue( keyName, GetRegistryPath( type ), this.ViewImportFormat.Item );
					break;
				case Import_Way.Normal:
				default:
					RegistryMgr.SetValue( keyName, GetRegistryPath( type ), this.ViewImportFormat.Item );
					switch ( this.ViewImportFormat.Item )
					{
						case ImportFormat.LandXML:
							RegistryMgr.SetValue( keyName, GetRegistryPath( Import_Way.LandXML ), this.ViewImportFormat.Item );
							break;
						case ImportFormat.BgiDXF:
						case ImportFormat.BgiBitmap:
							RegistryMgr.SetValue( keyName, GetRegistryPath( Import_Way.Bgi ), this.ViewImportFormat.Item );
							break;
					}
					break;
			}
		}
		#endregion

		public enum Import_Way
		{
			Normal,
			LandXML,
			Bgi,
		}

		/// <summary>
		/// Select-type row whose item is an ImportFormat held in SelectItemData.Data, paired with
		/// its resource label.
		/// </summary>
		public class View_ImportFormat : ViewObject
		{
			public View_ImportFormat()
			{
				this.ViewControlType = ViewControlType.Select;
			}

			public ObveDex.Mobile.DataExchange.ImportFormat Item
			{
				get
				{
					// Unboxing fails if the selected data is missing or is not an ImportFormat.
					return (ObveDex.Mobile.DataExchange.ImportFormat)this.SelectItemData.Data;
				}
				set
				{
					this.SetData( value, ToString( value ) );
				}
			}

			/// <summary>
			/// Fills StackList in place: the local variable refers to the same list object, so
			/// items added through it appear in the view's list.
			/// </summary>
			public bool SetImportFileType( DataCenter dataCenter, Import_Way type )
			{
				var stackList = this.StackList;
				return SetImportFileType( dataCenter.JobInfo, type, ref stackList );
			}

			static private bool SetImportFileType( JobInfo jobInfo, Import_Way type, ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				switch ( type )
				{
					case Import_Way.Normal:
						return SetItems_Norma( jobInfo, ref stackList );
					case Import_Way.Bgi:
						return SetItems_Bgi( ref stackList );
					case Import_Way.LandXML:
						return SetItems_LandXML( ref stackList );
					default:
						return false;
				}
			}

			/// <summary>
			/// The Normal way picks its format set by job type, giving TSForm2006 jobs their own
			/// set and every other type the default one; a null job info or list returns false and
			/// leaves the list unchanged.
			/// </summary>
			static private bool SetItems_Norma( JobInfo jobInfo, ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				if ( null != jobInfo && null != stackList )
				{
					var jobType = jobInfo.JobType;
					switch ( jobType )
					{
						case JobType.MeasureSite:
						default:
							return SetItems_Norma( ref stackList );

						case JobType.TSForm2006:
							return SetItems_TSForm2006( ref stackList );
					}
				}
				return false;
			}

			/// <summary>
			/// Clears the list, then adds APA, SIMA and CSV coordinates, GNSS CSV with the GNSS
			/// ledger package, SIMA road and GT form unless the Limited package is present, and
			/// LandXML and background formats when Surface is present.
			/// </summary>
			static private bool SetItems_Norma( ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				if ( null != stackList )
				{
					stackList.Clear();
					stackList.Add( GetSelectItemData( ImportFormat.APA_Coord ) );
					stackList.Add( GetSelectItemData( ImportFormat.SIMA_Coord ) );
					stackList.Add( GetSelectItemData( ImportFormat.CSV_Coord ) );

					if ( AppPackageTool.CheckPackage( AppPackage.GNSS_Ledger ) )
					{
						stackList.Add( GetSelectItemData( ImportFormat.CSV_CoordGNSSControl ) );
					}

					if ( !AppPackageTool.CheckPackage( AppPackage.Limited ) )
					{
						stackList.Add( GetSelectItemData( ImportFormat.SIMA_Road ) );
						stackList.Add( GetSelectItemData( ImportFormat.GTFormControl ) );
					}

					SetItems_LandXML( ref stackList );
					SetItems_Bgi( ref stackList );

					return true;
				}
				return false;
			}

			static private bool SetItems_International( ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				if ( null != stackList )
				{
					stackList.Add( GetSelectItemData( ImportFormat.CSV_Coord ) );
					stackList.Add( GetSelectItemData( ImportFormat.RXL_Road ) );

					return true;
				}
				return false;
			}

			/// <summary>
			/// Compared with the default set, offers no road formats and adds LandXML only with the
			/// Surface package.
			/// </summary>
			static private bool SetItems_TSForm2006( ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				if ( null != stackList )
				{
					stackList.Add( GetSelectItemData( ImportFormat.APA_Coord ) );
					stackList.Add( GetSelectItemData( ImportFormat.SIMA_Coord ) );
					stackList.Add( GetSelectItemData( ImportFormat.CSV_Coord ) );

					if ( AppPackageTool.CheckPackage( AppPackage.GNSS_Ledger ) )
					{
						stackList.Add( GetSelectItemData( ImportFormat.CSV_CoordGNSSControl ) );
					}

					if ( AppPackageTool.CheckPackage( AppPackage.Surface ) )
					{
						SetItems_LandXML( ref stackList );
					}

					SetItems_Bgi( ref stackList );

					return true;
				}
				return false;
			}

			/// <summary>
			/// Both background entries depend on the Surface package; callers building a full list
			/// ignore the returned flag.
			/// </summary>
			static private bool SetItems_Bgi( ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				if ( null != stackList && AppPackageTool.CheckPackage( AppPackage.Surface ) )
				{
					stackList.Add( GetSelectItemData( ImportFormat.BgiDXF ) ); //DXF
					stackList.Add( GetSelectItemData( ImportFormat.BgiBitmap ) ); //Bitmap
					return true;
				}
				return false;
			}

			static private bool SetItems_LandXML( ref System.Collections.Generic.List<SelectItemData> stackList )
			{
				if ( null != stackList && AppPackageTool.CheckPackage( AppPackage.Surface ) )
				{
					stackList.Add( GetSelectItemData( ImportFormat.LandXML ) );
					return true;
				}
				return false;
			}

			static private ObveDex.Mobile.Common.SelectItemData GetSelectItemData( ObveDex.Mobile.DataExchange.ImportFormat importFormat )
			{
				return new SelectItemData( importFormat, ToString( importFormat ) );
			}

			public override string ToString()
			{
				return this.SelectItemData.Text;
			}

			/// <summary>
			/// Returns the resource label for each format, and any unlisted value falls back to the
			/// APA label.
			/// </summary>
			static private string ToString( ObveDex.Mobile.DataExchange.ImportFormat ImportFormat )
			{
				switch ( ImportFormat )
				{
					case ObveDex.Mobile.DataExchange.ImportFormat.APA_Coord:
						return Properties.Resources.DataExchangeFormat_APACoordinate;
					case ObveDex.Mobile.DataExchange.ImportFormat.SIMA_Coord: //シマ
						return Properties.Resources.DataExchangeFormat_SIMACoordinate;
					case ObveDex.Mobile.DataExchange.ImportFormat.CSV_Coord: //CSV
						return Properties.Resources.DataExchangeFormat_CVSCoordinate;
					case ObveDex.Mobile.DataExchange.ImportFormat.CSV_CoordGNSSControl:
						return Properties.Resources.DataExchangeFormat_CVSCoordinateGNSS;
					case ObveDex.Mobile.DataExchange.ImportFormat.SIMA_Road:
						return Properties.Resources.DataExchangeFormat_SIMARoad;
					case ObveDex.Mobile.DataExchange.ImportFormat.GTFormControl: 
						return Properties.Resources.DataExchangeFormat_GTRFormControl;
					case ObveDex.Mobile.DataExchange.ImportFormat.RXL_Road: //RXL
						return Properties.Resources.DataExchangeFormat_RXLRoad;
					case ObveDex.Mobile.DataExchange.ImportFormat.LandXML: //XML
						return Properties.Resources.DataExchangeFormat_LandXML;
					case ObveDex.Mobile.DataExchange.ImportFormat.BgiDXF:
						return Properties.Resources.DataExchangeFormat_BgiDXF;
					case ObveDex.Mobile.DataExchange.ImportFormat.BgiBitmap:
						return Properties.Resources.DataExchangeFormat_BgiBitmap;
				}

				return ObveDex.Mobile.App.Properties.Resources.DataExchangeFormat_APACoordinate;
			}
		}
	}
}
