/*
 * Lets the user switch a known point of the coordinate transformation on or off by tapping it on
 * the map. SetEntitySelected matches the tapped point entities to known points by name and flips
 * the first match. It then recalculates and refreshes the list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標変換の既知点（地図）。地図で点を選ぶと、その既知点の使用・不使用を切り替えます。
    /// </summary>
    public class CoordTransPointMapView : BaseCoordTransPointView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordTransPointMapView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        /// <summary>
        /// 選択された点の既知点を切り替える
        /// </summary>
        public bool SetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            bool changed = false;
            if (entList != null)
            {
                foreach (CadEntity item in entList)
                {
                    var pt = item as CadPointEntity;
                    // Entities that are not named points cannot match a known point and are
                    // skipped.
                    if (pt == null || string.IsNullOrEmpty(pt.Name))
                    {
                        continue;
                    }
                    // If several known points share the name, only the first in the list is found.
                    TransCoord.KnownCoord point = TransCoordData.CoordList.Find(input => input.Kwn.PointName == pt.Name);
                    if (point != null)
                    {
                        point.Checked = !point.Checked;
                        changed = true;
                        // Only one known point is toggled per tap, even if several named points
                        // were hit.
                        break;
                    }
                }
            }
            if (changed)
            {
                DoCalc(false);
                ReinitializeListView();
            }
            return changed;
        }
    }
}
