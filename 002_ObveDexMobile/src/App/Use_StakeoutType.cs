/*
 * Stakeout point filters numbered 0 to 3; All is 0.
 */
using System.Windows;
using System.Windows.Controls;


namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Types of stakeout
    /// </summary>
    public enum Use_StakeoutType
    {
        All,
        StakeoutPointAll,
        /// <summary>
        /// Alias of StakeoutPointAll (1), not a separate filter.
        /// </summary>
        StakeoutPoint = StakeoutPointAll,
        StakeoutPointMeasured,
        StakeoutPointNotMeasured
   }

}
