/*
 * DXF header, colour, linetype, text alignment and polyline and vertex flag values; System is
 * imported for the Flags attribute.
 */
using System;

namespace ObveDex.Mobile.BgiManager.DXF
{
    /// <summary>
    /// Each value is the number in its name, so AC1015 = 1015 and versions compare numerically.
    /// </summary>
    enum AutoCadVersion
    {
          AC1009 = 1009
        , AC1012 = 1012
        , AC1014 = 1014
        , AC1015 = 1015
        , AC1018 = 1018
        , AC1021 = 1021
        , AC1024 = 1024
        , AC1027 = 1027
    }

    enum DxfAngleUnit
    {
          Deg
        , DMS
        , Gon
        , Rad
    }

    /// <summary>
    /// 0 and 256 are the DXF colour numbers for by-block and by-layer; 7 is the default colour.
    /// </summary>
    enum DxfColorCode
    {
          BYBLOCK = 0
        , DEFAULT = 7
        , BYLAYER = 256
        /// <summary>
        /// Never produced by the reader; a layer check rejects it with BYLAYER.
        /// </summary>
        , UNKOWN = -1
    }

    enum DxfLineStyle
    {
          BYBLOCK = 0
        , SOLID = 1
        , BORDER = 2
        , CENTER = 3
        , DASHDOT = 4
        , DASHED = 5
        , DIVIDE = 6
        , DOT = 7
        , HIDDEN = 8
        , PHANTOM = 9
        , BYLAYER = 256
        , UNKOWN = -1
    }

    /// <summary>
    /// Bit values of the DXF polyline flag group; a closed 3D polyline reads 1 | 8 = 9.
    /// </summary>
    [Flags]
    enum DxfPolylineFlags
    {
          None = 0
        , Closed = 1
        , HasCurveFitVertices = 2
        , HasSplineFitVertices = 4
        , Polyline3D = 8
        , PolyMesh3D = 16
        , PolyMesh3DClosedN = 32
        , PolyFaceMesh = 64
        , LinePatternContinuously = 128
    }

    enum DxfTextHAlign
    {
          Left
        , Center
        , Right
    }

    enum DxfTextVAlign
    {
          Baseline
        , Bottom
        , Middle
        , Top
    }

    /// <summary>
    /// No member uses bit 4; a 3D polyline vertex that is also a spline vertex reads 32 | 8 = 40.
    /// </summary>
    [Flags]
    enum DxfVertexFlags
    {
          None = 0
        , CurvFitting = 1
        , CurvFitTangent = 2
        , SplineFitting = 8
        , SplineFrameControl = 16
        , Polyline3D = 32
        , PolyMesh3D = 64
        , PolyFaceMesh = 128
    }
}
