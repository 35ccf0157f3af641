using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// JOB設定始点/終点点選択・路線シミュレーションアビューです。
    /// </summary>
    /// <seealso cref="BaseCoordSelectView" />
    public class CoordSelectNoSearchListView : BaseCoordSelectListView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordSelectNoSearchListView"/> class.
        /// </summary>
        /// <param name="dataCenter">The Data center.</param>
        public CoordSelectNoSearchListView(DataCenter dataCenter) : base(dataCenter)
        {
            // Lists every point category, and the search filter is turned off for this screen.
            SearchPointType = CoordSelectModule.Type.AllPoint; 
            IsUseSearchFilter = false;
        }

        #region <View>

        /// <summary>
        /// 座標データを画面に表示する際のフォーマット処理を行います。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        protected override string ToStringCoordinate(CoordinateAllList item, CoordinateResources prm)
        {
            return GetStringCoordinate(item, prm);
        }
        #endregion

        /// <summary>
        /// optionメニュー項目（メニュアイテム／サブメニュアイテム）の集合
        /// </summary>
        override public List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Returning null means this list view offers no option menu entries.
                return null;
            }
        }
    }
}
