  /*
   * A layer-table record holding a name, colour, line style, visibility and an ID that stays -1
   * until set within the assembly. New layers default to visible, SOLID and DEFAULT colour, the
   * same fallbacks OptimizeEntity gives entities on unknown layers.
   */
  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// レイヤー情報
    /// </summary>
    internal class DxfLayer
    {
      #region コンストラクタ
      public DxfLayer()
      {
        Name = string.Empty;
        ColorCode = DxfColorCode.DEFAULT;
        LineStyle = DxfLineStyle.SOLID;
        Visible = true;
        LayerID = -1;
      }
      #endregion

      #region プロパティ
      public int LayerID
      {
        get;
        internal set;
      }
      public DxfColorCode ColorCode
      {
        get;
        set;
      }
      public DxfLineStyle LineStyle
      {
        get;
        set;
      }
      public string Name
      {
        get;
        set;
      }
      public bool Visible
      {
        get;
        set;
      }
      #endregion
    }
  }
