/*
 * Abstract total-station view for measuring points against a design surface; concrete screens
 * supply DoWork and can override how a reading is applied. The constructor builds the map module
 * and empty display lists, OnPageCreated loads the measurement settings, and OnInitialzeView loads
 * the height tolerances. Each distance reading, automatic completion or manual completion runs
 * OnUpdateMsrData. That method rounds the distances, builds the measured coordinate, gets the
 * design height and difference from SurfaceData.CalcZDiff, classifies the difference into a
 * navigation type and passes the coordinate to the map module. The completion handlers read
 * MeasureSettingPrm, so OnPageCreated must run before any measurement completes; when the record
 * type is Record they also save the point.
 */
using System.Drawing;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

using static ObveDex.Mobile.App.TargetSetData;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 任意面管理の抽象クラス
    /// </summary>
    /// <remarks>
    /// 任意面管理の機能をスーパークラス側で定義しています。
    /// また、任意面計測や計測点保存の表示画面をカスタマイズするためサブクラス側で継承メソッドを定義しています。
    /// </remarks>
    public abstract class BaseSurveySurfaceMeasureView : BaseMeasureTSView
    {

        /// <summary>
        ///  MapViewModuleを設定して初期化を行う
        /// <param name="msrData">SurfaceMeasureData値</param>
        /// <param name="dataCenter">DataCenter値</param>
        /// </summary>
        public BaseSurveySurfaceMeasureView(SurfaceMeasureData msrData, DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet) : base(dataCenter, tsControl, targetSet)
        {
            // The map module gets the same measurement data object that is stored in MsrData, so
            // both work on one set of saved points.
            MapViewModule = new SurveySurfaceMapViewModule(dataCenter, msrData);
            MsrData = msrData;
            Initalize();
        }

        /// <summary>
        /// 計測データ
        /// </summary>
        protected SurfaceMeasureData MsrData { get; private set; }

        /// <summary>
        /// サーフェスデータ
        /// </summary>
        protected SurfaceData SurfaceData => DataCenter.SurfaceData;

        /// <summary>
        /// 処理を実行する
        /// </summary>
        public abstract Task DoWork();

        #region viewModel

        /// <summary>
        /// Stays null until OnPageCreated assigns it; both completion handlers read RecordType from
        /// it.
        /// </summary>
        private SurveyXSectionMeasureSettingPrmIO MeasureSettingPrm { get; set;}

        /// <summary>
        /// マップのViewModuleを取得または設定する
        /// </summary>
        public SurveySurfaceMapViewModule MapViewModule;

        /// <summary>
        /// 理論標高を取得または設定する
        /// </summary>
        public Distance HeightTheory { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// 計測標高を取得または設定する
        /// </summary>
        public Distance HeightMeasured { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// 設計差を取得または設定する
        /// </summary>
        public Distance HeightDiff { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// ナビゲーション種類を取得または設定する
        /// </summary>
        /// <remarks>
        /// ここの結果により、画面上に表示される矢印の向きが変わります。</remarks>
        public SurfaceNavType NavType { get; private set; } = SurfaceNavType.UNKNOWN;

        /// <summary>
        /// 距離（斜距離）を取得または設定する
        /// </summary>
        public Distance SD { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// 距離（平距離）を取得または設定する
        /// </summary>
        public Distance HD { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// 距離（高低差）を取得または設定する
        /// </summary>
        public Distance VD { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// 計測点の3D座標のクラスインスタンス
        /// </summary>
        public SurveyCoordinate Coord { get; private set; } = new SurveyCoordinate(Distance.DataEmpty,Distance.DataEmpty, Distance.DataEmpty);

        /// <summary>
        /// 上限許容差を取得または設定する
        /// </summary>
        public Distance DiffToreranceMax { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// 下限許容差を取得または設定する
        /// </summary>
        public Distance DiffToreranceMin { get; private set; } = Distance.DataEmpty;

        /// <summary>
        /// テキストの表示色を設定する
        /// </summary>
        public Color TextColor { get; set; } = Color.Black;

        /// <summary>
        /// 計測次元を取得する。
        /// </summary>
        public override Dimention Dimention => Dimention.Dimention_3D;

        /// <summary>
        /// 計測オプションメニューの選択リストを取得する
        /// </summary>
        /// <remarks>
        /// このメソッドで返すList 内の SelectItemData は表示メニューを切り替える処理で使用します。
        /// OnSetSelectItem() メソッドの引数で 処理されてくるので 判定して処遇してください。
        /// ここに 格納するデータは オブジェクトデータに限ります Imageを格納する場合は id をnullに しておく必要があります
        /// </remarks>
        public override System.Collections.Generic.List<SelectItemData> OptionMenuDatas
        {
            // A new list is built on every read, so the pre-measure entry appears or disappears as
            // CanPreMeasuring() changes.
            get
            {
                var menu = new System.Collections.Generic.List<SelectItemData>();
                // The display-settings entry is always present; only the pre-measure entry is
                // conditional.
                SelectItemData.AddMenuItem(Properties.Resources.SurveySurface_DispSettings, OptionMenuItem.DiplayItem, ref menu);
                if (CanPreMeasuring())
                {
                    SelectItemData.AddMenuItem(Properties.Resources.MeasureMenuItem_StartPreMeasure, OptionMenuItem.PreMeasure, ref menu);
                }

                return menu;
            }
        }

        #endregion

        /// <summary>
        /// 計測ボタンが有効？
        /// </summary>
        public override bool InitialButtonOKEnabled => false;

        #region methods

        /// <summary>
        /// 計測データを更新する
        /// </summary>
        protected virtual void OnUpdateMsrData(TSRawData tsRawData)
        {
            // These two locals receive the out values of CalcZDiff.
            Distance heightTheory;
            Distance diff;
            // The height difference comes from the station's calculation rather than from
            // tsRawData, and VD is rounded from it.
            Distance zoffset = Station.GetTargetVerticalDistance(tsRawData);
            // The target coordinate is rounded before use, so the surface lookup and the map both
            // work with the rounded point.
            Coordinate currentPnt = RoundCalc.Round(Station.GetTargetCoordinate(tsRawData));

            SD = RoundCalc.Round(tsRawData.SlopeDistance);
            VD = RoundCalc.Round(zoffset);
            HD = RoundCalc.Round(tsRawData.HorizontalDistance);

            // A new SurveyCoordinate replaces the previous one on every reading. It is tagged as a
            // measured point with the reading's timestamp.
            Coord = new SurveyCoordinate(currentPnt);
            Coord.PointName = Properties.Resources.SurveySurface_MeasuredPoint;
            Coord.TimeStamp = tsRawData.TimeStamp;
            Coord.DataSource = SurveyCoordinate.DataSourceT.Measure;

            // HeightMeasured is set on every reading, but HeightTheory and HeightDiff depend on
            // whether the surface lookup succeeds.
            HeightMeasured = Coord.Coordinate.Z;

            TextColor = GetTextColor();

            var successed = false;

            // C# does not count assignments made inside a lambda for definite assignment, so these
            // defaults are needed before diff and heightTheory are read below.
            diff = default;
            heightTheory = default;

            // CalcZDiff runs inside the action given to TimeLogger under the name
            // "SurfaceCalcDiff". Its outputs come back only through the captured locals successed,
            // heightTheory and diff.
            TimeLogger.GetInstance().EnqueWithAction("SurfaceCalcDiff",()=>
            {
                successed = SurfaceData.CalcZDiff(currentPnt, out heightTheory, out diff);
            });

            // On success both values are rounded. On failure, for example a point outside the
            // surface, both are set to DataEmpty, and UpdateNavType then gives UNKNOWN.
            if (successed)
            {
                HeightDiff = RoundCalc.Round(diff);
                HeightTheory = RoundCalc.Round(heightTheory);
            }
            else
            {
                HeightDiff = Distance.DataEmpty;
                HeightTheory = Distance.DataEmpty;
            }
            // Called after the heights are set, because the navigation type is derived from
            // HeightDiff.
            UpdateNavType();
            MapViewModule.OnUpdateMsrData(Coord);
        }

        /// <summary>
        /// Viewが初期化された時に実行される
        /// </summary>
        /// <remarks>
        /// Viewの表示直前に 呼ばれます。
        /// Viewの情報を更新する場合は ここに記述してください。
        /// </remarks>
        public override void OnInitialzeView()
        {
            // The tolerances are read again each time the view is about to show, so changes saved
            // on the settings screen take effect here.
            base.OnInitialzeView();

            var prmIO = new SurfacePrmIO();
            prmIO.Read();

            DiffToreranceMax = prmIO.ToleranceMax;
            DiffToreranceMin = prmIO.ToleranceMin;

            // Recomputes the navigation type with the tolerances just loaded, using whatever
            // heights are already held.
            UpdateNavType();

            MapViewModule.OnInitialzeView();
        }

        /// <summary>
        /// 計測イベントが発生した場合に実行される
        /// </summary>
        /// <param name="sender">イベントが発生したクラスが送られます。</param>
        /// <param name="e">引数</param>
        public override void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            base.OnEdmDataReceived(sender, e);

            // Only distance-data events are handled, and only while a TS control exists. The
            // reading comes from TSRawDataMeasured, which the base handler maintains.
            if (e.EventType == MsrDistEventType.GetDistData && TSControl != null)
            {
                OnUpdateMsrData(TSRawDataMeasured);
            }
        }

        /// <summary>
        /// １計測、（既定本数）計測が完了した時に実行される
        /// </summary>
        /// <param name="tsRawData">TSRawData値</param>
        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            // Any exception from the base handler, the update or the record step is shown to the
            // user instead of being thrown further.
            try
            {
                base.OnMeasureCompleted(tsRawData);

                // The displayed values are updated before recording, so the saved point uses this
                // reading's results.
                OnUpdateMsrData(tsRawData);

                if (MeasureSettingPrm.RecordType == TargetRecordType.Record)
                {
                    // 保存して次点へ
                    OnMeasureAndRecord(true);

                }

            }
            catch (System.Exception ex){
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Handles manual input the same way as an instrument measurement: update the values, then
        /// record when the record type is Record.
        /// </summary>
        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnManualMeasureCompleted(tsRawData);

                OnUpdateMsrData(tsRawData);

                if (MeasureSettingPrm.RecordType == TargetRecordType.Record)
                {
                    // 保存して次点へ
                    OnMeasureAndRecord(true);
                }
            }
            catch(System.Exception ex){
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ナビゲーションの方向を、計測データにより更新する
        /// </summary>
        private void UpdateNavType()
        {
            // If any of the three heights is DataEmpty, the state is UNKNOWN, whatever the
            // tolerances are.
            if (HeightMeasured == Distance.DataEmpty || HeightDiff == Distance.DataEmpty || HeightTheory == Distance.DataEmpty)
            {
                NavType = SurfaceNavType.UNKNOWN;
                return;
            }

            // Example: with HeightDiff 0.030, minimum tolerance -0.050 and maximum 0.050,
            // GetNavType returns OK.
            NavType = SurfaceMeasureData.GetNavType(HeightDiff, DiffToreranceMin, DiffToreranceMax);
        }


        #endregion

        #region viewMethods

        /// <summary>
        /// Viewの保存、表示情報の生成
        /// </summary>
        public override void OnPageCreated()
        {
            try
            {
                base.OnPageCreated();

                // Loaded once per page creation. Later changes to the stored setting are not seen
                // until the page is created again.
                MeasureSettingPrm = new SurveyXSectionMeasureSettingPrmIO();
                MeasureSettingPrm.Read();
            }
            catch (System.Exception ex){
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面表示情報を初期化
        /// </summary>
        private void Initalize()
        {
            // The top list is left empty so that no buttons are shown at the top.
            ViewListTop = new System.Collections.Generic.List<BaseViewObject>();
            //ボタンは表示しない

            ViewList = new System.Collections.Generic.List<BaseViewObject>();

            LayoutType = LayoutType.Setting;

            ViewListTopBackColor = System.Drawing.Color.Empty ;
        }

        #endregion

    }
}
