/*
 * Hosts a CAD map for point selection. It wires a CadControlImageView to the BaseDetailMapView
 * instance, redraws the map and restores the saved zoom on resume, and saves the viewport and
 * stops painting on pause. The map scale is refreshed on each paint. The map property menu toggles
 * display settings held in GlobalData.DataCenter.CadControlPrmIO, and each toggle writes its
 * setting at once. Entity taps go through the view instance: one hit selects directly, and two or
 * more open a popup. IsTimered is set by the CAD timer and cleared on entity selection. It decides
 * whether follow-up actions run or only a toast is shown.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static ObveDex.Mobile.App.BaseDetailMapView;

namespace MelteRex.Droid
{
    public abstract class BaseSelectMapFragment : BaseReferencePositionFragment
    {
        #region --- Statements ---

        /// <summary>
        /// 座標情報表示用CAD.
        /// </summary>
        protected RoadCadControl RoadCadControl { get; set; }

        /// <summary>
        /// CADControlImageView.
        /// </summary>
        protected CadControlImageView CadControlImageView { get; set; }

        /// <summary>
        /// タイマーで描画が行われているかのフラグ.
        /// </summary>
        protected bool IsTimered { get; private set; }

        /// <summary>
        /// SearchPointType.
        /// </summary>
        protected CoordSelectModule.Type SearchPointType { get; set; }
        #endregion

        #region --- Private Funstions ---

        /// <summary>
        /// OnGetParcelableData.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();
                // This default stays when Instance is not a BaseDetailMapView. Otherwise the type
                // comes from the launch extra and is mirrored into both the view and this
                // fragment.
                SearchPointType = CoordSelectModule.Type.ステークオツ;
                BaseDetailMapView mapView = this.Instance as BaseDetailMapView;
                if (mapView !=null)
                {
                    mapView.SearchPointType = GetSearchPointType();
                    SearchPointType = mapView.SearchPointType;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// GetSearchPointType.
        /// </summary>
        /// <returns></returns>
        private CoordSelectModule.Type GetSearchPointType()
        {
            // This also reassigns ParcelableData, so the fragment keeps the extra that supplied
            // the type. Whatever integer it holds is cast to CoordSelectModule.Type. With no
            // extra, ステークオツ is returned.
            ParcelableData = GetParcelableExtraEx();
            if (ParcelableData != null)
            {
                return (CoordSelectModule.Type)ParcelableData.Int;
            }
            return CoordSelectModule.Type.ステークオツ;
        }
        /// <summary>
        /// CADコントロール表示用.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCadControlInitialize(object sender, EventArgs e)
        {
            try
            {
                base.OnCadControlInitialize(sender, e);

                CadControlImageView view = sender as CadControlImageView;
                BaseDetailMapView mapView = this.Instance as BaseDetailMapView;
                if (view != null && mapView != null)
                {
                    // Kept so that the paint, resume, pause and menu handlers can reach the CAD
                    // controls. It stays null until this step runs with a matching sender and
                    // instance, and those handlers check for that null.
                    CadControlImageView = view;

                    // 初期化.
                    view.CadControlInitialize(mapView.CadControlType);
                    
                    // Registers OnCadControlTimer, which sets IsTimered. Overrides keep that flag
                    // working only if they call the base.
                    view.SetOnTimer(OnCadControlTimer);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// CADコントロールの種類に対応するCADコントロールを取得します.
        /// </summary>
        /// <param name="cadControlImageView"></param>
        /// <param name="cadControlType"></param>
        /// <returns></returns>
        protected static CadControl GetCadControl(CadControlImageView cadControlImageView, CadControl.Type cadControlType)
        {
            // Returns null for a null view or for any type outside the four listed. 平面図 and 共通
            // share the road control, so a later cast to RoadCadControl succeeds for either.
            if (cadControlImageView != null)
            {
                switch (cadControlType)
                {
                    case CadControl.Type.平面図:
                        return cadControlImageView.RoadCadControl;
                    case CadControl.Type.共通:
                        return cadControlImageView.RoadCadControl;
                    case CadControl.Type.縦断図:
                        return cadControlImageView.VerticalCadControl;
                    case CadControl.Type.横断図:
                        return cadControlImageView.XSectionCadControl;
                }
            }
            return null;
        }

        //[ドーナツ解析実装1-4]
        /// <summary>
        /// OnCadControlTimer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnCadControlTimer(object sender, EventArgs e)
        {
            // Stays true until an entity is selected. While it is true, the entity click callback
            // is skipped and the popup item handlers show a toast.
            IsTimered = true;
        }

        /// <summary>
        /// 図形選択のイベント.
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        protected override  void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            base.OnCadControlEntitySelected(entList, me);

            // Cleared after the base handling, so the base still sees the earlier flag value.
            IsTimered = false;
        }

        /// <summary>
        /// CADコントロール描画.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCadControlPaint(object sender, EventArgs e)
        {
            try
            {
                base.OnCadControlPaint(sender, e);
                //スケール表示.
                var detail = this.Instance as BaseDetailMapView;
                if (detail != null)
                {
                    // Uses the control for the view's current type, so the scale follows the
                    // active drawing. Nothing updates until the image view has been initialized.
                    var cadControl = GetCadControl(CadControlImageView, detail.CadControlType);
                    if (cadControl != null)
                    {
                        var scale = GetMapScale(cadControl.GetCurrentScale());
                        SetMapScale(scale);
                    }

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 地図の縮尺をコントロールに表示するのに適した文字列に変換します.
        /// </summary>
        /// <param name="input">スケール (1フィート当たりの長さ).</param>
        /// <returns>縮尺 (文字列).</returns>
        private static string GetMapScale(double input)
        {
            // A zero, infinite or NaN scale gives an empty string instead of a number.
            if (input == 0 || double.IsInfinity(input) || double.IsNaN(input))
            {
                return string.Empty;
            }

            // 図の大きさは画面で 130mm.
            const int picSize = 130;

            // Example: an input of 2.5 gives 325. That falls in the 100 to 1000 band and is cut to
            // a multiple of 10, giving 320.
            Distance scale = input * picSize;
            // The bands choose the rounding step: below 1 keeps a decimal, 1 to under 100 uses
            // whole units, and 100 to under 1000 uses tens. Anything larger, and any negative
            // value (which matches no earlier band), uses hundreds.
            if (0.0 <= scale && 1.0 > scale)
            {
                // 小数第2位で四捨五入された小さい数値.
                return AppResources.ToString(scale, 0.1);
            }
            else if (1.0 <= scale && 100.0 > scale)
            {
                // Example: 6.5 becomes 6.
                return ToString(scale, 1.0);
            }
            else if (100.0 <= scale && 1000.0 > scale)
            {
                return ToString(scale, 10.0);
            }

            // Example: 1530 becomes 1500.
            return ToString(scale, 100.0);
        }

        private static string ToString(Distance input, double range)
        {
            // The int cast drops the fractional part of the quotient, so a positive value becomes
            // a multiple of range. Example: 325 / 10 = 32.5, which becomes 32, giving 320.
            input = (int)(input / range) * range;
            return AppResources.ToString(input, 1);
        }

        /// <summary>
        /// Resume.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // Each time the fragment resumes, the base layers are redrawn and the saved zoom
                // is restored.
                OnCadControlDrawBase();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                // Unlike the other handlers, a failure here also closes the fragment.
                FinishFragment();
            }
        }

        /// <summary>
        /// OnCadControlDrawBase.
        /// </summary>
        protected virtual void OnCadControlDrawBase()
        {
            BaseDetailMapView detailMap = this.Instance as BaseDetailMapView;
            if (detailMap != null)
            {
                var cadControl = GetCadControl(CadControlImageView, detailMap.CadControlType);
                if (cadControl != null)
                {
                    detailMap.OnCadControlDrawBase(cadControl);
                    detailMap.OnCadControlVisibleLayer(cadControl);
                }
                // The saved zoom is restored for the 共通 control only when SaveZoomRange is true
                // and OnPause stored a viewport. The first two entries are passed to ZoomWindow.
                if (cadControl != null && GlobalData.ZoomRange != null
                    && detailMap.CadControlType == CadControl.Type.共通 && SaveZoomRange)
                {
                    //[ズーム表示ボタン無操作Fixed]
                    if (GlobalData.DataCenter.IsZoomExtendReqest)
                    {
                        // A pending zoom-extent request is used up once. The flag is cleared and
                        // the saved window is skipped for this resume only.
                        GlobalData.DataCenter.IsZoomExtendReqest = false;
                    }
                    else
                    {
                        cadControl.ZoomWindow(GlobalData.ZoomRange[0], GlobalData.ZoomRange[1]);
                    }
                }
                if (cadControl != null && GlobalData.ZoomRangeXSection != null
                && detailMap.CadControlType == CadControl.Type.横断図 && SaveZoomRange)
                {
                    // The same restore for the 横断図 control, using its own saved slot and without
                    // the zoom-extent check.
                    cadControl.ZoomWindow(GlobalData.ZoomRangeXSection[0], GlobalData.ZoomRangeXSection[1]);
                }

                // Painting starts whenever the image view exists, even if no CAD control matched
                // the type. OnPause stops painting only when a control matched.
                if (CadControlImageView != null)
                    CadControlImageView.StartPaint(); // CadControlImageViewの画像描画.
            }
        }

        /// <summary>
        /// OnPause.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();

                BaseDetailMapView detailMap = this.Instance as BaseDetailMapView;
                if (detailMap != null)
                {
                    var cadControl = GetCadControl(CadControlImageView, detailMap.CadControlType);
                    if (cadControl != null)
                    {
                        // Saves into the same GlobalData slot, chosen by control type, that
                        // OnCadControlDrawBase reads. With SaveZoomRange false nothing is saved,
                        // so nothing is restored on the next resume.
                        if (detailMap.CadControlType == CadControl.Type.共通 && SaveZoomRange)
                        {
                            GlobalData.ZoomRange = cadControl.GetCurrentViewport();
                        }
                        if (detailMap.CadControlType == CadControl.Type.横断図 && SaveZoomRange)
                        {
                            GlobalData.ZoomRangeXSection = cadControl.GetCurrentViewport();
                        }
                        // Pairs with the drawing done by OnCadControlDrawBase on resume.
                        detailMap.OnDeleteLayer(cadControl);
                        if (CadControlImageView != null)
                            CadControlImageView.StopPaint(); // CadControlImageViewの画像描画停止.
                    }
                }
                // Any pending toast is cancelled, even when no CAD control was found.
                MesBox.ShowToastCancel();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// PopupMenuMap_ItemClick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupMenuMap_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenuMap_ItemClick(sender, e);
                BaseDetailMapView detailMap = this.Instance as BaseDetailMapView;
                if (CadControlImageView != null && detailMap != null)
                {
                    var cadControlBase = GetCadControl(CadControlImageView, detailMap.CadControlType);
                    // Null when the control for the current type is not a road control; the
                    // handlers that take it check for null.
                    var cadControl = (cadControlBase) as RoadCadControl;
                    // Read once, passed by ref to the chosen handler, and stored back into
                    // DataCenter after the switch.
                    var cadControlPrmIO = GlobalData.DataCenter.CadControlPrmIO;

                    // The initial value is needed because the variable is passed by ref. It is
                    // used only when GetMenuItem reports a match.
                    BaseDetailMapView.PopupMenuMapItem selectedItem = PopupMenuMapItem.Rotate;
                    if (SelectItemData.GetMenuItem(sender, ref selectedItem))
                    {
                        switch (selectedItem)
                        {
                            case PopupMenuMapItem.Rotate:
                                // Rotation and point names take the base control, so they work for
                                // any type. The coordinate, cross-section and background items
                                // need the road control, and their handlers do nothing when the
                                // cast gave null.
                                CadControl_Rotate(ref cadControlBase, ref cadControlPrmIO);
                                break;
                            case PopupMenuMapItem.VisibleScale:
                                CadControl_VisibleScale(ref cadControlPrmIO);
                                break;
                            case PopupMenuMapItem.VisiblePointName:
                                CadControl_VisiblePointName(ref cadControlBase, ref cadControlPrmIO);
                                break;
                            case PopupMenuMapItem.VisibleCoordinate:
                                CadControl_VisibleCoordinate(ref cadControl, ref cadControlPrmIO);
                                break;
                            case PopupMenuMapItem.VisibleXSection:
                                CadControl_VisibleXSection(ref cadControl, ref cadControlPrmIO);
                                break;
                            case PopupMenuMapItem.VisibleDetail:
                                CadControl_VisibleDetail(ref cadControlPrmIO);
                                break;
                            case PopupMenuMapItem.VisibleBackGround:
                                CadControl_VisiblelBackGround(ref cadControl, ref cadControlPrmIO);
                                break;
                        }

                        // Stored back for every recognised item, including those whose handler did
                        // nothing because a control was null.
                        GlobalData.DataCenter.CadControlPrmIO = cadControlPrmIO; // 設定の保存.
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }


        /// <summary>
        /// MapPropertyClicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnMapPropertyClicked(object sender, EventArgs e)
        {
            try
            {
                // The popup is anchored to the tapped sender. It is shown only when Instance is a
                // BaseDetailMapView, whose PopupMenuMap supplies the items wired through
                // SetPopupMenuMapClick.
                CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, sender);

                BaseDetailMapView detailMap = this.Instance as BaseDetailMapView;
                if (detailMap != null)
                {   
                    popupMenu.Show(SetPopupMenuMapClick(detailMap.PopupMenuMap));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region --- Protected Function ---
        #region --- CADコントロール ---

        /// <summary>
        /// [CAD] 回転.
        /// </summary>
        /// <param name="cadControl"></param>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_Rotate(ref CadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null)
            {
                // Each press turns the map 90 degrees counter-clockwise: 0 to 90, 90 to 180, 180
                // to 270, 270 back to 0, with the matching map direction. An unlisted current
                // rotation falls back to CCW0度 with the default direction.
                CadControl.Rotation rotation = CadControl.Rotation.CCW0度;
                MapInfo.Direction direction = MapInfo.Direction.Default;
                switch (cadControl.CurrentRotation)
                {
                    case CadControl.Rotation.CCW0度:    // --- ⇒ CCW90度.
                        rotation = CadControl.Rotation.CCW90度;
                        direction = MapInfo.Direction.Top;
                        break;
                    case CadControl.Rotation.CCW90度:   // CCW90度 ⇒ CCW180度.
                        rotation = CadControl.Rotation.CCW180度;
                        direction = MapInfo.Direction.Right;
                        break;
                    case CadControl.Rotation.CCW180度:  // CCW180度 ⇒ CCW270度.
                        rotation = CadControl.Rotation.CCW270度;
                        direction = MapInfo.Direction.Left;
                        break;
                    case CadControl.Rotation.CCW270度:  // CCW270度 ⇒ CCW0度.
                        rotation = CadControl.Rotation.CCW0度;
                        direction = MapInfo.Direction.Default;
                        break;
                }
                // The control, the direction indicator and the saved setting are all updated, and
                // the setting is written immediately.
                cadControl.SetRotation(rotation);
                SetMapDirection(direction);

                cadControlPrmIO.Rotation = rotation;
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// [CAD] 名称.
        /// </summary>
        /// <param name="cadControl"></param>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisiblePointName(ref CadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // Toggled from the control's current state rather than the saved flag, so the
                // saved value is realigned with what is on screen.
                cadControlPrmIO.PointName = !cadControl.ShowPointName;
                cadControl.SetShowPointName(cadControlPrmIO.PointName);

                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// [CAD] 座標情報.
        /// </summary>
        /// <param name="cadControl"></param>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisibleCoordinate(ref RoadCadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // Toggled from the saved flag. SearchPointType, set in OnGetParcelableData, is
                // passed along with the new visibility.
                cadControlPrmIO.Coordinate = !cadControlPrmIO.Coordinate;

                cadControl.SetVisibleCoordinateLayer(cadControlPrmIO.Coordinate, SearchPointType);
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// [CAD] 表示図面.
        /// </summary>
        /// <param name="cadControl"></param>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisibleXSection(ref RoadCadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // Like point names, this is toggled from the control's current state.
                cadControlPrmIO.XSection = !cadControl.VisibleXSectionAll;

                cadControl.VisibleXSectionAll = cadControlPrmIO.XSection;

                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// [CAD] 縮尺.
        /// </summary>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisibleScale(ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControlPrmIO != null)
            {
                // Flips the saved flag and passes it to SetVisibleMapScale. OnCadControlPaint
                // keeps refreshing the scale text either way.
                cadControlPrmIO.Scale = !cadControlPrmIO.Scale;

                SetVisibleMapScale(cadControlPrmIO.Scale);
                cadControlPrmIO.Write();
            }
        }

        /// <summary>
        /// [CAD] 詳細表示.
        /// </summary>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisibleDetail(ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControlPrmIO != null)
            {
                // Only the saved flag changes here; no control is updated by this method.
                cadControlPrmIO.Detail = !cadControlPrmIO.Detail;
                cadControlPrmIO.Write();
            }
        }


        /// <summary>
        /// [CAD] 背景線.
        /// </summary>
        /// <param name="cadControlPrmIO"></param>
        protected void CadControl_VisiblelBackGround(ref RoadCadControl cadControl, ref CadControlPrmIO cadControlPrmIO)
        {
            if (cadControl != null && cadControlPrmIO != null)
            {
                // Toggled from the saved flag and applied to the road control's background layer.
                cadControlPrmIO.BackGround = !cadControlPrmIO.BackGround;
                cadControl.SetVisibleBackGroundLayer( cadControlPrmIO.BackGround);
                cadControlPrmIO.Write();
            }
        }

        #endregion
        /// <summary>
        /// 図面で抽出したポイントの情報を消去します.
        /// </summary>
        protected void ClearSelectData(List<CadEntity> entList)
        {
            BaseDetailMapView instance=this.Instance as BaseDetailMapView;
            if (instance != null)
            {
                ClearSelectData(instance, entList);
            }
        }

        /// <summary>
        /// ClearSelectData.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="entList"></param>
        public static void ClearSelectData(BaseDetailMapView instance, List<CadEntity> entList)
        {
            if (instance != null)
            {
                // The selection is cleared first. It is reinitialised only when exactly one entity
                // is returned, so zero or several hits leave nothing selected.
                instance.OnClearSelectData();

                List<CadEntity> cadEntityList = instance.OnCadEntityFindAll(entList);
                if (cadEntityList != null && cadEntityList.Count == 1)
                {
                    instance.OnIntializeSelectData(cadEntityList[0]);
                }
            }
        }

        /// <summary>
        /// CadControlEntityClicked.
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        protected void CadControlEntityClicked(List<CadEntity> entList, MouseEventArgs me, Action callBack)
        {
            BaseDetailMapView instance = this.Instance as BaseDetailMapView;
            if (instance != null && entList != null)
            {
                // The popup for multiple hits is anchored to PopView and placed at the tap point
                // through SetClickPoint.
                CadControlEntityClicked(
                    instance, entList, me, callBack, IsTimered, (cadEntityList) =>
                    {
                        CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, PopView);

                        CadControlImageView.SetClickPoint(me);
                        popupMenu.Show(SetPopupMenuClick(instance.OnConvertToSelectItemDatas(cadEntityList)), CadControlImageView);
                    });
            }
        }

        /// <summary>
        /// CadControlEntityClicked.
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        /// <param name="callBack"></param>
        /// <param name="isTimered"></param>
        /// <param name="popMenuCallBack"></param>
        public static void CadControlEntityClicked(BaseDetailMapView instance, List<CadEntity> entList, MouseEventArgs me, Action callBack, bool isTimered, Action<List<CadEntity>> popMenuCallBack)
        {
            if (instance != null && entList != null)
            {
                // A null result from the instance means no action.
                List<CadEntity> cadEntityList = instance.OnCadEntityFindAll(entList);
                if (cadEntityList != null)
                {
                    // Exactly one hit is selected, and callBack runs unless the timer flag is set.
                    // Two or more hits go to popMenuCallBack. Zero hits do nothing.
                    if (cadEntityList.Count == 1)
                    {
                        if (instance.OnSetEntitySelected(cadEntityList[0]))
                        {
                            if (!isTimered)
                            {
                                callBack();
                            }
                        }
                    }
                    else
                    if (cadEntityList.Count >= 2)
                    {
                        if (popMenuCallBack != null)
                        {
                            popMenuCallBack(cadEntityList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PopupMenuItemClick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="function"></param>
        protected void PopupMenuItemClick(object sender, EventArgs e, Action function)
        {
            BaseDetailMapView instance = this.Instance as BaseDetailMapView;
            SelectItemData selectItemData = (sender as SelectItemData);
            CadEntity cadEntity = selectItemData?.Data as CadEntity;
            // Acts only when the sender is a SelectItemData carrying a CadEntity that the instance
            // accepts.
            if (instance != null && selectItemData != null && cadEntity != null)
            {
                if (instance.OnPopupMenuItemClick(cadEntity))
                {
                    // While IsTimered is true, the action is replaced by a toast.
                    if (!IsTimered)
                    {
                        if (function != null)
                        {
                            function();
                        }

                    }
                    else
                    {
                        instance.ShowToast();
                    }
                }
            }
        }

        /// <summary>
        /// PopupMenuItemClick2.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="function"></param>
        protected void PopupMenuItemClick2(object sender, EventArgs e, Action function)
        {
            BaseDetailMapView instance = this.Instance as BaseDetailMapView;
            SelectItemData selectItemData = (sender as SelectItemData);
            CadEntity cadEntity = selectItemData?.Data as CadEntity;
            if (instance != null && selectItemData != null && cadEntity != null)
            {
                if (instance.OnPopupMenuItemClick(cadEntity))
                {
                    // When not timered, function runs if IsDoWorkPopupMenuItemClicked is true and
                    // a toast is shown otherwise. When timered, function runs under the same
                    // condition and a toast is then always shown.
                    if (!IsTimered)
                    {
                        if (instance.IsDoWorkPopupMenuItemClicked)
                        {
                            if (function != null)
                            {
                                function();
                            }
                        }
                        else
                        { instance.ShowToast(); }
                    }
                    else
                    {
                        if (instance.IsDoWorkPopupMenuItemClicked)
                        {
                            if (function != null)
                            {
                                function();
                            }
                        }
                        instance.ShowToast();
                    }
                }
            }
        }

        /// <summary>
        /// ShowToast.
        /// </summary>
        protected void ShowToast()
        {
            BaseDetailMapView instance = this.Instance as BaseDetailMapView;
            if (instance != null)
                instance.ShowToast();
        }

        //[ドーナツ解析実装1-5]
        /// <summary>
        /// CadControlをクリックした時に呼ばれます.
        /// </summary>
        protected virtual void OnCacControlEntityClickedCallback()
        {
        }

        /// <summary>
        /// OnResume()_OnPause()でズームをデフォルトにする場合はsetでfalse.
        /// </summary>
        protected virtual bool SaveZoomRange { get; set; } = true;

        #endregion
    }
}
