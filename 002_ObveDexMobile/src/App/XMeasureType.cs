/*
 * Cross-section measuring options: height reference, management mode, measuring way, backsight
 * point, point type and station measurement kind.
 */
namespace ObveDex.Mobile.App
{
    public enum XSectionHeightRefPoint { Center, Width, Benchmark }
    /// <summary>
    /// Insert equals New (0); AddPoleData and Survey equal DoWork (3).
    /// </summary>
    public enum XSectionManageType { New, Insert = New, Edit, Next, DoWork, AddPoleData = DoWork, Survey = DoWork }
    public enum XSectionMeasureWay { Normal, Continiuos }
    public enum XSectionBSPoint { Center, Width, TurningPoint, PrevPoint }
    public enum XSectionPointType
    {
        Regular
        ,Continue
        ,TurningPoint
        ,Center
        ,BM
        ,Width
    }

    public enum XMeasureType { MeasureStnC, MeasureStnW, MeasureStnBM, MeasureFprm, MeasurePram }
}
