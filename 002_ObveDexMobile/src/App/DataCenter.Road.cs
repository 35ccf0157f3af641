/*
 * Holds the road selected in the job: alignment, vertical profile and its change points, brakes,
 * cross-sections, and the road and development map controls. ClearRoad, run by Clear, resets the
 * road data but leaves the two map controls as they are.
 */
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 選択中の道路（平面線形・縦断線形・横断・ブレーキ）と道路の地図
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>平面線形（道路を選択していない場合は ID 0）</summary>
        public DbHorizontal Horizontal { get; set; }

        /// <summary>縦断線形（縦断が無い場合は ID 0）</summary>
        public DbVertical Vertical { get; set; }

        /// <summary>縦断の変化点</summary>
        public List<DbPVIPnt> PVIPntList { get; set; }

        /// <summary>ブレーキ（測点の切れ目）</summary>
        public List<DbBrake> BrakeList { get; set; }

        /// <summary>選択中の横断の種類</summary>
        public XSectType XSectType { get; set; }

        /// <summary>横断のまとまり（道路を選択していない場合は null）</summary>
        public XSections XSections { get; set; }

        /// <summary>横断が平面線形に合っているかどうか</summary>
        public bool AlignmentValid { get; set; }

        /// <summary>道路の地図</summary>
        public RoadCadControl RoadCadControl { get; set; }

        /// <summary>展開図</summary>
        public DevelopmentCadControl DevelopmentCadControl { get; set; }

        partial void ClearRoad()
        {
            // Fresh objects stand for the no-road state, as the property comments describe with ID
            // 0.
            this.Horizontal = new DbHorizontal();
            this.Vertical = new DbVertical();
            this.PVIPntList = new List<DbPVIPnt>();
            this.BrakeList = new List<DbBrake>();
            this.XSectType = new XSectType();
            // XSections becomes null rather than an empty object, so readers must check it.
            // AlignmentValid resets to true.
            this.XSections = null;
            this.AlignmentValid = true;
        }
    }
}
