/*
 * Builds the read-only list of calculated results for one cross section. GetData takes the edit
 * data out of the screen's logic data and runs the width calculation on its XMeasurePnts. Each
 * calculated point becomes a two-column ViewDetail row, and a header row shows the section name.
 * ReInitializeListView reruns GetData on the current ViewList so the screen can be rebuilt after
 * the data changes.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 計算結果データ一覧画面 表示データ生成。
    /// </summary>
    public class DataEditXSecWidthDataManagerResultView : BaseListView
    {
        /// <summary>
        /// -
        /// </summary>
        /// <param name="dataCenter">基本データクラス。構築時に使用。</param>
        /// <param name="data">画面情報。</param>
        public DataEditXSecWidthDataManagerResultView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // GetData writes the section name into ViewXSectionName, which exists only after this
            // call.
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.DataEditSubMenuXSection_WLData;
            LayoutType = LayoutType.Setting;
            ViewListTop = new List<BaseViewObject>();
            // Header row. Only its caption is set here; GetData fills TextData with the section
            // name.
            this.ViewXSectionName = new ViewDetail()
            {
                TextMain = Properties.Resources.CommonRoad_XSectionName,
            };
            ViewListTop.Add(ViewXSectionName);
        }

        /// <summary>
        /// xsectionの名前
        /// </summary>
        public ViewDetail ViewXSectionName { get; private set; }

        /// <summary>
        /// バックスライトテーブルの設定。
        /// データをセットする。。
        /// </summary>
        /// <param name="data">画面情報へのポインタ</param>
        /// <param name="viewList">保存先へのポインタ</param>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var pXSecWidthEditData = XSecWidthEditData.GetInstance(data);

            // Both the edit data and a target list are required. On false the list is left as it
            // was.
            if ((pXSecWidthEditData != null) && (viewList != null))
            {
                // Cleared so that a repeated call replaces the rows instead of appending to them.
                viewList.Clear();
                
                // データ生成
                AddListMain(pXSecWidthEditData, ref viewList);
                // The result of AddListMain is not checked, so the name is set and true is
                // returned even when the calculation gave no list.
                ViewXSectionName.TextData = pXSecWidthEditData.XMeasurePnts.Name;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 一覧データのトップ部分
        /// </summary>
        private static bool AddListMain(XSecWidthEditData instance, ref List<BaseViewObject> viewList)
        {
            var xSecWidthCalc = new XSecWidthCalc(instance.DataCenter);
            // The calculation runs anew on every GetData call; nothing is cached between
            // refreshes.
            List<XMsrResult> resultList = xSecWidthCalc.CalcXSec(instance.XMeasurePnts);

            if (resultList != null)
            {
                foreach (XMsrResult result in resultList)
                {
                    string pointDes = string.Empty;

                    //幅[m]
                    //地盤高更正[m]
                    //設計クロス高[m]
                    //杭従高[m]
                    if (result.HeightStake != Distance.DataEmpty)
                    {
                        // With a stake height the row has four lines: width, ground height, ground
                        // height plus stake height, and stake height. For example, Height 1.20 and
                        // HeightStake 0.30 show 1.20, 1.50 and 0.30.
                        pointDes = string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}\r\n{6}:{7}",
                            Properties.Resources.RoadRef_Width, AppResources.ToString(result.Length),
                            Properties.Resources.DataEditXSecWidth_DetailHeightgrnd, AppResources.ToString(result.Height),
                            Properties.Resources.DataEditXSecWidth_DetailHgtStake, AppResources.ToString(result.Height + result.HeightStake),
                            Properties.Resources.DataEditXSecWidth_DetailStakeHeight, AppResources.ToString(result.HeightStake)
                            );
                    }
                    else
                    {
                        // Without a stake height the stake line is left out, and the third line
                        // repeats Height unchanged.
                        pointDes = string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}",
                            Properties.Resources.RoadRef_Width, AppResources.ToString(result.Length),
                            Properties.Resources.DataEditXSecWidth_DetailHeightgrnd, AppResources.ToString(result.Height),
                            Properties.Resources.DataEditXSecWidth_DetailHgtStake, AppResources.ToString(result.Height)
                            );
                    }

                    var view = new ViewDetail(result.PointName, pointDes);

                    // The description gets twice the layout weight of the point name.
                    view.TextMainWeight = 2f;
                    view.TextDataWeight = 4f;

                    viewList.Add(view);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        public bool ReInitializeListView()
        {
            // ViewList is passed by ref, and GetData clears and refills that same list. The
            // assignment stores the result back.
            List<BaseViewObject> viewList = ViewList;
            if (GetData(LogicData, ref viewList))
            {
                ViewList = viewList;
                return true;
            }

            return false;
        }
    }
}
