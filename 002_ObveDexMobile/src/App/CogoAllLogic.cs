using System.Windows;
using System.Windows.Controls;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 座標計算ですべてのLogicクラスを統括した構造体
	/// </summary>
	public class CogoAllLogic
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private CogoAllLogic()
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cogoIntersectionLogic">交点計算データ</param>
		/// <param name="angleDistanceData">方向角計算データ</param>
		/// <param name="stakeoutOffsetLogic">延長・線オフセットデータ</param>
		/// <param name="stakeoutRoadPointLogic">道路幅杭計算データ</param>
		/// <param name="stakeoutDivisionLogic">比例配分計算データ</param>
		public CogoAllLogic(CogoIntersectionLogic cogoIntersectionLogic,
			CogoAngleDistanceLogic angleDistanceData,
			BaseStakeoutOffsetLogic stakeoutOffsetLogic,
			StakeoutRoadPointLogic stakeoutRoadPointLogic,
			BaseStakeoutDivisionLogic stakeoutDivisionLogic)
		{
			// Any of the logic objects may be null; the clear and log routines check the one for
			// the chosen type before using it.
			this.CogoIntersectionLogic = cogoIntersectionLogic;

			this.CogoAngleDistanceLogic = angleDistanceData;
			this.StakeoutOffsetLogic = stakeoutOffsetLogic;
			this.StakeoutRoadPointLogic = stakeoutRoadPointLogic;
			this.StakeoutDivisionLogic = stakeoutDivisionLogic;
		}

		/// <summary>
		/// 交点計算データ
		/// </summary>
		public CogoIntersectionLogic CogoIntersectionLogic { get; private set; }

		/// <summary>
		/// 方向角計算データ
		/// </summary>
		public CogoAngleDistanceLogic CogoAngleDistanceLogic { get; private set; }
		/// <summary>
		/// 延長・線オフセットデータ
		/// </summary>
		public BaseStakeoutOffsetLogic StakeoutOffsetLogic { get; private set; }

		/// <summary>
		/// 道路幅杭計算データ
		/// </summary>
		public StakeoutRoadPointLogic StakeoutRoadPointLogic { get; private set; }

		/// <summary>
		/// 比例配分計算データ
		/// </summary>
		public BaseStakeoutDivisionLogic StakeoutDivisionLogic { get; set; }
	}
}
