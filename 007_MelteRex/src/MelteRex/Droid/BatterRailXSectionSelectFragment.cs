/*
 * On OK, sets the logic up from the chosen cross-section, empties the TS raw data and clears the
 * logic. It then opens the selection tabs with the index of the chosen cross-section.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid {
    public class BatterRailXSectionSelectFragment : BaseXSectionSelectFragment {
        protected override void OnButtonOKClicked(object sender, EventArgs e) {
            try {
                // 縦断情報のセット
                GlobalData.BatterRailLogic.SetupXSection();
                // Emptied so that BatterRailSelectElementFragment does not seed its view with TS
                // data left over from an earlier user cross-section run.
                GlobalData.SelectData.TSRawData.Empty();
                GlobalData.BatterRailLogic.Clear();

                var view = Instance as BaseXSectionSelectView;
                ParcelableData = new ParcelableData();
                ParcelableData.Index = view.GetXSectionIndex();
                StartFragmentEx(typeof(BatterRailSelectTabFragment), ParcelableData);
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
