using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.TSLib.V2.Core.Parameters.Surveying.FormCtrl;
using System.Windows.Interop;
using ObveDex.Mobile.TSLib.V2.Core;
using ObveDex.Mobile.ResourceManager;
using ObveDex.Mobile.TSLib.V2.Core.Parameters.Surveying.Tsuikai;


namespace ObveDex.Mobile.App
{
    /// <summary>
    /// None is zero and means no page is selected.
    /// </summary>
    public enum TraversePage
    {
        None
        , Kakusa
        , Results
        , Measure
        , Rotate
        , Flip
        , Kubun
        , AutoHalf
        , Parameter
    }

}
