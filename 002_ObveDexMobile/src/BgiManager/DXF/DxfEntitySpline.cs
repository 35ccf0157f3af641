  /*
   * Reads a DXF SPLINE entity's group pairs and stores the curve as polyline vertices in the
   * inherited Vertices and Flags. ReadBodyImpl gathers knots, weights, control points, fit points
   * and the declared counts, and checks them. It then either takes the fit points as they are or
   * calls Evaluate, which samples each knot span and calls DeBoor for every sample. DeBoor builds
   * one point from the degree + 1 control points that act on that span.
   */
  using System;
  using System.Collections.Generic;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// スプライン曲線情報(折れ線に変換して保持する)
    /// </summary>
    internal class DxfEntitySpline : DxfEntityPolyline
    {
      #region 定数・スタティック
      /// <summary>
      /// ノット区間あたりの分割数
      /// </summary>
      public const int DivisionsPerSpan = 8;
      #endregion

      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntitySpline()
      {
        _SourceType = DxfEntityType.SPLINE;
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // Groups: 70 flags (1 closed, 4 rational), 71 degree, 72/73/74 number of knots, control
        // points and fit points, 40 knots, 41 weights, 10/20/30 control points, 11/21/31 fit
        // points. The curve is sampled into polyline vertices; a spline given by fit points only
        // becomes the polyline through them.
        int splineFlags = 0;
        // The -1 values mark a group that never appeared. The count checks below skip an absent
        // count, and a missing degree stays -1, which Evaluate rejects, so the entity ends as
        // InvalidSplineParams.
        int degree = -1;
        int knotCount = -1;
        int controlCount = -1;
        int fitCount = -1;
        var knots = new List<double>();
        var weights = new List<double>();
        var controls = new PointCollector();
        var fits = new PointCollector();
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 10:
            case 20:
            case 30:
              // Code / 10 - 1 turns 10, 20 and 30 into axis index 0, 1 and 2 (X, Y, Z), since
              // integer division drops the units digit; the fit-point case below does the same for
              // 11, 21 and 31.
              controls.Add(pair.Code / 10 - 1, DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber), dr.LineNumber);
              break;
            case 11:
            case 21:
            case 31:
              fits.Add(pair.Code / 10 - 1, DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber), dr.LineNumber);
              break;
            case 40:
              knots.Add(DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber));
              break;
            case 41:
              weights.Add(DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber));
              break;
            case 70:
              splineFlags = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            case 71:
              degree = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            case 72:
              knotCount = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            case 73:
              controlCount = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            case 74:
              fitCount = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            default:
              // Any other group is passed to GetCommonParams; LayerName is checked only after the
              // loop.
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        var controlPoints = controls.Finish(dr.LineNumber);
        var fitPoints = fits.Finish(dr.LineNumber);
        // Layer and points are checked before the counts, so an entity lacking points reports
        // MissingParamsInEntity rather than InvalidSplineParams.
        if (String.IsNullOrEmpty(LayerName) || (controlPoints.Count == 0 && fitPoints.Count == 0))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        // Declared counts must match what was read.
        if ((knotCount >= 0 && knotCount != knots.Count)
            || (controlCount >= 0 && controlCount != controlPoints.Count)
            || (fitCount >= 0 && fitCount != fitPoints.Count))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidSplineParams, LineOfSignature);
        }
        List<Value3D> points;
        // When control points exist, the fit points are not used at all, even if present.
        if (controlPoints.Count == 0)
        {
          points = fitPoints;
        }
        else
        {
          // Weights are optional, but when any are given there must be exactly one per control
          // point. They are used whenever group 41 appears, whatever bit 4 of the flags says.
          if (weights.Count > 0 && weights.Count != controlPoints.Count)
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidSplineParams, LineOfSignature);
          }
          points = Evaluate(degree, knots, controlPoints, (weights.Count > 0) ? weights : null);
          if (points == null)
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidSplineParams, LineOfSignature);
          }
        }
        var vertices = new List<DxfVertex>();
        foreach (var p in points)
        {
          vertices.Add(new DxfVertex(p));
        }
        // Only bit 1 of group 70 is carried over: flags 5 (closed and rational) become Closed, and
        // flags 4 become None.
        this.Flags = ((splineFlags & 1) != 0) ? DxfPolylineFlags.Closed : DxfPolylineFlags.None;
        this.Vertices = vertices;
      }
      /// <summary>
      /// NURBS曲線を点列に変換する
      /// </summary>
      /// <returns>パラメータが不正な場合null</returns>
      public static List<Value3D> Evaluate(int degree, IList<double> knots, IList<Value3D> controlPoints, IList<double> weights)
      {
        // Needs degree ≥ 1, at least degree + 1 control points, exactly count + degree + 1
        // non-decreasing knots and positive weights. Each non-empty knot span in [U(p), U(n+1)]
        // is cut into DivisionsPerSpan pieces (degree 1 is exact with one piece), and the end of
        // the curve is added last. Z stays unset when the control points have none.
        int n = controlPoints.Count - 1;
        // Example: degree 3 with 4 control points gives n = 3 and needs 3 + 3 + 2 = 8 knots.
        if (degree < 1 || n < degree || knots.Count != n + degree + 2)
        {
          return null;
        }
        for (int i = 1; i < knots.Count; i++)
        {
          if (knots[i] < knots[i - 1])
          {
            return null;
          }
        }
        if (weights != null)
        {
          foreach (var w in weights)
          {
            if (w <= 0.0)
            {
              return null;
            }
          }
        }
        bool hasZ = controlPoints[0].HasZ;
        // With degree 1 the curve is straight between its defining points, so one sample at each
        // span start plus the final end point reproduces it.
        int divisions = (degree == 1) ? 1 : DivisionsPerSpan;
        var result = new List<Value3D>();
        int lastSpan = -1;
        // Example: knots 0,0,0,0,1,1,1,1 with degree 3 leave only k = 3 non-empty, giving 8
        // samples at t = 0, 0.125, …, 0.875 plus the end at t = 1, 9 vertices in all.
        for (int k = degree; k <= n; k++)
        {
          // Repeated knots make zero-length spans; skipping them avoids duplicate points.
          if (knots[k + 1] <= knots[k])
          {
            continue;
          }
          for (int s = 0; s < divisions; s++)
          {
            double t = knots[k] + (knots[k + 1] - knots[k]) * s / divisions;
            result.Add(DeBoor(k, t, degree, knots, controlPoints, weights, hasZ));
          }
          lastSpan = k;
        }
        // When every span is empty, for example when all knots are equal, nothing is sampled and
        // null is returned.
        if (lastSpan < 0)
        {
          return null;
        }
        // The sampling loops stop short of each span's upper knot, so the curve end is added once
        // here, evaluated at the top of the last non-empty span.
        result.Add(DeBoor(lastSpan, knots[lastSpan + 1], degree, knots, controlPoints, weights, hasZ));
        return result;
      }
      /// <summary>
      /// de Boorのアルゴリズムで区間kのパラメータtの点を求める
      /// </summary>
      private static Value3D DeBoor(int k, double t, int degree, IList<double> knots,
                                    IList<Value3D> controlPoints, IList<double> weights, bool hasZ)
      {
        // Works in homogeneous coordinates (wx, wy, wz, w), so rational curves come out exact.
        var d = new double[degree + 1, 4];
        for (int j = 0; j <= degree; j++)
        {
          // Span k is affected only by control points k - degree to k, and d[0] holds the first of
          // them.
          var p = controlPoints[j + k - degree];
          double w = (weights != null) ? weights[j + k - degree] : 1.0;
          d[j, 0] = p.X * w;
          d[j, 1] = p.Y * w;
          // Z is taken only from points that have one, with 0 used otherwise; hasZ itself follows
          // the first control point.
          d[j, 2] = (hasZ && p.HasZ) ? p.Z * w : 0.0;
          d[j, 3] = w;
        }
        for (int r = 1; r <= degree; r++)
        {
          // j runs downward so that d[j - 1] still holds the previous level's value when d[j] is
          // overwritten, letting one array hold every level.
          for (int j = degree; j >= r; j--)
          {
            double left = knots[j + k - degree];
            // alpha is where t falls within this knot interval: 0 at its left knot and 1 at its
            // right.
            double alpha = (t - left) / (knots[j + 1 + k - r] - left);
            for (int c = 0; c < 4; c++)
            {
              d[j, c] = (1.0 - alpha) * d[j - 1, c] + alpha * d[j, c];
            }
          }
        }
        // After degree rounds, d[degree] is the point in homogeneous form, and dividing by its
        // weight projects it back. Without weights every w is 1, so the division changes nothing.
        double wt = d[degree, 3];
        return hasZ
          ? new Value3D(d[degree, 0] / wt, d[degree, 1] / wt, d[degree, 2] / wt)
          : new Value3D(d[degree, 0] / wt, d[degree, 1] / wt);
      }
      #endregion
    }
  }
