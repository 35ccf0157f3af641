namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Declaration order sets the stored values, so reordering members would change what saved
    /// settings mean.
    /// </summary>
    public enum CoordInputType { Coordinate, CoordinateSystem = Coordinate, LatiLong, DirectGNSS }
    public enum PointDspStyle { NO_AddDist, CumulativeDist, SP_CumulativeDist, SK_3digit, SK_2digit, Absolute }
    public enum DistanceUnit { Meter, IFeet, UFeet }
    public enum TemperatureUnit { Celsius, Fahrenheit }
    public enum PressureUnit { HechtPascal, MillimeterHg, InchHg }
    public enum HeightMeasurementType { TrueHeight, BottomNotch, Bottom = BottomNotch }
    public enum RightLeft { Right, Left }
    public enum RecordType { None, Recored, Record = Recored, Use = Recored }
    public enum StackDataType { Nomal, PointName }
    /// <summary>
    /// レイアウトタイプ
    /// </summary>
    public enum LayoutType
    {
        /// <summary>
        /// ノーマル
        /// </summary>
        Normal
        /// <summary>
        /// 設定画面
        /// </summary>
        , Setting
        /// <summary>
        /// メインメニュー
        /// </summary>
        , MainMenu
        /// <summary>
        /// サブメニュー
        /// </summary>
        , SubMenu
        , Left
        , NextStep
        , NormalSelect
        , NormalSelectStack
        , OnlyList
        , OnlyMenu
        , Right
        , Menu = MainMenu
    }
    /// <summary>
    /// Normal is zero, so a default value means normal size.
    /// </summary>
    public enum ViewControlSize { Normal, Default = Normal, Small, Large }
    /// <summary>
    /// Viewで使用するコントロールタイプ
    /// </summary>
    public enum ViewControlType 
	{
		/// <summary>
		/// テキスト表示
		/// <para>Textブロックにて表示のみ行う、常に複数行の表示可能。</para>
		/// </summary>
		Title
		/// <summary>
		/// 詳細
		/// <para>Textブロックにて表示のみ行う、常に複数行の表示可能。</para>
		/// </summary>
		, Detail
		, DetailItem = Detail
		/// <summary>
		/// 詳細（それぞれの詳細を上に表示）
		/// <para>Textブロックにて表示のみ行う、常に複数行の表示可能。</para>
		/// </summary>
		, DetailTop
		/// <summary>
		/// 値表示
		/// <para>リストから選択する機能はない、入力は可能だが入力確定時に数値か名前で指定の条件を満たしているか判定が必要な値編集用、表示はTextブロック。</para>
		/// </summary>
		, Edit
		, TextBox = Edit
		/// <summary>
		/// 選択値を指定のリストから表示
		/// </summary>
		, Select
		, ComboBox = Select
		/// <summary>
		/// 選択値表示でリスト押下時点でリストビューの表示
		/// </summary>
		, ListView
		, List = ListView
		, OkList = ListView
		/// <summary>
		/// コンテキストメニュー表示
		/// </summary>
		, ContextMenu
		/// <summary>
		/// 名称からマップ表示、選択時に名称が表示、非選択時はコンバータで変換した名称を表示
		/// </summary>
		, Map
		/// <summary>
		/// メニューコンボボックス
		/// </summary>
		, Menu
		, MenuItem = Menu
		, Favorite = Menu
		/// <summary>
		/// (ON/OFF)風のメニューコンボボックス
		/// </summary>
		, MenuBool
		, NumericSelectorBool = MenuBool
		/// <summary>
		/// リスト選択型のメニューコンボ
		/// <para>Selectとちがい入力はできず選択を促すコンボボックスを表示する</para>
		/// </summary>
		, MenuSelect
		, NumericSelector = MenuSelect
		/// <summary>
		/// メニューコンボの形式でテキストボックスを表示できるもの、選択メニューにすると編集不可な文字が表示可能。
		/// </summary>
		, MenuText
		/// <summary>
		/// 複合値用の座標編集画面、N,E,Z,HI,JOB,P-CODE,POINTNAME,の８項目を固定で持つ
		/// </summary>
		, Coordinate
		, CoordinateData = Coordinate
		/// <summary>
		/// RC測定値編集専用画面
		/// </summary>
		, Measure
		, RawData = Measure
		/// <summary>
		/// チェックボックスコントロール
		/// </summary>
		, Bool
		/// <summary>
		/// 画像表示用
		/// </summary>
		, Image
		/// <summary>
		/// ゲージ表示
		/// </summary>
		, Progress
		/// <summary>
		/// WEB_ブラウザ表示
		/// </summary>
		, WebView
		/// <summary>
		/// 選択値を指定のリストから表示
		/// </summary>
		, Angle
		, SettingSlopeHeightAngle = Angle
		/// <summary>
		/// テキスト編集選択コントロール
		/// </summary>
		, EditBool
		, TextDirectEdit = EditBool
		/// <summary>
		/// ユーザ名パスワード入力
		/// </summary>
		, EditPassword
		, TextBoxPassword = EditPassword
		, CircleSmallInfoItemOne
		, ComboDirectEdit
		, DetailItemText
		, SelectTextBox
		, Sensor
		, TextBlock
	}
}
