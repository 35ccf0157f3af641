using System.Windows;
using System.Windows.Controls;

using ObveDex.Mobile.TSLib.V2.Core;
using ObveDex.Mobile.TSLib.V2.Core.Parameters.Staking;
using ObveDex.Mobile.TSLib.V2.Core.SpatialTools;
using ObveDex.Mobile.TSLib.V2.Core.Tasks;
using TSLib.DesignData.Models;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Types of stakeout
    /// </summary>
    public enum Use_StakeoutType
    {
        /// <summary>
        /// All is zero, so a default filter includes every item.
        /// </summary>
        All,
        StakeoutPointAll,
        StakeoutPointMeasured,
        StakeoutPointNotMeasured
   }

}
