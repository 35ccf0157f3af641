/*
 * Edits a FormCtrl record on a cross-section map, using the view supplied by the shared
 * GlobalData.DataEditLogic and writing the user's entries back into its FormCtrlData. The OK and
 * left buttons both run CheckInputData first; OK then opens the detail screen and the left button
 * the TS stakeout measurement screen. Row menus and map-entity menus share one popup handler that
 * routes to viewing, editing or deleting a measure point, and the options menu steps to the
 * previous or next section. After a delete, a resume or a step, the view's XSection is copied back
 * into DataEditLogic and the controls are rebuilt.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 観測データ編集法面計測入力フラグメント
    /// </summary>
    public class DataEditFormCtrlInputFragment : BaseXSectionMapFragment
    {
        /// <summary>
        /// インスタンスを取得します
        /// </summary>
        private DataEditFormCtrlInputView GetInstance()
        {
            // Yields null when Instance is not a DataEditFormCtrlInputView.
            return this.Instance as DataEditFormCtrlInputView;
        }
        /// <summary>
        /// 選択データを保持
        /// </summary>
        private ViewDetail SelectData { get; set; }

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // Both navigation buttons go through this same check, so neither screen opens
                // unless the input is accepted.
                if (await this.CheckInputData())
                {
                    this.StartFragmentEx(typeof(DataEditFormCtrlDetailFragment));
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private async Task<bool> CheckInputData()
        {
            var view = this.GetInstance();
            if (view != null)
            {
                var datalogic = GlobalData.DataEditLogic;
                // Worker type and section type are copied in and SetupData's result replaces
                // FormCtrlData before anything is validated, so the entries are stored in the
                // shared logic even when the check fails.
                datalogic.FormCtrlData.WorkerType = view.ViewWorkerType.Item;
                datalogic.FormCtrlData.XSectionType = view.XSectionType;
                datalogic.FormCtrlData = view.SetupData(datalogic.FormCtrlData);

                var asyncData = new FormCtrlSetup.AsyncData(datalogic.FormCtrlData);

                // With no control item chosen the input is rejected without calling the view's
                // check.
                if (view.ViewCtlItems.Item == null)
                {
                    return false;
                }

                // The view checks the record against the chosen item's ComposedPointList; only a
                // true Result is returned as true, and every other path ends in false.
                asyncData = await view.CheckInputData(datalogic.FormCtrlData, view.ViewCtlItems.Item.ComposedPointList);
                if (asyncData.Result)
                {
                    return asyncData.Result;
                }
            }
            return false;
        }

        protected override async void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                if (await this.CheckInputData())
                {
                    // Opens the TS stakeout measurement fragment only after the same input check
                    // the OK button uses.
                    await this.StartFragmentMeaasureEx(typeof(SurveyFormCtrlStakeoutMeasureTSFragment), typeof(SurveyFormCtrlStakeoutMeasureTSFragment), false, true);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {

                // The tapped row is resolved through the adapter and stored before the popup
                // opens.
                this.SelectData = this.CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewDetail;
                var popup = new CustomPopupMenu(this.Activity, sender);
                // The popup lists the view's PopupMenu entries next to the tapped row.
                popup.Show(SetPopupMenuClick(this.Instance.PopupMenu));
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // View is the fallback value. A sender that maps to one of this view's popup items
                // is handled here and the method returns; any other sender goes to
                // PopupMenuItemClick with the entity-click callback.
                DataEditFormCtrlInputView.PopupMenuItem menuItem = DataEditFormCtrlInputView.PopupMenuItem.View;

                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case DataEditFormCtrlInputView.PopupMenuItem.View:
                            // Detail takes the same route as the OK button: check the input, then
                            // open the detail screen.
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case DataEditFormCtrlInputView.PopupMenuItem.Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        case DataEditFormCtrlInputView.PopupMenuItem.Edit:
                            this.ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        default:
                            break;
                    }
                    return;
                }

                this.PopupMenuItemClick(sender, e, this.OnCacControlEntityClickedCallback);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// ダイアログ：詳細照査を選択
        /// </summary>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                this.OnButtonOKClick(sender, e);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// ダイアログ：削除を選択
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var datalogic = GlobalData.DataEditLogic;
                var instance = this.GetInstance();

                if (instance != null)
                {
                    // Only after DeleteMsrPoint succeeds is the current item reloaded by Index and
                    // its XSection copied into DataEditLogic, keeping the shared logic in step
                    // with what the view shows.
                    if (await instance.DeleteMsrPoint())
                    {
                        instance.GetItemData(instance.Index);
                        datalogic.XSection = instance.XSection;
                        this.ReinitializeControls(Instance);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// ダイアログ：編集を選択
        /// </summary>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                var instance = this.GetInstance();
                var datalogic = GlobalData.DataEditLogic;

                // The record is refreshed from the view first, so entries made on this screen
                // carry into the record tabs; with no measure point from
                // GetFormControlMeasurePoint nothing is opened.
                datalogic.FormCtrlData = instance.SetupData(datalogic.FormCtrlData);

                var data = instance.GetFormControlMeasurePoint();
                if (data != null)
                {
                    datalogic.FormCtrlData.FormControlMeasurePoint = data;
                    this.StartFragmentEx(typeof(DataEditFormCtrlRecordTabFragment));

                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            var view = GlobalData.DataEditLogic.GetDataEditFormCtrlInputView();
            // Links the view's events to this fragment: CtlItemClicked runs the OK handler and
            // Invalidate redraws the fragment.
            view.CtlItemClicked += this.OnButtonOKClick;
            view.Invalidate += () =>
            {
                this.Invalidate();
            };
            return view;
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                var datalogic = GlobalData.DataEditLogic;
                var instance = this.GetInstance();
                if (instance != null && datalogic != null)
                {
                    // Restores visibility and copies the view's XSection into DataEditLogic before
                    // rebuilding the controls; skipped when the view or the logic is missing.
                    instance.SetVisible();
                    datalogic.XSection = this.GetInstance().XSection;
                    this.ReinitializeControls(Instance);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnCadControlEntityClicked(System.Collections.Generic.List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);

                var instance = this.GetInstance();                
                if (instance != null)
                {
                    // The lambda given to the shared helper opens a popup over the map, storing
                    // the click point on the image view first and listing the clicked entities
                    // converted into menu items.
                    BaseSelectMapFragment.CadControlEntityClicked(instance, entList, me, this.OnCacControlEntityClickedCallback, base.IsTimered, 
                        (cadEntityList) =>
                        {
                            var popup = new CustomPopupMenu(this.Activity, this.PopView);
                            this.CadControlImageView.SetClickPoint(me);
                            popup.Show(SetPopupMenuClick(instance.OnConvertToSelectItemDatas(cadEntityList)), this.CadControlImageView);
                        });
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                // An entity click on this screen only redraws the map.
                this.Invalidate();
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var instance = this.Instance as DataEditFormCtrlInputView;
                // Prev is the fallback; items other than Prev and Next are ignored, and the
                // section is redrawn only when GetPrevData or GetNextData returns true.
                var menuItem = DataEditFormCtrlInputView.OptionMenuItem.Prev;
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case  DataEditFormCtrlInputView.OptionMenuItem.Prev:
                            if (instance.GetPrevData())
                            {
                                this.ReDrawXSection();
                            }
                            break;
                        case DataEditFormCtrlInputView.OptionMenuItem.Next:
                            if (instance.GetNextData())
                            {
                                this.ReDrawXSection();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private void ReDrawXSection()
        {
            var view = this.GetInstance();
            // The new Index is written into ParcelableData first, then the cross-section is drawn
            // onto XSectionCadControl, the fragment invalidated, and visibility and controls
            // refreshed.
            this.ParcelableData.Index = view.Index;
            view.OnCadControlDrawBase(this.CadControlImageView.XSectionCadControl);
            this.Invalidate();
            view.SetVisible();
            this.ReinitializeControls(this.Instance);
        }
    }
}
