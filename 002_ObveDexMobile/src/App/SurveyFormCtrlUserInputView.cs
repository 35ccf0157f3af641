/*
 * Lets the user choose what a user-data measurement targets, either arbitrary-point height or
 * composed-point height. The choice is stored in FormCtrlData.ItemUserType. The selection is
 * written there as soon as it changes, and again when DoWork is called. Each initialisation resets
 * the choice to composed-point height. CheckStationSetup passes the current station to the shared
 * station check of the input view.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 利用者データ入力ビュー ※発注者にはない機能
    /// </summary>
    public class SurveyFormCtrlUserInputView : BaseView
    {
        #region -- Constructor --

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlUserInputView(DataCenter dataCenter, FormCtrlData formCtrlData)
        {
            // Initialze reads neither DataCenter nor FormCtrlData, so it can run before they are
            // assigned.
            Initialze();
            DataCenter = dataCenter;
            FormCtrlData = formCtrlData;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 出来形管理用計測作業情報
        /// </summary>
        private FormCtrlData FormCtrlData { get; set; }


        #endregion

        #region -- Initialize --

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialze()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.SurveyFormCtrl_User;

            ViewCtlTarget = new View_CtlTarget();
            ViewCtlTarget.TextMain = "計測対象";
            ViewCtlTarget.SelectedChanged += ViewCtlTarget_SelectedChanged;
            ViewList.Add(ViewCtlTarget);
        }

        public View_CtlTarget ViewCtlTarget { get; set; }

        #endregion

        public override void OnInitialzeView()
        {
            // The choice is reset on every initialisation, so an earlier pick is not carried over
            // when the view is shown again.
            ViewCtlTarget.Item = FormCtrlItemUserType.HeightComposedPnt;
        }

        public void DoWork()
        {
            // Copies the final selection, so ItemUserType matches the screen even if no change
            // event fired.
            FormCtrlData.ItemUserType = ViewCtlTarget.Item;
        }

        /// <summary>
        /// 計測設定が実装されているかチェックする
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckStationSetup()
        {
            return await SurveyFormCtrlInputView.CheckStationSetupMain(this.DataCenter.CurrentStation);
        }

        /// <summary>
        /// 計測対象が変更されたときのイベント
        /// </summary>
        private void ViewCtlTarget_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                var target = sender as View_CtlTarget;
                if (target != null)
                {
                    // Only the two offered targets are written to FormCtrlData; any other value
                    // leaves ItemUserType unchanged.
                    switch (target.Item)
                    {
                        case FormCtrlItemUserType.Height:
                        case FormCtrlItemUserType.HeightComposedPnt:
                            FormCtrlData.ItemUserType = target.Item;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 計測対象選択項目
        /// </summary>
        public class View_CtlTarget : ViewObject
        {
            /// <summary>
            /// 新しいインスタンスを生成します
            /// </summary>
            public View_CtlTarget()
            {
                // Only Height and HeightComposedPnt are offered, even though ToString also names
                // Depth, SlopeLength and Width.
                StackList.Add(GetSelectItemData(FormCtrlItemUserType.Height));
                StackList.Add(GetSelectItemData(FormCtrlItemUserType.HeightComposedPnt));
                ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(FormCtrlItemUserType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            /// <summary>
            /// 選択中の計測対象
            /// </summary>
            public FormCtrlItemUserType Item
            {
                // The cast assumes the selected item's Data holds a FormCtrlItemUserType, which
                // holds for the items built by GetSelectItemData and OnStackListAdd.
                get { return (FormCtrlItemUserType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            protected override void OnStackListAdd<T>(T item)
            {
                // Items added through the base stack path are converted to FormCtrlItemUserType
                // and given a null image, so they display only their text.
                var type = Util.Convert<T, FormCtrlItemUserType>(item);
                var selectItem = new SelectItemData((BitmapFrame)null, type, ToString(type));
                StackList.Add(selectItem);
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// HeightComposedPnt has no case and takes the default branch, as does any unlisted
            /// type.
            /// </summary>
            private static string ToString(FormCtrlItemUserType type)
            {
                switch (type)
                {
                    case FormCtrlItemUserType.Depth:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Depth;
                    case FormCtrlItemUserType.Height:
                        return "任意点高さ";
                    case FormCtrlItemUserType.SlopeLength:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_SlopeLength;
                    case FormCtrlItemUserType.Width:
                        return Properties.Resources.SurveyFormCtrlFormCtrlItemType_Width;
                    default:
                        return "構成点高さ";
                }
            }
        }
    }
}
