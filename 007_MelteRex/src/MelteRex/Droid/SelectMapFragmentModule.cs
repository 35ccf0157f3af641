/*
 * Drives a map screen's CAD control through the fragment lifecycle and the map popup menu.
 * OnCadControlInitialize keeps the image view and starts its timer. OnResume queues base drawing,
 * visible layers, an optional zoom restore and painting through TimeLogger. OnPause copies the
 * current viewport into Instance.ZoomRange, deletes layers and stops painting, and OnRefresh
 * redraws and re-zooms to the current viewport. GetCadControl picks the control for the view's
 * CadControlType. Each menu handler flips one display setting, applies it and saves it with
 * CadControlPrmIO.Write.
 */
using System;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace MelteRex.Droid
{
    /// <summary>
    /// Commonモジュール - Map上での画面遷移
    /// </summary>
    public abstract class SelectMapFragmentModule : BaseMapFragmentModule
    {
        /// <summary>
        /// WPFのCadControlを取得する
        /// </summary>
        protected RoadCadControl RoadCadControl
        {
            get;
            set;
        }

        /// <summary>
        /// CadControlImageViewを取得する
        /// </summary>
        protected CadControlImageView CadControlImageView
        {
            get;
            set;
        }

        /// <summary>
        /// Cad描画 検索ポイントレイヤータイマーのイベントが発生したかどうか
        /// </summary>
        protected bool IsTimered
        {
            // The timer callback sets this to true, and selecting an entity sets it back to false,
            // so it tells whether the timer has fired since the last selection.
            get;
            private set;
        }

        /// <summary>
        /// 検索ポイントタイプ
        /// </summary>
        protected CoordSelectModule.Type SearchPointType
        {
            // This type is later passed to SetVisibleCoordinateLayer when the coordinate layer is
            // toggled.
            get;
            set;
        }

        /// <summary>
        /// パーセルビュー画面の状態取得
        /// </summary>
        /// <param name="parcelableData">入れ物</param>
        public override void OnGetParcelableData(ParcelableData parcelableData)
        {
            // A null container gives getukuImage; otherwise its Int is cast to the enum, so an Int
            // of 2 becomes (Type)2.
            Func<CoordSelectModule.Type> GetParcelableData = () => { return parcelableData == null ? CoordSelectModule.Type.getukuImage : (CoordSelectModule.Type)parcelableData.Int; };
            try
            {
                // The default is set before the cast below. If Instance is not a
                // BaseDetailMapView, the cast throws and this default stays in place.
                SearchPointType = CoordSelectModule.Type.getukuImage;

                var view = (BaseDetailMapView)this.Instance;
                if (view != null)
                {
                    view.SearchPointType = GetParcelableData();
                    // The view and this fragment end up holding the same type.
                    SearchPointType = view.SearchPointType;
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// CadControlImageViewの初期化イベント.
        /// </summary>
        /// <param name="sender">イベントオブジェクト</param>
        /// <param name="e">イベント内容</param>
        protected override void OnCadControlInitialize(object sender, EventArgs e)
        {
            try
            {
                // Senders that are not a CadControlImageView are ignored, and so is the case where
                // no Instance exists yet.
                CadControlImageView cadControlImageView = sender as CadControlImageView;
                var baseDetailMapView = Instance;
                if (cadControlImageView != null && baseDetailMapView != null)
                {
                    this.CadControlImageView = cadControlImageView;

                    // The control is initialized with the view's CadControlType, the same type
                    // GetCadControl uses later to pick a control from this image view.
                    cadControlImageView.CadControlInitialize(baseDetailMapView.CadControlType);

                    // The timer drives OnCadControlTimer, which sets IsTimered.
                    cadControlImageView.SetOnTimer(OnCadControlTimer);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// CadControlのエンティティを選択した時のイベント
        /// </summary>
        protected override void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            IsTimered = false;
        }

        /// <summary>
        /// CadControlImageViewのPaintHandlerメソッド
        /// <para>基準コントロールの拡大縮小・上下左右移動もしくは、画面表示が変更したら実行される</para>
        /// </summary>
        protected override void OnCadControlPaint(object sender, EventArgs e)
        {
            try
            {
                var baseDetailMapView = (BaseDetailMapView)Instance;
                if (baseDetailMapView != null)
                {
                    // Until the initialize event has stored CadControlImageView, GetCadControl
                    // returns null and the scale text is not updated.
                    CadControl cadControl = GetCadControl(CadControlImageView, baseDetailMapView.CadControlType);
                    if (cadControl != null)
                    {
                        // 各CadControlで地図用のスケールを取得し、文字列にして設定する.
                        double scale = cadControl.GetCurrentScale();
                        // A scale of zero, NaN or infinity gives an empty string, which then
                        // becomes the scale text.
                        string str = GetMapScale(scale);
                        this.SetMapScale(str);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// 画面が表示してから次の画面が表示する前に動く処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // A non-null Instance that is not a BaseDetailMapView makes this cast throw. The
                // exception is shown and then thrown again below.
                var baseDetailMapView = (BaseDetailMapView)Instance;
                CadControl cadControl;
                if (baseDetailMapView != null)
                {
                    cadControl = GetCadControl(CadControlImageView, baseDetailMapView.CadControlType);

                    if (cadControl != null)
                    {
                        // for CadEntityが多いジョブで、地図図面の呼び出しデータが多い時に、ANRが発生する件を改修の為、次のとおりに変更する.

                        TimeLogger.GetInstance().EnqueWithAction("MapDrawBase", () => baseDetailMapView.OnCadControlDrawBase(cadControl));
                        // The actions are queued in this order: base drawing, visible layers, the
                        // zoom restore where it applies, and StartPaint last.
                        TimeLogger.GetInstance().EnqueWithAction("MapVisibleLayer", () => baseDetailMapView.OnCadControlVisibleLayer(cadControl));
                    }
                    // The zoom is restored only when a saved range exists; OnPause fills that
                    // range from the viewport.
                    if (cadControl != null && this.Instance.ZoomRange != null)
                    {
                        //20160218 Fix 初回起動時にCadControlの逆打ちが切り替わらない為↓の処理を追加。

                        if (baseDetailMapView.CadControlType == CadControl.Type.Road && this.SaveZoomRange)
                        {
                            // While a zoom-extent request is pending, the flag is cleared and the
                            // saved range is skipped this time, so the next resume applies it
                            // again.
                            if (GlobalData.DataCenter.IsZoomExtendReqest == true)
                            {
                                GlobalData.DataCenter.IsZoomExtendReqest = false;
                            }
                            else
                            {
                                // The first two ZoomRange entries are the values OnPause copied
                                // from GetCurrentViewport.
                                Action mapZoomWindow = () => cadControl.ZoomWindow(this.Instance.ZoomRange[0], this.Instance.ZoomRange[1]);
                                TimeLogger.GetInstance().EnqueWithAction("MapZoomWindow", mapZoomWindow);
                            }
                        }
                        else if (baseDetailMapView.CadControlType == CadControl.Type.XSection && this.SaveZoomRange)
                        {
                            // For XSection, unlike Road, the zoom runs at once instead of being
                            // queued, and the zoom-extent flag is not checked. RoadOnly and
                            // Vertical get no zoom restore.
                            cadControl.ZoomWindow(this.Instance.ZoomRange[0], this.Instance.ZoomRange[1]);

                        }
                    }

                    if (this.CadControlImageView != null)
                    {
                        // Painting is queued only when the image view exists, even if no cad
                        // control was found.
                        TimeLogger.GetInstance().EnqueWithAction("StartPaint", () => this.CadControlImageView.StartPaint());
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
                throw exception;
            }
        }

        /// <summary>
        /// 画面が停止して子画面へ遷移した時の画面動く処理
        /// </summary>
        public override void OnPause()
        {
            try
            {
                var baseDetailMapView = (BaseDetailMapView)Instance;
                if (baseDetailMapView != null)
                {
                    CadControl cadControl = GetCadControl(CadControlImageView, baseDetailMapView.CadControlType);

                    if (cadControl != null)
                    {
                        // Each viewport value is written by its index into the existing array, so
                        // ZoomRange needs at least as many entries as the viewport returns.
                        // Otherwise the index throws, and the exception is caught and shown below.
                        if (this.Instance.ZoomRange != null)
                        {
                            //20160218 Fix 初回起動時にCadControlの逆打ちが切り替わらない為↓の処理を追加。

                            foreach (var element in cadControl.GetCurrentViewport().Select((element, index) => new { element, index }))
                            {
                                var value = element.element;
                                var index = element.index;
                                this.Instance.ZoomRange[index] = value;
                            }
                        }

                        // Layers are removed on pause; OnResume draws the base and visible layers
                        // again.
                        baseDetailMapView.OnDeleteLayer(cadControl);

                        if (this.CadControlImageView != null)
                        {
                            this.CadControlImageView.StopPaint();
                        }
                    }
                }

                // The toast is cancelled even when there is no Instance or cad control.
                MesBox.ShowToastCancel();
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// レイヤリフレッシュ
        /// </summary>
        public override void OnRefresh()
        {
            try
            {
                var baseDetailMapView = (BaseDetailMapView)Instance;
                CadControl cadControl;
                if (baseDetailMapView != null)
                {
                    cadControl = GetCadControl(CadControlImageView, baseDetailMapView.CadControlType);

                    if (cadControl != null)
                    {
                        // for CadEntityが多いジョブで、地図図面の呼び出しデータが多い時に、ANRが発生する件を改修の為、次のとおりに変更する.

                        TimeLogger.GetInstance().EnqueWithAction("MapDrawBase", () => baseDetailMapView.OnCadControlDrawBase(cadControl));
                        TimeLogger.GetInstance().EnqueWithAction("MapVisibleLayer", () => baseDetailMapView.OnCadControlVisibleLayer(cadControl));
                        // The viewport is read now, so the queued zoom goes back to the window as
                        // it was when the refresh began.
                        var zoomRange = cadControl.GetCurrentViewport();
                        // Unlike OnResume, this ignores SaveZoomRange and the zoom-extent flag;
                        // RoadOnly and Vertical get no re-zoom.
                        if (baseDetailMapView.CadControlType == CadControl.Type.XSection
                            || baseDetailMapView.CadControlType == CadControl.Type.Road)
                        {
                            Action mapZoomWindow = () => cadControl.ZoomWindow(zoomRange[0], zoomRange[1]);
                            TimeLogger.GetInstance().EnqueWithAction("MapZoomWindow", mapZoomWindow);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
                throw exception;
            }
        }

        /// <summary>
        /// マップの右上メニューからそれぞれ押されたら実行される.
        /// </summary>
        public override void OnPopupMenuMap_ItemClick(object sender, EventArgs e)
        {
            try
            {
                var baseDetailMapView = Instance as BaseDetailMapView;
                if (this.CadControlImageView != null && baseDetailMapView != null)
                {
                    CadControl cadControl = GetCadControl(CadControlImageView, baseDetailMapView.CadControlType);
                    // This is null when the selected control is not a RoadCadControl, and the
                    // handlers that take it then do nothing.
                    var roadCadControl = cadControl as RoadCadControl;
                    // This value is only a placeholder for the ref argument; the switch runs only
                    // when GetMenuItem returns true.
                    var menuItem = BaseDetailMapView.PopupMenuMapItem.RotateHojo;
                    // The local copy is passed by ref to the handlers and written back to the
                    // property after the switch.
                    var cadControlPrmIO = CadControlPrmIO;
                    if (SelectItemData.GetMenuItem(sender, ref menuItem))
                    {
                        switch (menuItem)
                        {
                            case BaseDetailMapView.PopupMenuMapItem.RotateHojo:
                                CadControl_Rotate(ref cadControl, ref cadControlPrmIO);
                                break;
                            case BaseDetailMapView.PopupMenuMapItem.ScaleDispName:
                                CadControl_VisibleScale(ref cadControlPrmIO);
                                break;
                            case BaseDetailMapView.PopupMenuMapItem.PointName:
                                CadControl_VisiblePointName(ref cadControl, ref cadControlPrmIO);
                                break;
                            case BaseDetailMapView.PopupMenuMapItem.Coordinate:
                                CadControl_VisibleCoordinate(ref roadCadControl, ref cadControlPrmIO);
                                break;
                            case BaseDetailMapView.PopupMenuMapItem.Kiritsuke:
                                CadControl_VisibleXSection(ref roadCadControl, ref cadControlPrmIO);
                                break;
                            case BaseDetailMapView.PopupMenuMapItem.FindingDetails:
                                CadControl_VisibleDetail(ref cadControlPrmIO);
                                break;
                            case BaseDetailMapView.PopupMenuMapItem.Background:
                                CadControl_VisiblelBackGround(ref roadCadControl, ref cadControlPrmIO);
                                break;
                        }
                        // The write-back happens even when the item matches no case.
                        CadControlPrmIO = cadControlPrmIO;
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Overridable; the base version only records that the timer fired.
        /// </summary>
        protected virtual void OnCadControlTimer(object sender, EventArgs e)
        {
            this.IsTimered = true;

        }

        /// <summary>
        /// RoadOnly and Road both map to RoadCadControl. A null image view, or any other type,
        /// gives null, and callers skip their drawing work.
        /// </summary>
        protected CadControl GetCadControl(CadControlImageView cadControlImageView, CadControl.Type cadControlType)
        {
            if (cadControlImageView != null)
            {
                switch (cadControlType)
                {
                    case CadControl.Type.RoadOnly:
                        return cadControlImageView.RoadCadControl;
                    case CadControl.Type.Road:
                        return cadControlImageView.RoadCadControl;
                    case CadControl.Type.Vertical:
                        return cadControlImageView.VerticalCadControl;
                    case CadControl.Type.XSection:
                        return cadControlImageView.XSectionCadControl;
                }
            }
            return null;
        }

        /// <summary>
        /// 引数分の入力されたデータから地図用の値に返す
        /// <para>1: 0.1 10m, 1 ~ 99 1m, 100 ~ 999 10m, 1000 ~ 100m</para>
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string GetMapScale(double input)
        {
            if (input == 0 || double.IsInfinity(input) || double.IsNaN(input))
            {
                return string.Empty;
            }

            double scalebarWidth = this.ScalBarWidth;
            // The scale is multiplied by the scale-bar width. For example, 2.5 × 150 = 375, which
            // falls in the 100–999 band and is cut down to 370.
            Distance meter = (Distance)(input * scalebarWidth);
            // A negative value matches none of the bands and falls through to the last branch,
            // which uses steps of 100.
            if (0 <= (double)meter && (double)meter < 1)
            {
                // Values below 1 are passed to AppResources.ToString with 0.1 directly and are not
                // cut down here.
                return AppResources.ToString(meter, 0.1);
            }
            else if (1 <= (double)meter && (double)meter < 100)
            {
                return ToString(meter, 1);
            }
            else if (100 <= (double)meter && (double)meter < 1000)
            {
                return ToString(meter, 10);
            }
            else
            {
                return ToString(meter, 100);
            }
        }

        /// <summary>
        /// Distance型から10のく乗単位の文字列に変換して返す
        /// <para>例) 1234 -> 1230</para>
        /// <para>例) 937 -> 930</para>
        /// </summary>
        /// <param name="input">地図用の値</param>
        /// <param name="range">10のく乗単位</param>
        /// <returns>10のく乗単位で切り捨てた文字列</returns>
        private string ToString(Distance input, double range)
        {
            // The value is divided by range, cut toward zero by the int cast, and multiplied back.
            // For example, 937 with 10 gives 93.7, then 93, then 930, and 1234 with 100 gives
            // 1200.
            input = (Distance)((int)((double)(input / (Distance)range)) * range);
            return AppResources.ToString(input, 1);
        }

        /// <summary>
        /// 合わせるCadControl回転用関数。
        /// </summary>
        /// <param name="cadControl">WPFのCadControlクラスのインスタンス</param>
        /// <param name="cadControlPrmIO">Prmファイルのオブジェクト。</param>
        protected void CadControl_Rotate(ref CadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null)
            {
                CadControl.Rotation rotate = CadControl.Rotation.N;
                var direction = MapInfo.Direction.Normarl;
                // Each call turns the map one step: N to Rot90 (Left), Rot90 to Rot180 (Reverse),
                // Rot180 to Rot270 (Right), and Rot270 back to N (Normarl). Any other value leaves
                // N and Normarl.
                switch (cadControl.CurrentRotation)
                {
                    case CadControl.Rotation.N:
                        rotate = CadControl.Rotation.Rot90;
                        direction = MapInfo.Direction.Left;
                        break;
                    case CadControl.Rotation.Rot90:
                        rotate = CadControl.Rotation.Rot180;
                        direction = MapInfo.Direction.Reverse;
                        break;
                    case CadControl.Rotation.Rot180:
                        rotate = CadControl.Rotation.Rot270;
                        direction = MapInfo.Direction.Right;
                        break;
                    case CadControl.Rotation.Rot270:
                        rotate = CadControl.Rotation.N;
                        direction = MapInfo.Direction.Normarl;
                        break;
                }

                cadControl.SetRotation(rotate);
                this.SetMapDirection(direction);

                // The new rotation is stored and written out right away, so the saved setting
                // follows the screen.
                cadControlPrmIO.Rotation = rotate;
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// 合わせるCadControl名称表示用関数。
        /// </summary>
        /// <param name="cadControl">WPFのCadControlクラスのインスタンス</param>
        /// <param name="cadControlPrmIO">Prmファイルのオブジェクト。</param>
        protected void CadControl_VisiblePointName(ref CadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // The new value is the opposite of what the control shows now, not of the stored
                // flag, so the file always matches the screen.
                cadControlPrmIO.PointName = !cadControl.ShowPointName;
                cadControl.SetShowPointName(cadControlPrmIO.PointName);
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// 合わせるCadControl座標用関数。
        /// </summary>
        /// <param name="cadControl">WPFのCadControlクラスのインスタンス</param>
        /// <param name="cadControlPrmIO">Prmファイルのオブジェクト。</param>
        protected void CadControl_VisibleCoordinate(ref RoadCadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // Here the stored flag is flipped instead, and the control and the measured points
                // then follow it.
                cadControlPrmIO.Coordinate = !cadControlPrmIO.Coordinate;
                cadControl.SetVisibleCoordinateLayer(cadControlPrmIO.Coordinate, this.SearchPointType);
                // Instance gets the same visibility, so the measured points show or hide together
                // with the coordinate layer.
                this.Instance.SetVisibelMeasuredPoints(cadControl, cadControlPrmIO.Coordinate);
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// 合わせるCadControl切り付け用関数。
        /// </summary>
        /// <param name="cadControl">WPFのCadControlクラスのインスタンス</param>
        /// <param name="cadControlPrmIO">Prmファイルのオブジェクト。</param>
        protected void CadControl_VisibleXSection(ref RoadCadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // As with point names, the new value comes from the control's current
                // VisibleXSectionAll.
                cadControlPrmIO.XSection = !cadControl.VisibleXSectionAll;
                cadControl.VisibleXSectionAll = cadControlPrmIO.XSection;
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// 合わせるCadControlスケール値
        /// </summary>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisibleScale(ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControlPrmIO != null)
            {
                cadControlPrmIO.Scale = !cadControlPrmIO.Scale;
                // Only the scale label's visibility changes; the map is left as it is.
                this.SetVisibleMapScale(cadControlPrmIO.Scale);
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// 詳細ボタンのOn/Off
        /// </summary>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisibleDetail(ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControlPrmIO != null)
            {
                // The setting is only flipped and saved; nothing on screen changes here.
                cadControlPrmIO.Detail = !cadControlPrmIO.Detail;
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// 合わせるCadControl背景地図用関数。
        /// </summary>
        /// <param name="cadControl">WPFのCadControlクラスのインスタンス</param>
        /// <param name="cadControlPrmIO">Prmファイルのオブジェクト。</param>
        protected void CadControl_VisiblelBackGround(ref RoadCadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // The stored flag is flipped and then applied to the background layer before the
                // file is written.
                cadControlPrmIO.BackGround = !cadControlPrmIO.BackGround;
                cadControl.SetVisibleBackGroundLayer(cadControlPrmIO.BackGround);
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// OnResume restores the saved zoom only while this is true; subclasses can override it to
        /// stop the restore.
        /// </summary>
        protected virtual bool SaveZoomRange
        {
            get;
            set;
        } = true;
    }
}
