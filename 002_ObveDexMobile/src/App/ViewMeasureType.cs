/*
 * Top-level measuring views, numbered 0 (BasicMeasure, the default) to 5 (Input) in declaration
 * order; no member shares a value.
 */
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;
using System.Windows;
using Brimeto.Ssi.Interfaces.Scanner;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.CompilerServices.RuntimeHelpers;


namespace ObveDex.Mobile.App
{
    public enum ViewMeasureType { BasicMeasure, StationSetup, Stakeout, Application, Tsuikai, Input }
}
