  /*
   * Shared state for one DXF import. It holds the options that decide whether INSERT and TEXT
   * entities are built, and the loaded header, tables and blocks sections. It also keeps a
   * progress value forwarded to a callback. Each Load method replaces its section with a fresh
   * object before loading it, so the layer and block lookups used by DxfEntityBase.OptimizeEntity
   * reflect only the latest load.
   */
  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// DXFの情報提供処理
    /// </summary>
    internal class DxfInfo
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfInfo(bool expandBlocks, bool importText, ImportProgressDelegate progressCallback)
      {
        this.ExpandBlocks = expandBlocks;
        this.ImportText = importText;
        this.HeaderSection = new DxfSectionHeader();
        this.TablesSection = new DxfSectionTables();
        this.BlocksSection = new DxfSectionBlocks();
        this._ProgressCallback = progressCallback;
        // -1 differs from every percentage, so the first assignment, even of 0, reaches the
        // callback.
        this._ProgressPercentage = -1;
      }
      #endregion

      #region プロパティ
      public bool ExpandBlocks
      {
        get;
        private set;
      }
      public bool ImportText
      {
        get;
        private set;
      }
      public DxfSectionHeader HeaderSection
      {
        get;
        private set;
      }
      public DxfSectionTables TablesSection
      {
        get;
        private set;
      }
      public DxfSectionBlocks BlocksSection
      {
        get;
        private set;
      }
      #endregion

      #region メンバ変数
      private int _ProgressPercentage;
      private ImportProgressDelegate _ProgressCallback;
      /// <summary>
      /// Reads as 0 until set. The callback runs only when the value changes, so repeated updates
      /// that round to the same percentage call it once.
      /// </summary>
      public int ProgressPercentage
      {
        get

        {
          if (_ProgressPercentage >= 0)
          {
            return _ProgressPercentage;
          }
          return 0;
        }
        set
        {
          if (_ProgressPercentage != value)
          {
            _ProgressPercentage = value;
            if (_ProgressCallback != null)
            {
              _ProgressCallback(_ProgressPercentage);
            }
          }
        }
      }
      #endregion

      #region public メソッド
      public void LoadHeader(DxfReader dr)
      {
        this.HeaderSection = new DxfSectionHeader();
        this.HeaderSection.Load(dr, this);
      }
      public void LoadTables(DxfReader dr)
      {
        this.TablesSection = new DxfSectionTables();
        this.TablesSection.Load(dr, this);
      }
      public void LoadBlocks(DxfReader dr)
      {
        this.BlocksSection = new DxfSectionBlocks();
        this.BlocksSection.Load(dr, this);
      }
      #endregion
    }
  }
