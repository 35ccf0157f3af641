/*
 * Shows a list of control points and saves the tapped point through the view built by
 * OnCreateInstance, then finishes with the received parcel. Before saving, it checks whether a
 * point with the same name already exists. If one does, a name-edit dialog opens, and the dialog's
 * OK handler checks the edited name again before saving. The picked coordinate is kept in Coord
 * between the tap and the dialog's OK click.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント制御点リスト
    /// CoordSelectControlJobListFragment.cs
    /// </summary>
    public class CoordSelectControlJobListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectControlJobListView(dataCenter);
        }

        /// <summary>
        /// Holds the coordinate from the last tap so the dialog handler renames and saves that same
        /// object.
        /// </summary>
        private SurveyCoordinate Coord { get; set; }

        /// <summary>
        /// An async void handler cannot be awaited by its caller, so the try block here is what
        /// catches failures raised after the await.
        /// </summary>
        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;

                //子の親フラグメント呼び出し
                Coord = this.GetSurveyCoordinate(data);

                if (this.Instance is CoordSelectControlJobListView view)
                {
                    // A duplicate name blocks saving; the point is saved only after the user
                    // enters a name that is free.
                    if (await view.FindSameNameCoord(Coord))
                    {

                        //編集ダイアログを表示する
                        var dialog = new CustomInputDialog(this.Activity)
                        {
                            Title = AppResources.CommonItem_PointName
                        };
                        // Prefills the dialog with the current point name; 1, 32 and the string
                        // type are passed on as the dialog's input settings.
                        dialog.SetData(Coord.PointName, 1, 32, typeof(string));
                        dialog.ButtonOKClick += this.dialog_ButtonOKClick;
                        dialog.Show();
                    }
                    else
                    {
                        view.AddToDB(Coord);
                        this.FinishEx(this.ParcelableData);
                    }

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        private async void dialog_ButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (this.Instance is CoordSelectControlJobListView model && sender is CustomInputDialog dialog)
                {
                    // Renames the stored Coord in place, so a rejected name stays on the object
                    // until the next attempt overwrites it.
                    this.Coord.PointName = dialog.Text;

                    //同名があるかどうかチェックする。
                    if (!await model.FindSameNameCoord(Coord))
                    {
                        model.AddToDB(Coord);

                        dialog.Dismiss();
                        //前画面に戻る
                        this.FinishEx(this.ParcelableData);

                    }
                    // Called on both outcomes; Dismiss above is reached only when the edited name
                    // is free.
                    dialog.EventFinsh();

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
