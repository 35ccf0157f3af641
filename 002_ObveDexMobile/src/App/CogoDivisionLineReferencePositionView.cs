using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 比例配分  線 の結線座標をいていする
    /// </summary>
	public class CogoDivisionLineReferencePositionView : StakeoutDivisionLineReferencePositionView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected CogoDivisionLineReferencePositionView()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="data">比例配分の線設定位置情報</param>
		public CogoDivisionLineReferencePositionView(StakeoutDivisionLineLogic data) : base(data)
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
