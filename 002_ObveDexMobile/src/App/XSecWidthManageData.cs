using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭測量の測点管理データ
    /// </summary>
    /// <remarks>
    /// The stations of the width survey shown for management, the station being added or edited
    /// and how (XSectionManageType).
    /// </remarks>
    public class XSecWidthManageData : BaseLogicData
    {
        public XSecWidthManageData(DataCenter dataCenter)
            : base(dataCenter)
        {
            this.XMeasurePnts = new XMeasurePnts();
            this.XSectionManageType = XSectionManageType.New;
        }

        /// <summary>
        /// 測点一覧
        /// </summary>
        public List<XMeasurePnts> ListPnts { get; set; }

        /// <summary>
        /// 追加・編集する測点
        /// </summary>
        public XMeasurePnts XMeasurePnts { get; set; }

        /// <summary>
        /// 追加か編集か
        /// </summary>
        public XSectionManageType XSectionManageType { get; set; }

        /// <summary>
        /// 観測の流れで測点管理データを一時保持しているか（false はデータ編集から開いたとき）
        /// </summary>
        public bool Flag { get; set; }

        /// <summary>
        /// 追加する測点を新しく用意する
        /// </summary>
        public void InitXMeasurePntsData()
        {
            this.XMeasurePnts = new XMeasurePnts();
        }

        public static XSecWidthManageData GetInstance(BaseLogicData data)
        {
            return data as XSecWidthManageData;
        }

        /// <summary>
        /// 気温・気圧の設定値
        /// </summary>
        public void ReadTempPressPrm(out Temperature temperature, out Pressure pressure)
        {
            BaseMeasure.ReadTempPressPrm(out temperature, out pressure);
        }
    }
}
