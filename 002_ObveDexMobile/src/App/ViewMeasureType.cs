using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Communications.TSControlSDR;
using ObveDex.Mobile.Cooperation;
using ObveDex.Mobile.Cooperation.ControlItems.PointList;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.ObjectSystem;
using ObveDex.Mobile.ResourceManager;
using ObveDex.Mobile.Task.Staking.Design;
using ObveDex.Mobile.Task.Surveying.FormCtrl;
using ObveDex.Mobile.TSLib.V2.Core;
using ObveDex.Mobile.TSLib.V2.Core.IO.Data;
using ObveDex.Mobile.TSLib.V2.Core.Parameters.Staking;
using ObveDex.Mobile.Common;
using System.Windows;
using Brimeto.Ssi.Interfaces.Scanner;
using static ObveDex.Mobile.Common.FractionFormat;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.CompilerServices.RuntimeHelpers;


namespace ObveDex.Mobile.App
{
    /// <summary>
    /// The values are implicit and numbered from zero in declaration order, so adding or reordering
    /// members changes the number behind each later name.
    /// </summary>
    public enum ViewMeasureType { BasicMeasure, StationSetup, Stakeout, Application, Tsuikai, Input }
}
