/*
 * Builds a settings screen for a total station reached over plain Bluetooth. The screen has a
 * protocol selector followed by option rows, and only the rows the chosen protocol uses are shown.
 * OnInitialzeView reads the stored instrument parameters into InstPrmIO and puts their protocol in
 * the selector. When the selector raises SelectedChanged, SetVisible hides every option row, then
 * shows and fills only those the chosen protocol uses. DoWork switches the stored Bluetooth
 * settings to plain Bluetooth, then GetViewData copies the protocol and each visible option back
 * into InstPrmIO, which is written. InstPrmIO is the state these methods share, so options that
 * stay hidden are saved with the values that were read.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Drawing;
    using ObveDex.Mobile.Communications;
    using ObveDex.Mobile.Common;
    using static ObveDex.Mobile.Communications.TSControl;

    //====================================================================================================================
    //
    /// <summary>
    /// UtilityCommPrmTSBlueToothView
    /// </summary>
    // 
    //====================================================================================================================
    public class UtilityCommPrmTSBlueToothView : BaseReferencePositionView
    {
        //********************************************************************************
        //
        /// <summary>
        /// コンストラクタ：UtilityCommPrmTSBlueToothView.
        /// </summary>
        /// 
        //********************************************************************************
        public UtilityCommPrmTSBlueToothView()
        {
            Initialize();
        }

        /// <summary>
        /// Rows appear on screen in the order they are added to ViewList. Each option row is also
        /// kept in a property so that SetVisible, SetInVisibleAll and GetViewData can reach it.
        /// </summary>
        private void Initialize()
        {
            // データ
            ViewList = new System.Collections.Generic.List<BaseViewObject>();

            // 制御形態
            ViewTitle = ObveDex.Mobile.App.Properties.Resources.Communications_Title;
            LayoutType = LayoutType.Setting;

            // 計測機器
            ViewProtocol = new View_Protocol() { TextMain = ObveDex.Mobile.App.Properties.Resources.Communications_Device };
            // Subscribing here makes every change of protocol re-run SetVisible through
            // protocol_SelectedChanged, so the visible option rows follow the selected brand.
            ViewProtocol.SelectedChanged += new EventHandler(protocol_SelectedChanged);
            ViewList.Add(ViewProtocol);

            // 追い越し
            ViewTurnTo = new ViewBool()
            {
                TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsTurntoStakeout_Title,
            };
            ViewList.Add(ViewTurnTo);

            // 応答時間
            ViewTimeOut = new ViewInt(5, 60, 2)
            {
                TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsTimeout_Title,
                UnitString = ObveDex.Mobile.App.Properties.Resources.CommunicationsTimeout_UnitString
            };
            // The timeout row holds whole seconds, while InstrumentPrmIO.Timeout holds a value
            // 1000 times larger. SetVisible divides by 1000 and GetViewData multiplies by 1000 to
            // convert between the two.
            ViewList.Add(ViewTimeOut);

            // EDM種別
            ViewEDMType = new View_EDMType() { TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsEDMType_Title };
            ViewList.Add(ViewEDMType);

            // リモートキャッチャ
            ViewRemoteCatcher = new ViewBool()
            {
                TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsPrm_RemoteCatcher,
            };
            ViewList.Add(ViewRemoteCatcher);

            // CheckSum判定
            ViewCheckSum = new ViewBool()
            {
                TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsPrm_CheckSum,
            };
            ViewList.Add(ViewCheckSum);

            // 終端記号
            ViewTerminalType = new View_TerminalType() { TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_Title };
            ViewList.Add(ViewTerminalType);

            ViewHASend = new ViewBool()
            {
                TextMain = ObveDex.Mobile.App.Properties.Resources.Communications_HASetting
            };
            ViewList.Add(ViewHASend);

            // This spacer row is not kept in a property, so SetInVisibleAll never hides it and it
            // stays on screen for every protocol.
            ViewList.Add(new ViewDetail() { TextMain = string.Empty, ViewControlSize = ViewControlSize.Small });

            // メッセージ
            ViewHelpMessage = new ViewTitle()
            {
                TextMain = string.Empty,
                ViewControlSize = ViewControlSize.Small,
                BackColor = Color.LightGray,
            };
            // Its text stays empty until SetVisible fills it. Only the BellerioDR, Topcon, Topcon2
            // and Pentax2 cases make this row visible.
            ViewList.Add(ViewHelpMessage);
        }

        private void protocol_SelectedChanged(object sender, EventArgs e)
        {
            // A null sender is ignored, and the option rows keep whatever visibility they had.
            if (sender == null)
            {
                return;
            }

            // Any exception from reading the selection or from SetVisible is caught below and
            // reported through MesBox.ShowUnexpected instead of leaving the handler.
            try
            {
                var view = sender as View_Protocol;
                // SetVisible takes its values from InstPrmIO, which OnInitialzeView loads. The
                // rows it shows are refilled from those stored values, so anything typed into them
                // under an earlier protocol is replaced.
                SetVisible(view.Item, InstPrmIO);
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Shared by OnInitialzeView, SetVisible and DoWork. It is read when the view is
        /// initialized, used to fill the option rows, and updated and written back by DoWork.
        /// </summary>
        private InstrumentPrmIO InstPrmIO { get; set; }
        #region Views

        public View_Protocol ViewProtocol { get; private set; }

        public ViewBool ViewTurnTo { get; private set; }

        public ViewInt ViewTimeOut { get; private set; }

        public View_EDMType ViewEDMType { get; private set; }

        public ViewBool ViewRemoteCatcher { get; set; }

        public ViewBool ViewCheckSum { get; private set; }

        public View_TerminalType ViewTerminalType { get; private set; }

        public ViewBool ViewHASend { get; private set; }

        public ViewTitle ViewHelpMessage { get; private set; }
        #endregion

        //********************************************************************************
        //
        /// <summary>
        /// DoWork
        /// </summary>
        /// 
        //********************************************************************************
        public void DoWork()
        {
            // ブルートゥース接続
            var btIO = new BTInfoPrmIO();
            // The stored Bluetooth settings are read before the write, so their other fields are
            // carried through and only the two enable flags are set here.
            btIO.Read();
            // Plain Bluetooth is enabled and radio Bluetooth cleared.
            // UtilityCommPrmTSRadiohView.DoWork sets the opposite pair, so whichever screen's
            // DoWork ran last decides the mode.
            btIO.IsEnableBT = true;
            btIO.IsEnableRadioBT = false;
            btIO.Write();

            // 機械情報パラメータ
            var prm = InstPrmIO;
            // GetViewData fills prm in place. Options whose rows are hidden keep the values
            // OnInitialzeView read, so the write below saves them unchanged.
            GetViewData(ref prm);
            InstPrmIO = prm;
            // DoWork needs OnInitialzeView to have run first, because InstPrmIO is only created
            // there.
            InstPrmIO.Write();
        }

        //********************************************************************************
        //
        /// <summary>
        /// GetViewData
        /// </summary>
        /// <param name="prm"></param>
        /// 
        //********************************************************************************
        private void GetViewData(ref InstrumentPrmIO prm)
        {
            // The protocol is copied unconditionally because SetInVisibleAll never hides its
            // selector.
            prm.Protocol = ViewProtocol.Item;

            // Each option below is copied only while its row is visible. A row hidden for the
            // current protocol therefore cannot overwrite the stored setting that another protocol
            // uses.
            if (ViewTurnTo.Visible == true)
            {
                prm.TurnToStakeout = ViewTurnTo.Item;
            }

            if (ViewTimeOut.Visible == true)
            {
                // Converts the seconds shown in the row back to the stored unit. For example, 10
                // in the row is saved as 10000.
                prm.Timeout = ViewTimeOut.Item * 1000;
            }

            if (ViewEDMType.Visible == true)
            {
                prm.TypeEDM = ViewEDMType.Item;
            }

            if (ViewRemoteCatcher.Visible == true)
            {
                prm.IsUseRemoteCatcher = ViewRemoteCatcher.Item;
            }

            if (ViewCheckSum.Visible == true)
            {
                // The stored checksum is an integer flag: a ticked box saves 1 and an unticked box
                // saves 0. SetVisible treats any non-zero value as ticked, so a stored 2 is shown
                // ticked and saved back as 1.
                prm.Checksum = (ViewCheckSum.Item == true) ? 1 : 0;
            }

            if (ViewTerminalType.Visible == true)
            {
                prm.EndMark = ViewTerminalType.Item;
            }

            if (ViewHASend.Visible == true)
            {
                prm.IsUseHACommand = ViewHASend.Item;
            }
        }

        //********************************************************************************
        //
        /// <summary>
        /// SetVisible
        /// </summary>
        /// <param name="protocol"></param>
        /// 
        //********************************************************************************
        private void SetVisible(TSProtocolType protocol, InstrumentPrmIO prm)
        {
            // Everything is hidden first so that each brand case only has to switch on its own
            // options; a brand with no case, such as Brimeto, leaves every option hidden.
            SetInVisibleAll();

            // Integer division truncates. For example, a stored 2500 shows as 2, and if the
            // timeout row is visible DoWork then saves 2000.
            var timeout = prm.Timeout / 1000;

            switch (protocol)
            {
                // BellerioDR is the only case that shows the EDM type row, so it is the only
                // protocol for which GetViewData copies TypeEDM.
                case TSProtocolType.BellerioDR:

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;

                    // EDM種別
                    ViewEDMType.Visible = true;
                    ViewEDMType.Item = prm.TypeEDM;

                    ViewHelpMessage.Visible = true;
                    ViewHelpMessage.TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsHelpMessage_Bellerio;
                  break;

                // Sokkia is the only case that shows the checksum row, so Checksum is only saved
                // while Sokkia is selected.
                case TSProtocolType.Sokkia:

                    // 追い越し
                    ViewTurnTo.Visible = true;
                    ViewTurnTo.Item = prm.TurnToStakeout;

                    // CheckSum
                    ViewCheckSum.Visible = true;
                    ViewCheckSum.Item = (prm.Checksum != 0);

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;

                    break;

                // Both Topcon values share one case and get the same rows and the same help text.
                case TSProtocolType.Topcon:
                case TSProtocolType.Topcon2:

                    // 追い越し
                    ViewTurnTo.Visible = true;
                    ViewTurnTo.Item = prm.TurnToStakeout;

                    // 終端記号
                    ViewTerminalType.TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_TitleForTopcon;
                    // The same terminator row object serves every brand. Topcon gives it its own
                    // title, and the Leica cases set the standard title back.
                    ViewTerminalType.Visible = true;
                    // AddNoneCRLF clears the list before adding, so re-selecting Topcon does not
                    // duplicate entries. Item is assigned only after the list holds this brand's
                    // entries.
                    ViewTerminalType.AddNoneCRLF();
                    ViewTerminalType.Item = prm.EndMark;

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;

                    ViewHelpMessage.Visible = true;
                    ViewHelpMessage.TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsHelpMessage_Topcon;
                    break;

                case TSProtocolType.Leica:

                    // 終端記号
                    ViewTerminalType.TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_Title;
                    ViewTerminalType.Visible = true;
                    // Leica offers CR and CRLF, whereas Topcon offers None and CRLF.
                    ViewTerminalType.AddCRCRLF();
                    ViewTerminalType.Item = prm.EndMark;

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;
                    break;

                // Leica2 differs from Leica only in also showing the turn-to row.
                case TSProtocolType.Leica2:

                    // 追い越し
                    ViewTurnTo.Visible = true;
                    ViewTurnTo.Item = prm.TurnToStakeout;

                    // 終端記号
                    ViewTerminalType.TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_Title;
                    ViewTerminalType.Visible = true;
                    ViewTerminalType.AddCRCRLF();
                    ViewTerminalType.Item = prm.EndMark;

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;
                    break;

                // Pentax shows only the timeout row and no help message.
                case TSProtocolType.Pentax:

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;
                    break;

                // Pentax2 shows what Pentax does, plus the HA send row and a help message.
                case TSProtocolType.Pentax2:

                    // 応答時間
                    ViewTimeOut.Visible = true;
                    ViewTimeOut.Item = timeout;

                    ViewHASend.Visible = true;
                    ViewHASend.Item = prm.IsUseHACommand;

                    ViewHelpMessage.Visible = true;
                    ViewHelpMessage.TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsHelpMessage_Pentax2;
                    break;

                default:
                    break;
            }
        }

        //********************************************************************************
        //
        /// <summary>
        /// すべてのViewをInVisibleにする。
        /// </summary>
        /// 
        //********************************************************************************
        private void SetInVisibleAll()
        {
            // The protocol selector and the spacer row are not touched here, so the user can still
            // pick another protocol.
            ViewTimeOut.Visible = false;
            ViewEDMType.Visible = false;
            ViewRemoteCatcher.Visible = false;
            ViewCheckSum.Visible = false;
            ViewTurnTo.Visible = false;
            ViewHASend.Visible = false;
            ViewTerminalType.Visible = false;

            ViewHelpMessage.Visible = false;
        }
        //********************************************************************************
        //
        /// <summary>
        /// OnInitialzeView
        /// </summary>
        /// 
        //********************************************************************************
        public override void OnInitialzeView()
        {
            // A fresh InstrumentPrmIO is read on each initialization, replacing any earlier one.
            // DoWork later writes back to the object read here.
            InstPrmIO = new InstrumentPrmIO();
            InstPrmIO.Read();

            // Only the protocol is shown here. The option rows are filled by SetVisible from this
            // same InstPrmIO.
            ViewProtocol.Item = InstPrmIO.Protocol;
        }
        //********************************************************************************
        //
        /// <summary>
        /// OnGetViewData
        /// </summary>
        /// 
        //********************************************************************************
        public override void OnGetViewData()
        {
        }

        //====================================================================================================================
        //
        /// <summary>
        /// View_Protocol
        /// </summary>
        // 
        //====================================================================================================================
        public class View_Protocol : ViewObject
        {
            public View_Protocol()
            {
                Initialize();
            }

            /// <summary>
            /// Each entry pairs a TSProtocolType with its label, so Item can read the enum back
            /// from the selected entry's Data.
            /// </summary>
            private void Initialize()
            {
                ViewControlType = ViewControlType.Select;
                StackList.Add(GetSelectItemData(TSProtocolType.Brimeto));

                // Every brand other than Brimeto is offered only when the Output package is
                // present.
                if (AppPackageTool.CheckPackage(AppPackage.Output) == true)
                {
                    StackList.Add(GetSelectItemData(TSProtocolType.BellerioDR));
                    StackList.Add(GetSelectItemData(TSProtocolType.Sokkia));
                    StackList.Add(GetSelectItemData(TSProtocolType.Topcon));
                    StackList.Add(GetSelectItemData(TSProtocolType.Leica));
                    StackList.Add(GetSelectItemData(TSProtocolType.Leica2));
                    StackList.Add(GetSelectItemData(TSProtocolType.Pentax));
                    StackList.Add(GetSelectItemData(TSProtocolType.Pentax2));
                }
            }

            private static SelectItemData GetSelectItemData(TSProtocolType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public TSProtocolType Item
            {
                get
                {
                    // The cast relies on the selected entry having been built from a
                    // TSProtocolType, as each entry added by Initialize is.
                    return (TSProtocolType)SelectItemData.Data;
                }
                set
                {
                    // The label comes from the static ToString overload, the same one used to
                    // build the list entries.
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// Returns the selected entry's label rather than a type name.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// A protocol without a case here, such as Topcon2, gets an empty label.
            /// </summary>
            private static string ToString(TSProtocolType protocol)
            {
                switch (protocol)
                {
                    case TSProtocolType.Brimeto:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_Focus35;

                    case TSProtocolType.BellerioDR:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_Bellerio;

                    case TSProtocolType.Sokkia:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_SOKKIA;

                    case TSProtocolType.Topcon:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_TOPCON;

                    case TSProtocolType.Leica:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_LEICA1;

                    case TSProtocolType.Leica2:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_LEICA2;

                    case TSProtocolType.Pentax:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_Pentax1;

                    case TSProtocolType.Pentax2:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_Pentax2;

                    default:
                        return string.Empty;
                }
            }
        }

        //====================================================================================================================
        //
        /// <summary>
        /// View_EDMType
        /// </summary>
        // 
        //====================================================================================================================
        public class View_EDMType : ViewObject
        {
            public View_EDMType()
            {
                Initialize();
            }

            private void Initialize()
            {
                ViewControlType = ViewControlType.Select;
                // Only NPL, Venus and Other are offered, although the static ToString also labels
                // DRPlus.
                StackList.Add(GetSelectItemData(EDMType.NPL));
                StackList.Add(GetSelectItemData(EDMType.Venus));
                StackList.Add(GetSelectItemData(EDMType.Other));
            }

            private static SelectItemData GetSelectItemData(EDMType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public EDMType Item
            {
                get
                {
                    return (EDMType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(EDMType type)
            {
                switch (type)
                {
                    case EDMType.Venus:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsEDMType_2;

                    // DRPlus shares the Other label, so a stored DRPlus is shown with the same
                    // text as Other.
                    case EDMType.DRPlus:
                    case EDMType.Other:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsEDMType_Other;

                    // NPL and any value without a case share the first label.
                    case EDMType.NPL:
                    default:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsEDMType_1;
                }
            }
        }

        //====================================================================================================================
        //
        /// <summary>
        /// View_TerminalType
        /// </summary>
        // 
        //====================================================================================================================
        public class View_TerminalType : ViewObject
        {
            public View_TerminalType()
            {
                Initialize();
            }

            private void Initialize()
            {
                // No entries are added here. The list stays empty until SetVisible calls
                // AddNoneCRLF or AddCRCRLF for the chosen brand.
                ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(TerminalType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public TerminalType Item
            {
                get
                {
                    return (TerminalType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(TerminalType type)
            {
                switch (type)
                {
                    case TerminalType.CR:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_CR;

                    case TerminalType.CRLF:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_CRLF;

                    // None and any value without a case get the Topcon-specific label. The None
                    // entry is only added by AddNoneCRLF.
                    case TerminalType.None:
                    default:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsTerminalType_NonForTopcon;
                }
            }

            public void AddNoneCRLF()
            {
                // Clearing first lets the list be rebuilt on each protocol change without
                // duplicate entries.
                StackList.Clear();
                StackList.Add(GetSelectItemData(TerminalType.None));
                StackList.Add(GetSelectItemData(TerminalType.CRLF));
            }

            public void AddCRCRLF()
            {
                // Same rebuild as AddNoneCRLF, but with CR as the first choice instead of None.
                StackList.Clear();
                StackList.Add(GetSelectItemData(TerminalType.CR));
                StackList.Add(GetSelectItemData(TerminalType.CRLF));
            }
        }
    }
}
