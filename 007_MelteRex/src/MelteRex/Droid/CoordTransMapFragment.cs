/*
 * A map version of the transformation point screen, in which selecting points on a CAD drawing
 * replaces tapping list rows. OnResume recalculates the points, refreshes the controls and OK, and
 * sets isDoZoom. The next CAD paint then restores the viewport saved in GlobalData.ZoomRange and
 * clears the flag, so the zoom is applied once per resume. Each entity selection saves the current
 * viewport before changing the selection, so returning to this screen reopens the same view. OK
 * and the centre Add button behave as on the list screen.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class CoordTransMapFragment : BaseSelectMapFragment
    {
        /// <summary>
        /// Armed in OnResume and cleared by the first paint that reaches the zoom step, so later
        /// repaints keep whatever zoom the user chose.
        /// </summary>
        bool isDoZoom = false;

        /// <summary>
        /// Returns false; this fragment stores the viewport itself when an entity is selected.
        /// </summary>
        protected override bool SaveZoomRange => false;

        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordTransPointMapView(GlobalData.DataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                EnabledButtonOK = false;
                VisibleButtonCenter = true;
                ButtonCenterCaption = AppResources.CommonCaption_Add;

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                if (Instance is CoordTransPointMapView instance)
                {
                    // Recalculate first, so the rebuilt view, the controls and IsCalc reflect the
                    // current points.
                    instance.DoCalc(false);
                    instance.ReinitializeListView();
                    ReinitializeControls(Instance);

                    EnabledButtonOK = instance.IsCalc;

                    isDoZoom = true;
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [OK]ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (Instance is CoordTransPointMapView instance)
                {
                    var ret = await instance.DoWork();

                    if (ret == true)
                    {
                        MesBox.ShowToast("変換パラメータを設定しました。", Sound.CommonSound.Comp);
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
        /// 画面中央ボタン
        /// 「追加」が押された場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                ParcelableData data = new ParcelableData();
                data.Int = 1;
                StartFragmentEx(typeof(CoordTransCoordSelectFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // The menu items come from the station-resection view's enum, and Setting opens
                // the station-resection point settings.
                var item = BaseStationResectionPointView.OptionMenuItem.Setting;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case BaseStationResectionPointView.OptionMenuItem.Setting:
                            StartFragmentEx(typeof(StationResectionPointSettingsFragment));
                            break;
                        case BaseStationResectionPointView.OptionMenuItem.SaveImage:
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

        protected override void OnCadControlEntitySelected(System.Collections.Generic.List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);

                if (Instance is CoordTransPointMapView instance)
                {
                    var cad = GetCadControl(CadControlImageView, instance.CadControlType);
                    // The viewport is captured before the selection changes, and OnCadControlPaint
                    // zooms back to it after the next resume.
                    GlobalData.ZoomRange = cad.GetCurrentViewport();
                    instance.SetEntitySelected(entList, me);

                    ReinitializeControls(Instance);
                    UpdateDisplay();

                    EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnCadControlPaint(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                // RunOnUiThread runs the base paint at once when already on the UI thread and
                // otherwise queues it, so the rest of this method does not wait for it.
                Activity.RunOnUiThread(() =>
                {
                    base.OnCadControlPaint(sender, e);
                });
            }

            if (!(Instance is CoordTransPointMapView instance))
            { return; }
            //　取り出したCADにズーム情報をセットする。。
            var cad = GetCadControl(CadControlImageView, instance.CadControlType);
            if (cad == null)
            {
                return;
            }
            // Repaints after the first zoom following a resume return here, leaving the user's
            // zoom untouched.
            if (!isDoZoom)
            {
                return;
            }
            if (GlobalData.ZoomRange != null && Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    // The first two elements of ZoomRange are passed to ZoomWindow as the window
                    // to show.
                    cad.ZoomWindow(GlobalData.ZoomRange[0], GlobalData.ZoomRange[1]);
                });
            }

            // The flag is cleared even when ZoomRange was null or no Activity was attached, so the
            // zoom is attempted only once.
            isDoZoom = false;
        }

    }
}
