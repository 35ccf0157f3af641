/*
 * Holds the state shared by the 出来形管理 back-calculation screens. The constructor builds one
 * RoadPlanXSectionData and one FormCtrlData from the given DataCenter. XSection, ComposedPoint,
 * XSectionType, WorkerType and ItemType keep no value of their own; they read and write straight
 * through to that FormCtrlData. Any view built with the same FormCtrlData therefore sees a change
 * made through this object at once. Only TargetDataList and ReDraw are stored on the object
 * itself.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 逆算用データ基底クラス
    /// </summary>
    public class BaseFormCtrlLogic
    {
        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public BaseFormCtrlLogic(DataCenter dataCenter)
        {
            // The same DataCenter feeds both data objects, so the road plan data and the
            // back-calculation data work against one shared data source.
            DataCenter = dataCenter;
            RoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
            FormCtrlData = new FormCtrlData(dataCenter);
        }

        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 路線データ
        /// </summary>
        public RoadPlanXSectionData RoadPlanXSectionData { get; set; }

        /// <summary>
        /// 逆算用データ
        /// </summary>
        public FormCtrlData FormCtrlData { get; set; }

        /// <summary>
        /// 照合点ターゲット情報
        /// </summary>
        public List<FormCtrlSetup.TargetData> TargetDataList { get; set; }

        /// <summary>
        /// 逆算対象の断面
        /// </summary>
        public XSection XSection
        {
            // Assigning here replaces the section inside FormCtrlData, not a copy, so every view
            // already holding that FormCtrlData picks up the new section.
            get { return FormCtrlData.XSection; }
            set { FormCtrlData.XSection = value; }
        }

        /// <summary>
        /// 構成点情報
        /// 構成点の場合はXSectionにNullを返却する
        /// </summary>
        public ComposedPoint ComposedPoint
        {
            // Goes through the GetComposedPoint and SetComposedPoint methods of
            // FormCtrlData.ComposedPoint rather than a field, so whatever that holder returns is
            // what callers get.
            get { return FormCtrlData.ComposedPoint.GetComposedPoint(); }
            set { FormCtrlData.ComposedPoint.SetComposedPoint(value); }
        }

        /// <summary>
        /// 逆算対象の種類
        /// </summary>
        public FormCtrlSetup.FormCtrlXSectionType XSectionType
        {
            get { return FormCtrlData.XSectionType; }
            set { FormCtrlData.XSectionType = value; }
        }

        /// <summary>
        /// 計測各情報
        /// ポイントキーにセットする断面種別
        /// </summary>
        public FormControlMeasurePoint.MeasureSectionType WorkerType
        {
            get { return FormCtrlData.WorkerType; }
            set { FormCtrlData.WorkerType = value; }
        }

        /// <summary>
        /// 出来形管理作業の計測作業種類
        /// </summary>
        public DBManager.FormCtrlItemType ItemType
        {
            get { return FormCtrlData.ItemType; }
            set { FormCtrlData.ItemType = value; }
        }


        /// <summary>
        /// 再描画させたい時
        /// </summary>
        public bool ReDraw { get; set; }
    }
}
