/*
 * Lists the stored control points and, after the user confirms, copies their transformation
 * parameters into the current settings. Before the copy, each known point is checked against the
 * job's existing names, and a clashing point is renamed through an input dialog. The OK handler
 * waits for the dialog in a polling loop. The dialog handlers end that wait by writing to the
 * shared Index, IsEnd and IsCancel properties, so the handler and the loop communicate only
 * through that state. A row's popup menu captures the tapped row in Data, which the Detail action
 * later uses to open that point's detail screen.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using A = ObveDex.Mobile.App.AppResources;

namespace MelteRex.Droid
{
    public class CoordTransControlFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// The dataCenter argument is ignored; the view is always built from GlobalData.DataCenter.
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordTransControlPointListView(GlobalData.DataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;

                if (Instance is CoordTransControlPointListView instance)
                {
                    // OK is enabled only when the stored control data reports IsSettingDone; if
                    // Instance is another view type, the enabled state is left as the base class
                    // set it.
                    EnabledButtonOK =  instance.TransCoordControlData.IsSettingDone;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The current position in CoordList during the rename loop; dialog_ButtonOKClick reads it
        /// to know which entry to rename, so it must not move while a dialog is open.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Set by either dialog handler to release the OK handler's wait loop; reset to false
        /// before each dialog opens.
        /// </summary>
        bool IsEnd { get; set; }

        /// <summary>
        /// Tells the wait loop whether the dialog was closed by Cancel rather than by an accepted
        /// name.
        /// </summary>
        bool IsCancel { get; set; }

        /// <summary>
        /// [OK]ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var result = await MesBox.ShowQuestionAsync("変換パラメータをコピーします。現在の設定は上書きされますが、よろしいですか？");
                // A declined confirmation returns before anything is renamed or copied.
                if (result == false) { return; }

                if (Instance is CoordTransControlPointListView instance)
                {
                    // A known point whose name this job already uses is renamed first; cancelling
                    // a rename stops the copy.
                    var list = GlobalData.DataCenter.TransCoordControlData.CoordList;
                    // The count is read again on every pass, and the loop checks each point once,
                    // in list order.
                    for (Index = 0; Index < list.Count; Index++)
                    {
                        // Only a point that FindSameNameCoord reports as clashing gets a dialog;
                        // the others are skipped without interaction.
                        if (await instance.FindSameNameCoord(list[Index].Kwn, Index))
                        {
                            IsEnd = false;
                            IsCancel = false;
                            var dialog = new CustomInputDialog(Activity);
                            dialog.Title = AppResources.CommonItem_PointName;
                            // The dialog is prefilled with the clashing name and takes a string
                            // value.
                            dialog.SetData(list[Index].Kwn.PointName, null, null, typeof(string));
                            dialog.ButtonOKClick += dialog_ButtonOKClick;
                            dialog.ButtonCancelClick += dialog_ButtonCacelClick;
                            dialog.Show();
                            // Each await of Task.Delay yields the UI thread, so the dialog's
                            // buttons stay usable. The loop notices IsEnd within about 100 ms of a
                            // handler setting it.
                            while (!IsEnd)
                            {
                                await System.Threading.Tasks.Task.Delay(100);
                            }
                            if (IsCancel)
                            {
                                // Cancelling stops the whole copy, but names accepted for earlier
                                // points stay written in CoordList, because the OK handler writes
                                // them there directly.
                                return;
                            }
                        }
                    }
                    // The copy runs only after every clash is resolved; the copy flag is set and
                    // the module closes only when CopyTransCoord returns true.
                    if (instance.CopyTransCoord())
                    {
                        GlobalData.DataCenter.IsTransCoordCopy = true;
                        FinishModule();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// While the typed name still clashes, the dialog stays open and IsEnd stays false, so the
        /// user must enter another name or cancel.
        /// </summary>
        async void dialog_ButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (Instance is CoordTransControlPointListView instance && sender is CustomInputDialog dialog)
                {

                    // The name is written straight into the stored control point for the check, and
                    // the previous name is put back when the duplicate check fails.
                    var newPoint = GlobalData.DataCenter.TransCoordControlData.CoordList[Index].Kwn;
                    var oldName = newPoint.PointName;
                    newPoint.PointName = dialog.Text;

                    //点名重複していないかのチェック
                    var result = await instance.FindSameNameCoord(newPoint, Index);
                    if (result) { newPoint.PointName = oldName; }
                    if (!result)
                    {
                        dialog.Dismiss();
                        IsEnd = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Setting both flags makes the waiting OK handler return without copying.
        /// </summary>
        void dialog_ButtonCacelClick(object sender, EventArgs e)
        {
            try
            {
                IsCancel = true;
                IsEnd = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region iiObject[List]

        /// <summary>
        /// The row whose menu button was tapped, kept so the Detail action can locate the same
        /// point after the popup closes.
        /// </summary>
        ViewObject Data { get; set; }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                Data = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                var popup = new CustomPopupMenu(Activity, sender);
                popup.Show(SetPopupMenuClick(Instance.PopupMenu));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // The Delete seed is overwritten only when GetMenuItem recognises the sender; only
                // Detail has an action on this screen.
                var item = BaseCoordTransPointView.PopupMenuItem.Delete;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case BaseCoordTransPointView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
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
        /// ポップアップメニュー「詳細」が選択された場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                var data = new ParcelableData();
                // The point is located in CoordList by comparing it with the row's stored data
                // using ==; FindIndex yields -1 when nothing matches.
                data.Index = GlobalData.DataCenter.TransCoordControlData.CoordList.FindIndex(input => input == Data.SelectItemData.Data);
                StartFragmentEx(typeof(CoordTransControlDetailFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }
}
