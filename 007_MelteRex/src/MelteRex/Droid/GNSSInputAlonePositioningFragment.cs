/*
 * Fills a coordinate from standalone GNSS positioning. On start it disables OK, starts roving
 * positioning and subscribes to position updates. Each update passes the receiver's raw data to
 * the view, refreshes the controls and enables OK. On pause, positioning stops and the handler is
 * removed. A successful OK stores the view's coordinate in global data and finishes, returning the
 * launch extra.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    public class GNSSInputAlonePositioningFragment : BaseReferencePositionFragment
    {
        #region --- Private Fucntions ---

        /// <summary>
        /// OnCreateInstance.
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new GNSSInputAlonePositioningView(dataCenter);
        }

        /// <summary>
        /// OnStart.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();              
                    // OK stays disabled until the first position update arrives, so nothing can be
                    // recorded before data exists.
                    EnabledButtonOK = false;
                    VisibleButtonOK = true;

                    var gnssControl = GlobalData.GNSSControl;                                                  
                   if (gnssControl != null)
                    {
                        // If roving cannot start, a FailedGNSSRoving connection event is raised
                        // with a null sender. The handler is then not attached, so OK stays
                        // disabled.
                        if (!gnssControl.StartPositioningRoving())
                        {
                            GlobalData.OnConnectionChanged(null,
                                new ConnectionEventArgs(ConnectionEventType.FailedGNSSRoving));
                           
                            return;
                        }
                        // Attached only after a successful start; OnPause removes it.
                        gnssControl.PositionChanged += gnssControl_PositionChanged;                        
                    }                
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// gnssControl_PositionChanged.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gnssControl_PositionChanged(object sender, EventArgs e)
        {
            var gnssControl = GlobalData.GNSSControl;
            // An update without a control or raw data is ignored, leaving the current values and
            // the OK state unchanged.
            if (gnssControl == null || gnssControl.GNSSRawData == null)
            {
                return;
            }
            var instance = this.Instance as GNSSInputAlonePositioningView;
            if (instance == null)
                return;
            var positionsData = gnssControl.GNSSRawData;
            // Each update replaces the view's data and redraws the controls, so the screen shows
            // the latest fix.
            instance.SetData(positionsData);
            ReinitializeControls(Instance);
            // Enabled only once the view holds positioning data.
            EnabledButtonOK = true;
        }

        /// <summary>
        /// OnPause.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();

                var gnssControl = GlobalData.GNSSControl;
                // Positioning stops before the handler is detached.
                gnssControl.StopPositioning();
                gnssControl.PositionChanged -= gnssControl_PositionChanged;

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnGetParcelableData
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // base.OnGetParcelableData is not called; the extra is kept only so
                // OnButtonOKClick can return it.
                ParcelableData = GetParcelableExtra();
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
                var instance = this.Instance as GNSSInputAlonePositioningView;
                // DoWork must succeed; otherwise the screen stays open and positioning continues.
                if(instance!=null && instance.DoWork())
                {
                    SetSurveyCoordinateToGlobalData(instance.InputCoord);
                    Finish(ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ActivityResult.
        /// </summary>
        /// <param name="data"></param>
        public override void OnActivityResult(ResultData data)
        {
        }

        #endregion
    }
}
