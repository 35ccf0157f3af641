  /*
   * Reads the body of a lightweight polyline, whose vertices are inline groups, into the same
   * vertex list an ordinary polyline uses. A PointCollector turns the repeated 10/20 values into
   * points, bulges are kept by vertex index, and the single elevation becomes the Z of every
   * vertex. The layer and other common groups go to GetCommonParams.
   */
  using System;
  using System.Collections.Generic;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 軽量ポリライン情報
    /// </summary>
    internal class DxfEntityLWPolyline : DxfEntityPolyline
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityLWPolyline()
      {
        // The entity reports itself as POLYLINE; this field keeps LWPOLYLINE as its source type.
        _SourceType = DxfEntityType.LWPOLYLINE;
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // The vertices are inline: repeated 10/20 pairs, each optionally followed by its bulge
        // (42). The elevation (38) is the Z of every vertex; flags (70) use the same bits as
        // POLYLINE (1 closed, 128 linetype generation).
        var flags = DxfPolylineFlags.None;
        double elevation = Value3D.EmptyValue;
        var collector = new PointCollector();
        // Each bulge is keyed by the vertex its 42 follows: for 10, 20, 42, 10, 20 the bulge goes
        // to index 0. A second 42 for the same vertex overwrites the first.
        var bulges = new Dictionary<int, double>();
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 10:
              collector.Add(0, DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber), dr.LineNumber);
              break;
            case 20:
              collector.Add(1, DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber), dr.LineNumber);
              break;
            case 38:
              elevation = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 42:
              // A bulge before the first vertex has no segment to belong to.
              if (collector.CurrentIndex < 0)
              {
                throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidCoordinateOrder, dr.LineNumber);
              }
              bulges[collector.CurrentIndex] = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 70:
              flags = (DxfPolylineFlags)DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        // This closes the last point; a trailing X without a Y throws InvalidCoordinateOrder
        // before the layer is checked.
        var points = collector.Finish(dr.LineNumber);
        if (String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        var vertices = new List<DxfVertex>();
        for (int i = 0; i < points.Count; i++)
        {
          var p = points[i];
          // Z is set even without a 38 group, in which case it is EmptyValue.
          p.Z = elevation;
          double bulge;
          // A vertex without its own bulge gets 0, which is a straight segment.
          vertices.Add(new DxfVertex(p, bulges.TryGetValue(i, out bulge) ? bulge : 0.0, DxfVertexFlags.None));
        }
        this.Flags = flags;
        this.Vertices = vertices;
      }
      #endregion
    }
  }
