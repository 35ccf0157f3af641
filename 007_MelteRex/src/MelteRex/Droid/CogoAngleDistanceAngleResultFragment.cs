/*
 * Record tab of the angle-distance result. Its OK button, captioned Record, runs the view's
 * DoWork. If DoWork succeeds, the fragment clears the shared CogoAngleDistanceLogic and finishes
 * itself.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 角度➔距離計算結果画面
    /// </summary>
    public class CogoAngleDistanceAngleResultFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CogoAngleDistanceAngleResultView(GlobalData.DataCenter, GlobalData.CogoAngleDistanceLogic);
        }

        #region AndroidLifeCycle
        public override void OnStart() {
            try {
                base.OnStart();
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try {
                var view = Instance as  CogoAngleDistanceAngleResultView;
                if (view != null && view.DoWork()) {
                    // The logic is cleared only after a successful DoWork, so a failed record
                    // keeps the entered values for another try.
                    GlobalData.CogoAngleDistanceLogic.Clear();
                    FinishFragmentEx();
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
