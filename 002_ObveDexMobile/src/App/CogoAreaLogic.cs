/*
 * Owns one vertex list for the area calculation and creates the input and result views on it. Both
 * views get the current list object itself, so vertices picked in the input view, which adds to
 * that list in place, are the ones the result view receives. Each Get call builds a new view.
 */
namespace ObveDex.Mobile.App
{
    using System.Collections.Generic;

    /// <summary>
    /// 面積計算の計算ロジック
    /// </summary>
    public class CogoAreaLogic
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public CogoAreaLogic(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            // Because this list is never null at start, the input view keeps it and never has to
            // fall back to creating its own.
            AreaMapList = new List<CogoAreaMapData>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 取得する面積マップ
        /// </summary>
        public List<CogoAreaMapData> AreaMapList { get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// 計算対象の値を取得する入力ビュー取得
        /// </summary>
        /// <returns>計算対象の値を取得する入力ビュー</returns>
        public CogoAreaInputView GetCalcAreaInputView()
        {
            return new CogoAreaInputView(DataCenter, AreaMapList);
        }


        /// <summary>
        /// 計算結果を表示する結果ビュー取得
        /// </summary>
        /// <returns>計算結果を表示する結果ビュー</returns>
        public CogoAreaResultView GetCalcAreaResultView()
        {
            // Passes whatever AreaMapList holds now, so anything set through the public setter
            // after the input view was made is what the result view sees.
            return new CogoAreaResultView(DataCenter, AreaMapList);
        }
        #endregion
    }
}
