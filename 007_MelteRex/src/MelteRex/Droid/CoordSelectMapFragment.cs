/*
 * Map screen for choosing a coordinate from all points. On resume it clears the centre point and
 * radius. For instrument point searches it restores them from the instrument coordinate and radius
 * in GlobalData.SelectData, so points around that position can be shown. Tapping a map entity puts
 * the tapped coordinate into GlobalData.SelectData.SurveyCoordinates and finishes the screen; when
 * a Z check is requested and the point has no Z, the user is asked to confirm first. The OK button
 * opens manual coordinate input instead, and the Ex subclass shows that button captioned New.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント一覧地図
    /// </summary>
    public class CoordSelectMapFragment : BaseCoordSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectMapView(dataCenter);
        }

        public override void OnResume()
        {
            try
            {
                //他画面の処理を実行
                base.OnResume();

                if (this.Instance is CoordSelectMapView view)
                {
                    // Reset first so a centre from an earlier resume does not remain when the
                    // current search is not for an instrument point.
                    view.CoordCenterPoint = null;
                    view.Radius = Distance.DataEmpty;

                    //器械点座標選択した場合にその点から１０ｍの範囲を点表示する
                    if (view != null && view.SearchPointType == CoordSelectModule.Type.Instrument)
                    {
                        var selectData = GlobalData.SelectData;
                        if (selectData != null)
                        {
                            if (selectData.CoordInst != null)
                            {
                                // Wraps the stored instrument coordinate in a new SurveyCoordinate
                                // and takes the radius stored with it.
                                view.CoordCenterPoint = new SurveyCoordinate(selectData.CoordInst);
                                view.Radius = selectData.RadiusInst;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnCacControlEntityClickedCallback()
        {
            this.CadControlEntityClicked();

        }

        private async void CadControlEntityClicked()
        {
            try
            {
                // The parcel's Bool requests the Z-value check; with no parcel there is no check.
                var chk = this.ParcelableData != null ? this.ParcelableData.Bool : false;

                // Without a tapped coordinate nothing is stored, but the screen still finishes
                // below.
                if (this.Instance is CoordSelectMapView model && model.Coordinate != null)
                {
                    // When the shared list is null the tapped coordinate is not stored, yet the
                    // screen still closes.
                    if (GlobalData.SelectData.SurveyCoordinates != null)
                    {
                        if (chk == true)
                        {
                            if (model.Coordinate.IsExist3D() == false)
                            {
                                // Asks whether to continue with Z taken as 0.000 m; declining
                                // returns without storing anything or closing the screen.
                                bool chk2 = await MesBox.ShowQuestionAsync("座標のZ値が未入力です。" + System.Environment.NewLine + " 0.000mで計算します。よろしいですか？ ");
                                if (chk2 == false)
                                {
                                    return; //0.000mでは計算しない場合は、ここで一旦終了
                                }
                            }
                        }

                        //Z値があるか無いかー＞続けて計算処理を行う
                        GlobalData.SelectData.SurveyCoordinates.Clear();
                        // Together with the Clear above, this leaves the shared list holding only
                        // the tapped coordinate.
                        GlobalData.SelectData.SurveyCoordinates.Add(model.Coordinate);
                    }
                }


                //前画面に戻る
                this.FinishEx(this.ParcelableData);


            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            //入力画面へ遷移
            try
            {
                // OK leads to manual input rather than confirming a choice; choosing happens by
                // tapping a map entity.
                this.StartFragmentEx(typeof(CoordInputManualFragment));

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Same map with the OK button shown and captioned New; the coordinate tab screen uses it for
    /// line, mark and instrument types.
    /// </summary>
    public class CoordSelectMapExFragment : CoordSelectMapFragment
    {
        public override void OnStart()
        {
            try
            {
                //他画面の処理を実行
                base.OnStart();

                //新規は新規入力である
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_New; //"New";

            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
