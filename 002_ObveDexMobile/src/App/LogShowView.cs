/*
 * A view with no content. The constructor, which does not use its DataCenter argument, sets an
 * empty BaseViewObject list and the Normal layout. OnInitialzeView does nothing.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class LogShowView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogShowView(DataCenter dataCenter)
        {
            //ビューを初期化
            this.Initialize();
        }


        #region 初期化関数

        /// <summary>
        /// Loadで使われるメソッド
        /// </summary>
        public override void OnInitialzeView() { }

        #endregion


        /// <summary>
        /// ビューを初期化
        /// </summary>
        private void Initialize()
        {            
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;            
        }
    }
}
