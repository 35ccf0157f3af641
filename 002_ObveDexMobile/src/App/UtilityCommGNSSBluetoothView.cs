/*
 * Drives a selection screen for the GNSS receiver type and stores the choice. The constructor
 * builds one select item, View_type, whose list holds SP80 and, when the R12i package is present,
 * R12i. OnInitialzeView either preselects the type saved under Settings\Gnssinstrument or, when
 * DeviceName is set, narrows the list to the entry matching the name. DoWork writes the chosen
 * type back through the nested GNSSTypePrmIO, which the GNSS submenu also uses.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ブルーツースの選択ビューのデータモデルです。
    /// </summary>
    public class UtilityCommGNSSBluetoothView : BaseReferencePositionView
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UtilityCommGNSSBluetoothView()
        {
            Initialize();
        }

        /// <summary>
        /// 通信設定のブルーツース選択ビューデータの初期設定を行います。
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.Communications_Title;
            LayoutType = LayoutType.Normal;

            ViewType = new View_type();
            ViewType.TextMain = Properties.Resources.Communications_Device;
            ViewList.Add(ViewType);
        }

        /// <summary>
        /// 接続対象のデバイスの種類のビューデータを取得します。
        /// </summary>
        public View_type ViewType { get; private set; }

        public string DeviceName { get; set; }

        /// <summary>
        /// ビュー表示前の初期処理を行います。
        /// </summary>
        public override void OnInitialzeView()
        {
            // With no device name, the stored type is read, so the list stays complete and only
            // the selection changes.
            if (string.IsNullOrEmpty(DeviceName))
            {
                var prmMgr = new GNSSTypePrmIO();
                prmMgr.Read();
                ViewType.Item = prmMgr.GNSSType;
            }
            else
            {
                // Matching is by prefix. A DeviceName of "SP80-12" keeps only entries whose
                // display text starts with "SP" and selects SP80. A name matching neither prefix
                // leaves the list and selection as they were.
                if (DeviceName.StartsWith("SP"))
                {
                    ViewType.StackList.RemoveAll(x => !x.Text.StartsWith("SP"));
                    ViewType.Item = GNSSControl.GNSSType.SP80;
                }
                else if (DeviceName.StartsWith("R12i"))
                {
                    ViewType.StackList.RemoveAll(x => !x.Text.StartsWith("Brimeto R12i"));
                    ViewType.Item = GNSSControl.GNSSType.R12i;
                }
            }
        }

        /// <summary>
        /// ビュー表示前のデータ取得を行います。
        /// </summary>
        public override void OnGetViewData()
        {
        }

        public bool DoWork()
        {
            // A fresh GNSSTypePrmIO is filled with the selected item and written without a Read.
            // The method returns true in every case.
            var prmMgr = new GNSSTypePrmIO();
            prmMgr.GNSSType = ViewType.Item;
            prmMgr.Write();

            return true;
        }

        // ★★★★★★★★★★★★★★★★ 通信機器の接続 ★★★★★★★★★★★★★★★★ ☆
        /// <summary>
        /// 通信設定画面の該当データモデルを表します。
        /// </summary>
        public class View_type : ObveDex.Mobile.Common.ViewObject
        {
            public View_type()
            {
                StackList.Add(new SelectItemData(GNSSControl.GNSSType.SP80, ToString(GNSSControl.GNSSType.SP80)));
                if (AppPackageTool.CheckPackage(AppPackage.GNSS_R12i))
                {
                    StackList.Add(new SelectItemData(GNSSControl.GNSSType.R12i, ToString(GNSSControl.GNSSType.R12i)));
                }
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// 現在選択されている接続先のタイプを取得もしくは設定します。
            /// </summary>
            public GNSSControl.GNSSType Item
            {
                // The cast expects SelectItemData.Data to hold a GNSSControl.GNSSType, as the
                // setter stores through SetData.
                get { return (GNSSControl.GNSSType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Maps a type to its display text. Any type without a case gets an empty string, which
            /// SetData then receives as the text.
            /// </summary>
            private static string ToString(GNSSControl.GNSSType type)
            {
                switch (type)
                {
                    case GNSSControl.GNSSType.SP80:
                        {
                            return Properties.Resources.CommunicationsBrand_SpectraSPSeries;
                        }
                    case GNSSControl.GNSSType.R12i:
                        {
                            return Properties.Resources.CommunicationsBrand_BrimetoR12i;
                        }
                    case GNSSControl.GNSSType.RSeries:
                        {
                            return Properties.Resources.CommunicationsBrand_BrimetoRSeries;
                        }
                    default: { return string.Empty; }
                }
            }
        }
        
        public class GNSSTypePrmIO
        {
            private const string keyName = @"Settings\Gnssinstrument";
            private const string GnssType = "Type";

            public GNSSControl.GNSSType GNSSType { get; set; }

            public GNSSTypePrmIO()
            {
                // Loading the default here means a Write without a prior Read stores the default.
                GNSSType = DefaultValue.GNSSType;
            }

            public void Read()
            {
                GNSSType = RegistryMgr.GetValue(keyName, GnssType, DefaultValue.GNSSType);
            }

            public void Write()
            {
                RegistryMgr.SetValue(keyName, GnssType, GNSSType, DefaultValue.GNSSType);
            }

            private class DefaultValue
            {
                /// <summary>
                /// It has no initializer, so it holds the default value of GNSSControl.GNSSType.
                /// The constructor assigns it, and Read and Write pass it to RegistryMgr.
                /// </summary>
                public static readonly GNSSControl.GNSSType GNSSType;
            }
        }
    }
}
