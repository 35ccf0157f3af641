/*
 * Shows the detail of one measured point of a surface. OnInitialzeView builds a
 * SurfaceCoordEditDetail from the SurfaceID set beforehand and hands it to the base view as
 * LogicData. GetData later finds the entry at the given index in that object's ViewList and has it
 * expand into the rows to display.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [View]三次元データ編集（座標値参照）受信データ詳細ビュー
    /// </summary>
    public class DataEditSurfaceCoordDetailView : BaseDetailView
    {
        // コンストラクタ
        public DataEditSurfaceCoordDetailView(DataCenter dataCenter)
            : base(dataCenter, null)
        {
        }

        // サーフェスID
        public int SurfaceID { get; set; }

        // 初期化
        public override void OnInitialzeView()
        {
            // インナービュー
            LogicData = new SurfaceCoordEditDetail(DataCenter, SurfaceID);

            // LogicData is created from SurfaceID before the base initialization runs, so
            // SurfaceID has to be assigned first.
            base.OnInitialzeView();
        }

        // データ取得
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // A null or differently typed logic object makes the method return false and leaves
            // viewList untouched.
            SurfaceCoordEditDetail surfaceCoordEditDetail = GetInstance(data);
            if (surfaceCoordEditDetail != null)
            {
                BaseViewObject viewObject = Util.Find(surfaceCoordEditDetail.ViewList, index);
                if (viewObject != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();

                        List<BaseViewObject> bufferViewList = new List<BaseViewObject>();
                        surfaceCoordEditDetail.SetViewCoordDetail(viewObject, ref bufferViewList);

                        viewList.AddRange(bufferViewList);
                    }

                    // True is returned when the entry exists, even if viewList is null and nothing
                    // was filled.
                    return true;
                }
            }

            return false;
        }

        // インナービュー取得
        static SurfaceCoordEditDetail GetInstance(BaseLogicData input)
        {
            if (input == null) return null;

            return input as SurfaceCoordEditDetail;
        }
    }
}
