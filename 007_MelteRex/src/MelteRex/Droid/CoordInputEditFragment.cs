/*
 * Edits an existing survey coordinate. The view is built around what Util.Find returns for
 * GlobalData.SelectData.SurveyCoordinates with 0. The OK button is shown after base start-up,
 * which has already set its record caption. The fragment closes only when the view's DoWork
 * succeeds.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Cad.CadControl;

namespace MelteRex.Droid
{
    public class CoordInputEditFragment : BaseCoordInputFragment
    {
        /// <summary>
        /// OnCreateInstance.
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var surveyCoordinate = Util.Find(GlobalData.SelectData.SurveyCoordinates, 0);
            return new CoordInputEditView(dataCenter, surveyCoordinate);
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Set after base.OnStart so that the caption from BaseCoordInputFragment is
                // already in place.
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
                var instance = this.Instance as CoordInputEditView;
                // A false DoWork result, or an instance of another type, keeps the screen open.
                if (instance != null && instance.DoWork())
                {
                    FinishFragment();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
