/*
 * Data input step for the two-circle intersection calculation. It wraps
 * GlobalData.CogoIntersectionLogic in a view. When DoWork succeeds, it passes the view's
 * CoordCalcs to the shared coordinate logic in the two-circle intersection mode, sets this
 * fragment as the return page, and opens the result tabs.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 交点座標計算（基線2円）データ入力フラグメント
    /// </summary>
    public class CogoIntersection2CFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is given the shared intersection logic itself, with no cast.
            return new CogoIntersection2CView(GlobalData.CogoIntersectionLogic);
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定ボタン
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                CogoIntersection2CView view = Instance as CogoIntersection2CView;
                // The `&&` makes sure DoWork is called only when Instance is the expected view
                // type.
                if (view != null && view.DoWork())
                {
                    // 座標計算ロジックの初期化
                    GlobalData.CogoLogic.SetCoordCalc(view.CoordCalcs, CogoLogic.CogoType.CALCMODE_INTERSECTION_2C);
                    // Recording this fragment as BackPageType makes the save fragment come back
                    // here after the result is recorded.
                    GlobalData.CogoLogic.BackPageType = typeof(CogoIntersection2CFragment);
                    StartFragment(typeof(CogoResultTabFragment));
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
