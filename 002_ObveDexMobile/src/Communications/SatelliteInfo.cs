/*
 * Holds the satellite list that GNSSControl refills from the sensor on each satellite update. Copy
 * shares the ISatellite objects themselves but gives each copy its own list.
 */
using Brimeto.Ssi.Interfaces.Gnss.Satellites;

namespace ObveDex.Mobile.Communications
{
    #region　衛星情報

    /// <summary>
    /// 衛星情報
    /// </summary>
    public class SatelliteInfo
    {
        #region コンストラクタ
        public SatelliteInfo()
        {
            this.Sattelites = new System.Collections.Generic.List<ISatellite>();
        }
        #endregion

        #region プロパティ
        public System.Collections.Generic.List<ISatellite> Sattelites { get; set; }

        #endregion

        #region メソッド定義
        /// <summary>
        /// The copy is shallow: a new list with the same ISatellite references. A null input
        /// empties the existing list in place instead.
        /// </summary>
        public void Copy(SatelliteInfo input)
        {
            if (input != null)
            {
                this.Sattelites = new System.Collections.Generic.List<ISatellite>();
                this.Sattelites.AddRange(input.Sattelites);
            }
            else
            {
                this.Clear();
            }
        }

        public void Clear()
        {
            // If the public setter has set Sattelites to null, Clear does nothing and the property
            // stays null.
            if (this.Sattelites != null)
            {
                this.Sattelites.Clear();
            }
        }
        #endregion
    }
    #endregion
}
