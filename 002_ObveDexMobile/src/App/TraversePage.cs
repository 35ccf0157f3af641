using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using System.Windows.Interop;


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
