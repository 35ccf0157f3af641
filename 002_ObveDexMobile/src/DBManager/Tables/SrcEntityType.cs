/*
 * Source entity kinds for stored drawing data; None takes 0, so ARC is 1 here but 0 in
 * DxfEntityType, and the two line up by name, not by number.
 */
namespace ObveDex.Mobile.DBManager.Tables
{
    public enum SrcEntityType
    {
          None
        , ARC
        , CIRCLE
        , INSERT
        , LINE
        , POINT
        , POLYLINE
        , TEXT
        , LWPOLYLINE
        , SPLINE
        // Names the DXF importer uses for the same types.
        , Arc = ARC
        , Circle = CIRCLE
        , Line = LINE
        , Point = POINT
        , Polyline = POLYLINE
        , Text = TEXT
        , LwPolyline = LWPOLYLINE
        , Spline = SPLINE
    }
}
