/*
 * DXF entity keywords the importer recognises, numbered 0 (ARC) to 8 (SPLINE).
 */
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.BgiManager.DXF
{
    enum DxfEntityType
    {
          ARC
        , CIRCLE
        , INSERT
        , LINE
        , POINT
        , POLYLINE
        , TEXT
        , LWPOLYLINE
        , SPLINE
    }
}
