/*
 * Confirmation and input screen for the slope distance to the cylinder surface. The field starts
 * from the surface shot's slope distance. DoWork writes the entered value back into TSRawData1 of
 * the same BasicMeasureOffsetLogic object, so the later center calculation reads the edited
 * distance.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 円柱オフセット 円柱の面までの斜距離の確認・入力画面。
    /// 面の観測で距離が測れなかったときは、ここで入力した斜距離を面の観測（TSRawData1）に使います。
    /// </summary>
    public class BasicMeasureCylinderSDView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">オフセット観測のデータ</param>
        public BasicMeasureCylinderSDView(BasicMeasureOffsetLogic data)
        {
            this.Data = data;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetCylinderMeasureRefTitle;

            // Null data starts the field empty instead of failing.
            this.ViewSD = new ViewDistance((data != null) ? data.TSRawData1.SlopeDistance : Distance.DataEmpty);
            this.ViewSD.TextMain = Properties.Resources.BasicMeasureOffsetCylinder_OffsetSD;
            this.ViewSD.IsGoneIcon = true;
        }

        private BasicMeasureOffsetLogic Data { get; set; }

        /// <summary>
        /// 面までの斜距離
        /// </summary>
        public ViewDistance ViewSD { get; private set; }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Cleared first so that re-initialising the view does not add the field and help text
            // twice.
            list.Clear();
            list.Add(this.ViewSD);
            ListTool.AddHelpMessage(Properties.Resources.BasicMeasureHelpMessage_OffsetCylinderSD, ref list);
        }

        /// <summary>
        /// 入力された斜距離を面の観測に設定する
        /// </summary>
        /// <returns>true:正の斜距離が入力されている</returns>
        public bool DoWork()
        {
            Distance sd = this.ViewSD.Item;
            // Rejects null data, an empty, zero or negative distance, and a surface shot without a
            // vertical angle, which CalcCylinderOffset would refuse anyway.
            if (this.Data == null || !sd.HasValue || (double)sd <= 0.0 || !this.Data.TSRawData1.VerticalAngle.HasValue)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputData);
                return false;
            }
            this.Data.TSRawData1.SetSlopeDistance(sd);
            return true;
        }
    }
}
