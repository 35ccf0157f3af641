  using System;
  using System.Collections.Generic;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// ポリライン情報
    /// </summary>
    internal class DxfEntityPolyline : DxfEntityBase
    {
      #region メンバ変数
      /// <summary>
      /// 元のエンティティ種別(LWPOLYLINE/SPLINEもポリラインとして扱う)
      /// </summary>
      protected DxfEntityType _SourceType = DxfEntityType.POLYLINE;
      #endregion

      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityPolyline()
      {
        Vertices = new List<DxfVertex>();
        Flags = DxfPolylineFlags.None;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityPolyline(DxfEntityPolyline rhs)
          : base(rhs)
      {
        // The vertices are copied one by one, so moving the copy's vertices leaves rhs unchanged.
        Vertices = new List<DxfVertex>();
        foreach (var v in rhs.Vertices)
        {
          Vertices.Add(new DxfVertex(v));
        }
        Flags = rhs.Flags;
        _SourceType = rhs.SourceType;
      }
      #endregion

      #region プロパティ
      public List<DxfVertex> Vertices
      {
        get;
        protected set;
      }
      public DxfPolylineFlags Flags
      {
        get;
        set;
      }
      public override DxfEntityType EntityType
      {
        get
        {
          // LWPOLYLINE and SPLINE are read into vertices too and are stored as polylines; only
          // SourceType tells them apart.
          return DxfEntityType.POLYLINE;
        }
      }
      public override DxfEntityType SourceType
      {
        get
        {
          return _SourceType;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // The POLYLINE header holds the flags (70) and the elevation (30); its 10 and 20 are dummy
        // values. The vertices follow as VERTEX entities, closed by SEQEND.
        var flags = DxfPolylineFlags.None;
        double elevation = Value3D.EmptyValue;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 30:
              elevation = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 70:
              flags = (DxfPolylineFlags)DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            case 10:
            case 20:
              break;
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        if (String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        bool is3D = (flags & (DxfPolylineFlags.Polyline3D | DxfPolylineFlags.PolyMesh3D | DxfPolylineFlags.PolyFaceMesh)) != 0;
        var vertices = new List<DxfVertex>();
        while (true)
        {
          // Null here means ENDSEC, which ReadPairInSection has put back.
          pair = DxfSectionBase.ReadPairInSection(dr);
          if (pair == null || pair.Code != 0)
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingSEQEND, dr.LineNumber);
          }
          if (String.Compare(pair.Data, "SEQEND", true) == 0)
          {
            SkipEntity(dr);
            break;
          }
          if (String.Compare(pair.Data, "VERTEX", true) != 0)
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingSEQEND, dr.LineNumber);
          }
          var v = ReadVertex(dr);
          // Frame control points of a spline-fit polyline and the face records of a polyface mesh
          // (128 without 64) are not points of the drawn line.
          if ((v.Flags & DxfVertexFlags.SplineFrameControl) != 0
              || ((v.Flags & DxfVertexFlags.PolyFaceMesh) != 0 && (v.Flags & DxfVertexFlags.PolyMesh3D) == 0))
          {
            continue;
          }
          // A 2D polyline lies at the elevation of its header.
          if (!is3D && elevation != Value3D.EmptyValue)
          {
            var p = v.P;
            p.Z = elevation;
            v.P = p;
          }
          vertices.Add(v);
        }
        this.Flags = flags;
        this.Vertices = vertices;
      }
      /// <summary>
      /// VERTEXの読み込み
      /// </summary>
      private DxfVertex ReadVertex(DxfReader dr)
      {
        // Required groups set bits: 1 X (10), 2 Y (20). Z (30), bulge (42) and flags (70) are
        // optional. The vertex layer is that of the polyline.
        int lineOfVertex = dr.LineNumber;
        var p = Value3D.Empty;
        double bulge = 0.0;
        var flags = DxfVertexFlags.None;
        UInt32 check = 0;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 10:
              p.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 1u;
              break;
            case 20:
              p.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 2u;
              break;
            case 30:
              p.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 42:
              bulge = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 70:
              flags = (DxfVertexFlags)DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
          }
        }
        if (check != 3u)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, lineOfVertex);
        }
        return new DxfVertex(p, bulge, flags);
      }
      #endregion

      #region 座標収集
      /// <summary>
      /// 繰り返し現れるX/Y(/Z)のグループから座標列を組み立てる
      /// </summary>
      protected class PointCollector
      {
        private Value3D _current = Value3D.Empty;
        private bool _hasX;
        private bool _hasY;
        private bool _hasZ;

        public PointCollector()
        {
          Points = new List<Value3D>();
        }

        public List<Value3D> Points
        {
          get;
          private set;
        }
        /// <summary>
        /// 組み立て中の点の番号(何も入っていなければ直前の点)
        /// </summary>
        public int CurrentIndex
        {
          get
          {
            return (_hasX || _hasY) ? Points.Count : Points.Count - 1;
          }
        }
        /// <summary>
        /// 座標値を1つ加える(axis 0:X, 1:Y, 2:Z)
        /// </summary>
        public void Add(int axis, double value, int lineNumber)
        {
          // Each point takes X and Y in either order, then an optional Z. A value for an axis the
          // point already holds starts the next point, which is only allowed once X and Y are both
          // there; a Z before X and Y is out of order too.
          bool taken = (axis == 0) ? _hasX : ((axis == 1) ? _hasY : _hasZ);
          if (taken || (axis != 2 && _hasZ))
          {
            Flush(lineNumber);
          }
          switch (axis)
          {
            case 0:
              _current.X = value;
              _hasX = true;
              break;
            case 1:
              _current.Y = value;
              _hasY = true;
              break;
            default:
              if (!_hasX || !_hasY)
              {
                throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidCoordinateOrder, lineNumber);
              }
              _current.Z = value;
              _hasZ = true;
              break;
          }
        }
        /// <summary>
        /// 組み立て中の点を確定する
        /// </summary>
        public List<Value3D> Finish(int lineNumber)
        {
          if (_hasX || _hasY)
          {
            Flush(lineNumber);
          }
          return Points;
        }
        private void Flush(int lineNumber)
        {
          if (!_hasX || !_hasY)
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidCoordinateOrder, lineNumber);
          }
          Points.Add(_current);
          _current = Value3D.Empty;
          _hasX = _hasY = _hasZ = false;
        }
      }
      #endregion
    }
  }
