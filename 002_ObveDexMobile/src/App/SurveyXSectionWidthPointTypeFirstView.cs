/*
 * Edits the point type, measuring direction and stake height for a setup's first foresight. The
 * form lists the cross-section name and these three inputs. Direction choices follow the
 * instrument position and are rebuilt in OnGetViewData, keeping the current choice where possible.
 * DoWork passes the three values and IsFirstPoint to SetForeSight; the normal-point subclass
 * reuses this form with IsFirstPoint false.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 据付の最初の前視点の点種・測定方向・杭高の画面
    /// </summary>
    public class SurveyXSectionWidthPointTypeFirstView : BaseSurveyXSectionWidthPointTypeView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthPointTypeFirstView(DataCenter dataCenter, XSecWidthData xSecData)
        {
            this.DataCenter = dataCenter;
            this.XSecData = xSecData;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_MeasureSettings;

            this.ViewPointType = new View_PointType();
            this.ViewDirection = new View_Direction();
            this.ViewDirection.TextMain = Properties.Resources.SurveyXSectionWidth_Direction;
            // Stake height starts at 0.
            this.ViewHeightStake = new ViewDistance((Distance)0.0);
            this.ViewHeightStake.TextMain = Properties.Resources.DataEditXSecWidth_DetailStakeHeight;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 横断幅杭測量の計測データ
        /// </summary>
        protected XSecWidthData XSecData { get; private set; }

        /// <summary>
        /// 点種
        /// </summary>
        public View_PointType ViewPointType { get; private set; }

        /// <summary>
        /// 測定方向
        /// </summary>
        public View_Direction ViewDirection { get; private set; }

        /// <summary>
        /// 杭高
        /// </summary>
        public ViewDistance ViewHeightStake { get; private set; }

        /// <summary>
        /// 据付の最初の点の画面か
        /// </summary>
        protected virtual bool IsFirstPoint
        {
            // This is passed to SetForeSight as true; the subclass returns false.
            get { return true; }
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Clearing lets the form be rebuilt on each initialization without duplicate rows.
            list.Clear();
            // Without data, the name row is left out and only the three inputs appear.
            if (this.XSecData != null)
            {
                ListTool.AddList(Properties.Resources.CommonRoad_XSectionName, this.XSecData.XMeasurePnts.Name, ref list);
            }
            // This runs before the inputs are listed, so the direction row shows choices for the
            // current instrument position.
            this.OnGetViewData();
            list.Add(this.ViewPointType);
            list.Add(this.ViewDirection);
            list.Add(this.ViewHeightStake);
        }

        /// <summary>
        /// 測定方向の選択肢を器械の位置に合わせる
        /// </summary>
        public override void OnGetViewData()
        {
            // The previous choice is kept so it can be restored after the list is rebuilt.
            Direction current = this.ViewDirection.Item;
            // Without data, the choices are those for an instrument on the cross section.
            this.ViewDirection.InitializeStackList((this.XSecData != null) ? this.XSecData.InstrumentPosition : InstrumentPosition.XSection);
            // For example, after the instrument moves, the old direction stays only if it is still
            // offered; otherwise the first option is chosen, and with no options Item stays as it
            // was.
            if (this.ViewDirection.StackList.Exists(item => item.Data is Direction d && d == current))
            {
                this.ViewDirection.Item = current;
            }
            else if (this.ViewDirection.StackList.Count > 0)
            {
                this.ViewDirection.Item = (Direction)this.ViewDirection.StackList[0].Data;
            }
        }

        /// <summary>
        /// 選んだ点種・測定方向・杭高を次の前視点に設定する
        /// </summary>
        public void DoWork()
        {
            SetForeSight(this.XSecData, this.ViewPointType.Item, this.ViewDirection.Item, this.ViewHeightStake.Item, this.IsFirstPoint);
        }
    }
}
