/*
 * Handles the user-entered cross-section tab of the batter-rail flow. OK clears the shared
 * BatterRailLogic and calls CalcUserXSection. OnDoWork loads the user cross-section, together with
 * the TS raw data from GlobalData.SelectData, into the logic. It then opens
 * BatterRailSelectTabFragment with index 0.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class BatterRailUserXSectionSelectFragment : BaseXSectionUserSelectFragment
    {
        #region AndroidLifeCycle
        public override void OnStart() {
            try {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region UIEventsListeners
        protected override void OnButtonOKClick(object sender, EventArgs e) {
            try {
                // The logic is cleared before CalcUserXSection, so results from an earlier
                // selection do not remain in it.
                GlobalData.BatterRailLogic.Clear();
                CalcUserXSection();
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        // 断面入力処理.
        protected override void OnDoWork(object sender, EventArgs e) {
            try
            {
                // 縦断情報のセット
                GlobalData.BatterRailLogic.SetupUserXSection(Instance.UserXSection, GlobalData.SelectData.TSRawData);

                ParcelableData = new ParcelableData();
                // The index is fixed at 0 here, whereas BatterRailXSectionSelectFragment passes
                // the index of the chosen cross-section.
                ParcelableData.Index = 0;
                StartFragmentEx(typeof(BatterRailSelectTabFragment), ParcelableData);
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
