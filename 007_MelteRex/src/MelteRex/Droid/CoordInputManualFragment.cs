/*
 * Manual coordinate entry. The launch extra, when present, sets the view's dimension and also
 * decides what OK does. With no extra, a successful entry reinitialises the controls for another
 * entry. With an extra, the coordinate is stored in global data and the fragment finishes,
 * returning that extra.
 */
using System;
using static ObveDex.Mobile.App.BaseCoordInputView;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using static ObveDex.Mobile.Cad.CadControl;

namespace MelteRex.Droid
{
    public class CoordInputManualFragment : BaseCoordInputFragment
    {
        /// <summary>
        /// OnCreateInstance.
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordInputManualView(dataCenter);
        }

        /// <summary>
        /// OnGetParcelableData
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // base.OnGetParcelableData is not called. A null extra leaves ParcelableData null,
                // which makes OnButtonOKClick reinitialise the controls instead of finishing.
                ParcelableData = GetParcelableExtra();
                var instance = this.Instance as CoordInputManualView;
                if (instance != null)
                {
                    if (ParcelableData != null)
                    {
                        // The stored integer is cast to Dimention as is. Without an extra, the
                        // view keeps its own dimension.
                        instance.SetDimention((Dimention)ParcelableData.Int);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ButtonOKClick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {

                var instance = this.Instance as CoordInputManualView;
                if (instance != null)
                {
                    if (instance.DoWork())
                    {
                        // The extra read at launch chooses between staying on the screen and
                        // returning a result.
                        if (ParcelableData == null)
                        {
                            ReinitializeControls(instance);

                        }
                        else
                        {
                            SetSurveyCoordinateToGlobalData(instance.InputCoord);
                            // The same extra is returned to the caller after the coordinate has
                            // been placed in global data.
                            Finish(ParcelableData);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
