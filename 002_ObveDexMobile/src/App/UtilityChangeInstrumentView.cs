/*
 * Shows the instrument connection style as a single select row and saves the user's choice.
 * OnInitialzeView reads the stored style and fills the choices according to the installed
 * packages: all three styles with GNSSBasic and TSBasic, GNSS alone with GNSSBasic only, and the
 * two total-station styles without GNSSBasic. DoWork writes the selection back only when GNSSBasic
 * is present and the selection differs from the value read, and it returns true exactly when it
 * writes.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Properties = ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 設定項目 機械 > 計測器接続方式設定
    /// </summary>
    public class UtilityChangeInstrumentView : BaseView
    {
        #region メソッド

        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UtilityChangeInstrumentView()
        {
            Initialize();
        }


        private void Initialize()
        {          
            //ビューのリストの作成
            ViewList = new List<BaseViewObject>();
            //ビューのタイトル名
            ViewTitle = Properties.Resources.MainMenu_Utility_ChangeInstrument;

            //通常のレイアウトで表示する事を示す
            LayoutType = LayoutType.Normal;

            ViewConnectInstrumnetStyle = new View_ConnectInstrumnetStyle
            {
                TextMain = Properties.Resources.UtilityChangeInstrument_InstrumnetStyle
            };
            ViewList.Add(ViewConnectInstrumnetStyle);

            // The registry is not read until OnInitialzeView, and DoWork compares against the
            // value read there.
            InstrumentPrm = new ConnectInstrumnetStylePrmIO();
        }

        /// <summary>
        /// 計測器接続設定
        /// </summary>
        private ConnectInstrumnetStylePrmIO InstrumentPrm { get; set; }


        #endregion

        #region プロパティ
        /// <summary>
        /// 接続方式の設定
        /// </summary>
        public View_ConnectInstrumnetStyle ViewConnectInstrumnetStyle { get; private set; }

        #endregion

        #region メソッド
        /// <summary>
        /// ビューが選択されたときの処理
        /// ビュー初期化時に呼び出される
        /// </summary>
        public override void OnInitialzeView()
        {
            InstrumentPrm.Read();

            if (AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
            {
                if (AppPackageTool.CheckPackage(AppPackage.TSBasic))
                {
                    ViewConnectInstrumnetStyle.AddStack(true);
                }
                else
                {
                    ViewConnectInstrumnetStyle.AddStackGNSSOnly();
                }
                // In both package branches the stored style becomes the current selection.
                ViewConnectInstrumnetStyle.Item = InstrumentPrm.ConnectInstrumnetStyle;
            }
            else
            {
                ViewConnectInstrumnetStyle.AddStack(false);
                ViewConnectInstrumnetStyle.Item = InstrumentPrm.ConnectInstrumnetStyle;
            }
        }

        /// <summary>
        /// 変更内容の分析、コマンドの発行処理   
        /// </summary>
        public bool DoWork()
        {
            // Without GNSSBasic the selection is never saved, so a choice between the two
            // total-station styles is not kept.
            if (AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
            {
                if (InstrumentPrm.ConnectInstrumnetStyle != ViewConnectInstrumnetStyle.Item)
                {
                    InstrumentPrm.ConnectInstrumnetStyle = ViewConnectInstrumnetStyle.Item;
                    InstrumentPrm.Write();
                    return true;
                }
            }
            return false;
        }
        #endregion

        
        /// <summary>
        /// view 接続方式設定
        /// </summary>
        public class View_ConnectInstrumnetStyle : ViewObject
        {
            public View_ConnectInstrumnetStyle()
            {
                TextMain = Properties.Resources.UtilityChangeInstrument_InstrumnetStyle;
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// The list is cleared first, so repeated OnInitialzeView calls do not add duplicate
            /// entries. With mode true, GNSS is added after the two total-station styles.
            /// </summary>
            public void AddStack(bool mode)
            {
                StackList.Clear();
                StackList.Add(new SelectItemData(ConnectInstrumnetStyle.TSMotor, ToString(ConnectInstrumnetStyle.TSMotor)));
                StackList.Add(new SelectItemData(ConnectInstrumnetStyle.TSManual, ToString(ConnectInstrumnetStyle.TSManual)));
                
                if (mode == true)
                {
                    StackList.Add(new SelectItemData(ConnectInstrumnetStyle.GNSS, ToString(ConnectInstrumnetStyle.GNSS)));
                }
            }

            public void AddStackGNSSOnly()
            {
                StackList.Clear();
                StackList.Add(new SelectItemData(ConnectInstrumnetStyle.GNSS, ToString(ConnectInstrumnetStyle.GNSS)));
            }

            public ConnectInstrumnetStyle Item
            {
                get
                {
                    // Casts the selected item's data back to the enum. AddStack and
                    // AddStackGNSSOnly add the enum members themselves as data.
                    return (ConnectInstrumnetStyle)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return ToString(Item);
            }

            /// <summary>
            /// The two total-station labels are literal strings, the GNSS label comes from
            /// resources, and any other value maps to an empty string.
            /// </summary>
            private static string ToString(ConnectInstrumnetStyle type)
            {
                switch (type)
                {
                    case ConnectInstrumnetStyle.TSMotor:
                        return "トータルステーション(モータ駆動)";
                    case ConnectInstrumnetStyle.TSManual:
                        return "トータルステーション(マニュアル)";
					case ConnectInstrumnetStyle.GNSS:
                        return Properties.Resources.UtilityChangeInstrument_TypeGNSS;
                    default:
                        return string.Empty;
                }
            }
        }

    }
}
