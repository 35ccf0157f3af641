  /*
   * Reads one BLOCK definition from a DXF file's group-code/value pairs into a name, a layer, a
   * base point, a flag word and a list of entities. CreateFromFile first expects a code 0 BLOCK
   * pair and records the reader's line number for error reports. ReadInfo then reads the header
   * pairs up to the next code 0 pair and pushes that pair back. ReadBody or SkipBody must run next
   * to consume the entities through ENDBLK. OptimizeEntities can afterwards filter the list using
   * the shared DxfInfo.
   */
  using System;
  using System.Collections.Generic;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// BLOCK内の図形情報
    /// </summary>
    internal class DxfBlock
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfBlock(int lineOfSignature)
      {
        LineOfSignature = lineOfSignature;
        Entities = new List<DxfEntityBase>();
      }
      #endregion

      #region プロパティ
      public Value3D BasePoint
      {
        get;
        private set;
      }
      public string BlockName
      {
        get;
        set;
      }
      public List<DxfEntityBase> Entities
      {
        get;
        private set;
      }
      public UInt32 Flags
      {
        get;
        set;
      }
      /// <summary>
      /// True when bit 4 or bit 8 of Flags is set (12 = 4 | 8), so Flags 4 or 12 gives true and
      /// Flags 2 gives false.
      /// </summary>
      public bool IsExternalReference
      {
        get
        {
          return (Flags & 12u) != 0;
        }
      }
      public string LayerName
      {
        get;
        set;
      }
      /// <summary>
      /// The reader's line number just after the BLOCK keyword pair was read; MissingParamsInBlock
      /// errors report this line.
      /// </summary>
      public int LineOfSignature
      {
        get;
        private set;
      }
      #endregion

      #region public メソッド
      /// <summary>
      /// DXFの読み込み
      /// </summary>
      public static DxfBlock CreateFromFile(DxfReader dr, DxfInfo info)
      {
        // Returns null when ReadPairInSection gives no pair. Any first pair other than code 0 with
        // BLOCK, compared case-insensitively, throws ExpectedBLOCK.
        DxfBlock block = null;
        var pair = DxfSectionBase.ReadPairInSection(dr);
        if (pair != null)
        {
          if (pair.Code != 0 || string.Compare(pair.Data, "BLOCK", true) != 0)
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.ExpectedBLOCK, dr.LineNumber);
          }
          block = new DxfBlock(dr.LineNumber);
          block.ReadInfo(dr, info);
        }
        return block;
      }
      /// <summary>
      /// DXFの読み込み
      /// </summary>
      private void ReadInfo(DxfReader dr, DxfInfo info)
      {
        var pos = Value3D.Empty;
        // Flags takes the group 70 value. The local flags is a separate mask of required groups
        // seen: 1 layer, 2 name, 4 X, 8 Y, 16 group 70. Z (30) is optional and sets no bit.
        this.Flags = 0;
        UInt32 flags = 0;
        DxfPair pair;
        // Stops at the first code 0 pair, which opens the first entity or ENDBLK; unlisted codes
        // are read and ignored.
        while ((pair = DxfSectionBase.ReadPairInSection(dr)) != null && pair.Code != 0)
        {
          switch (pair.Code)
          {
            case 8:
              this.LayerName = DxfConvertUtility.GetStringValue(pair.Data, true, true, dr.LineNumber);
              flags |= 1u;
              break;
            case 2:
              this.BlockName = DxfConvertUtility.GetStringValue(pair.Data, true, true, dr.LineNumber);
              flags |= 2u;
              break;
            case 10:
              pos.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              flags |= 4u;
              break;
            case 20:
              pos.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              flags |= 8u;
              break;
            case 30:
              pos.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 70:
              Flags = (UInt32)DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              flags |= 16u;
              break;
          }
        }
        // Hands the code 0 pair back so ReadBody or SkipBody reads it again; UnreadPair ignores
        // null.
        dr.UnreadPair(pair);
        // Getting no pair before a code 0 pair means the input ran out inside the block header.
        if (pair == null)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingENDBLK, dr.LineNumber);
        }
        // External references return before the completeness check, so BasePoint keeps its struct
        // default (0, 0, 0), not Value3D.Empty.
        if (this.IsExternalReference)
        {
          return;
        }
        // All five bits are needed (1+2+4+8+16 = 31). A block without group 70 ends with 15 and
        // throws.
        if (flags != 31u)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInBlock, LineOfSignature);
        }
        this.BasePoint = pos;
      }
      /// <summary>
      /// Body情報の読み込み①
      /// </summary>
      public void ReadBody(DxfReader dr, DxfInfo info)
      {
        // Rebuilds the list on each call. ATTDEF entities, and types that CreateEntity declines,
        // are skipped pair by pair; every other entity reads its own pairs and is added.
        Entities.Clear();
        DxfPair pair;
        while ((pair = ReadEntitySignature(dr)) != null)
        {
          //ATTDEFは読まない
          if (string.Compare(pair.Data, "ATTDEF", true) == 0)
          {
            DxfEntityBase.SkipEntity(dr);
          }
          else
          {
            var ent = DxfEntityBase.CreateEntity(pair.Data, info);
            if (ent != null)
            {
              ent.ReadBody(dr, info);
              Entities.Add(ent);
            }
            else
            {
              DxfEntityBase.SkipEntity(dr);
            }
          }
          // This phase reports progress from 0 to 25: at position 500 of a 2000-byte stream,
          // 500/2000*25 = 6.25, stored as 6.
          info.ProgressPercentage = (int)((double)dr.Position / (double)dr.Length * 25.0);
        }
      }
      /// <summary>
      /// エンティティの開始位置に到達するまで読み飛ばす
      /// </summary>
      private DxfPair ReadEntitySignature(DxfReader dr)
      {
        // Returns the entity's code 0 pair, or null at ENDBLK. Running out of pairs, or meeting
        // another BLOCK first, throws MissingENDBLK.
        var pair = DxfSectionBase.ReadPairInSection(dr);
        if (pair == null)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingENDBLK, dr.LineNumber);
        }
        if (pair.Code == 0 && String.Compare(pair.Data, "BLOCK", true) == 0)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingENDBLK, dr.LineNumber);
        }
        if (pair.Code != 0 || string.IsNullOrEmpty(pair.Data))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.ExpectedEntityType, dr.LineNumber);
        }
        if (String.Compare(pair.Data, "ENDBLK", true) == 0)
        {
          // Consumes ENDBLK's own pairs up to the next code 0 pair, pushes that pair back and
          // signals the end with null.
          while ((pair = DxfSectionBase.ReadPairInSection(dr)) != null && pair.Code != 0)
          {
            // nop
          }
          dr.UnreadPair(pair);
          pair = null;
        }
        return pair;
      }
      /// <summary>
      /// Body情報を読み飛ばす
      /// </summary>
      public void SkipBody(DxfReader dr, DxfInfo info)
      {
        // Runs the same signature checks as ReadBody but keeps nothing, so Entities ends empty.
        Entities.Clear();
        while (ReadEntitySignature(dr) != null)
        {
          DxfEntityBase.SkipEntity(dr);
        }
      }
      /// <summary>
      /// 図形情報の最適化
      /// </summary>
      public void OptimizeEntities(DxfInfo info)
      {
        // OptimizeEntity may change an entity's layer, style and colour in place; a null result
        // drops the entity from the new list.
        var newEntities = new List<DxfEntityBase>();
        foreach (var ent in Entities)
        {
          var new_ent = DxfEntityBase.OptimizeEntity(ent, info);
          if (new_ent != null)
          {
            newEntities.Add(new_ent);
          }
        }
        Entities = newEntities;
      }
      #endregion
    }
  }
