using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 比例配分 カーブの設定座標の選択
    /// </summary>
	public class CogoDivisionCurveReferencePositionView : StakeoutDivisionCurveReferencePositionView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected CogoDivisionCurveReferencePositionView()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="data">比例配分のカーブ設定位置情報</param>
		public CogoDivisionCurveReferencePositionView(StakeoutDivisionCurveLogic data) : base(data)
		{
		}

        /// <summary>
        /// メニューバーの設定
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
		{
			// A new empty list on each read leaves the coordinate-calculation screen without the
			// option menu entries of the stakeout base view.
			get {
				return new List<SelectItemData>();
			}
		}
	}
}
