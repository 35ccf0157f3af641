/*
 * Shows the detail of a coordinate being edited, building its view from the shared
 * GlobalData.DataEditCoordDetailLogic rather than the data center passed in, and on start lets
 * OnVisibleButton set which buttons appear.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標編集詳細フラグメント
    /// </summary>
    public class CoordEditDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordEditDetailView(GlobalData.DataEditCoordDetailLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.OnVisibleButton();
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
