/*
 * Provides the rotation tab that turns the total station toward an entered survey coordinate.
 * Rotate takes the coordinate from ViewCoordinate, validates it against the current station with
 * CheckInputData, and requires a connected instrument. It then reads the current target set and
 * passes the station, the coordinate and the total target height to TSControl.TurnTo on a worker
 * thread. Only validation failures and a failed turn show a warning; a missing or disconnected
 * instrument returns false silently.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;
using System.Windows;

#endregion

namespace ObveDex.Mobile.App
{
    public class UtilityRotateCoordinateView : BaseReferencePositionView
    {
        #region == コンストラクタ ==

        public UtilityRotateCoordinateView(DataCenter dataCenter, TSControl tsControl)
        {
            TSControl = tsControl;
            DataCenter = dataCenter;
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            // タイトル
            ViewTitle = Resources.CadControl_Rotation;

            // 座標
            ViewCoordinate = new ViewSurveyCoordinate();
            ViewCoordinate.TextMain = Resources.CommonDetail_TargetCoord;
            ViewList.Add(ViewCoordinate);
           
            // Coordinate starts as an empty SurveyCoordinate, so OnGetViewData always passes a
            // non-null value to GetViewData.
            Coordinate = new SurveyCoordinate();
        }

        #endregion

        private DataCenter DataCenter { get; set; }

        private TSControl TSControl { get; set; }

        /// <summary>
        /// 入力された座標値
        /// </summary>
        private SurveyCoordinate Coordinate { get; set; }

        #region Property

        public ViewSurveyCoordinate ViewCoordinate { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityRotateTab_Coord; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        #region == 回転 ==

        public async Task<bool> Rotate()
        {
            TargetSetData targetSet;
            // When no point has been entered, data stays null, and CheckInputData reports the
            // missing point.
            var data = ViewCoordinate.Item;

            GetViewData(ref data);

            // Validation runs before the connection test, so input warnings appear even when the
            // instrument is disconnected.
            if ((!CheckInputData(DataCenter, data)) || (TSControl == null) || (TSControl.ConnectionState != TSControl.TConnectionState.Connected))
            {
                return false;
            }

            // The current target set supplies HeightTargetTotal, which TurnTo receives together
            // with the station and coordinate.
            targetSet = TargetSetReg.ReadCurrent(); // ターゲットセットを読み取る

            if ((!(await Task.Run(() => { return TSControl.TurnTo(DataCenter.CurrentStation, data.Coordinate, targetSet.HeightTargetTotal, true); })))) //'true':加算
            {
                MesBox.ShowWarning(Resources.CommonMessage_FailedRotate);
                return false;
            }

            return true;
        }

        /// <summary>
        /// データチェック(OKならtrue)
        /// </summary>
        private static bool CheckInputData(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            // The checks run in a fixed order: station setup, then a missing point, then missing
            // 2D coordinates, then the StakeoutTools check. The first failure stops the rest. Each
            // of the first three shows its own warning here; the last adds no message of its own.
            if ((dataCenter != null) && (!dataCenter.CurrentStation.SetupDone))
            {
                MesBox.ShowWarning(Resources.CommonMessage_StationSetup);
                return false;
            }

            if (coordinate == null)
            {
                MesBox.ShowWarning(Resources.DataEditFormCtrlMessage_SelectPoint);
                return false;
            }

            if (!coordinate.IsExist2D())
            {
                MesBox.ShowWarning(Resources.CommonMessage_NotCoordData);
                return false;
            }

            if (!StakeoutTools.CheckSelectCoord(coordinate, dataCenter.CurrentStation))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null argument is left null. A non-null argument is replaced by ViewCoordinate.Item.
        /// </summary>
        private void GetViewData(ref SurveyCoordinate data)
        {
            if (data != null)
            {
                data = ViewCoordinate.Item;
            }
        }

        public override void OnGetViewData()
        {
            var data = Coordinate;
            GetViewData(ref data);
        }

        #endregion

        #endregion
    }
}
