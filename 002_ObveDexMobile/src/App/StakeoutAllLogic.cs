/*
 * Bundles the five stakeout-mode logic objects so they can travel as one argument to the stakeout
 * result saving and logging code. Those are angle-distance, corner cut, division, offset and road
 * point. That code picks the object that matches the stakeout type. Each property is assigned only
 * in the public constructor and has a private setter, so the set is fixed once built. Any of them
 * may be null, and some readers, such as SetDefaultPointName, check for that.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Stakeoutの詳細情報を持つクラス
    /// </summary>
    public class StakeoutAllLogic
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private StakeoutAllLogic()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stakeoutAngleDistanceLogic">角度距離杭打ちデータ</param>
        /// <param name="stakeoutCornerLogic">コーナーカット杭打ちデータ</param>
        /// <param name="stakeoutDivisionLogic">等分割杭打ちデータ</param>
        /// <param name="stakeoutOffsetLogic">オフセット杭打ちデータ</param>
        /// <param name="stakeoutRoadPointLogic">路線杭打ちデータ</param>
        public StakeoutAllLogic(StakeoutAngleDistanceLogic stakeoutAngleDistanceLogic,
            StakeoutCornerLogic stakeoutCornerLogic,
            BaseStakeoutDivisionLogic stakeoutDivisionLogic,
            BaseStakeoutOffsetLogic stakeoutOffsetLogic,
            StakeoutRoadPointLogic stakeoutRoadPointLogic)
        {
            // The arguments are stored as given, with no null checks, so callers and this holder
            // share the same logic objects and later changes to them are visible here.
            this.StakeoutAngleDistanceLogic = stakeoutAngleDistanceLogic;
            this.StakeoutCornerLogic = stakeoutCornerLogic;
            this.StakeoutDivisionLogic = stakeoutDivisionLogic;
            this.StakeoutOffsetLogic = stakeoutOffsetLogic;
            this.StakeoutRoadPointLogic = stakeoutRoadPointLogic;
        }

        /// <summary>
        /// 角度距離杭打ちデータ
        /// </summary>
        public StakeoutAngleDistanceLogic StakeoutAngleDistanceLogic
        {
            get;
            private set;
        }

        /// <summary>
        /// コーナーカット杭打ちデータ
        /// </summary>
        public StakeoutCornerLogic StakeoutCornerLogic
        {
            get;
            private set;
        }

        /// <summary>
        /// 等分割杭打ちデータ
        /// </summary>
        public BaseStakeoutDivisionLogic StakeoutDivisionLogic
        {
            get; 
            private set;
        }

        /// <summary>
        /// オフセット杭打ちデータ
        /// </summary>
        public BaseStakeoutOffsetLogic StakeoutOffsetLogic
        {
            get;
            private set;
        }

        /// <summary>
        /// 路線杭打ちデータ
        /// </summary>
        public StakeoutRoadPointLogic StakeoutRoadPointLogic
        {
            get;
            private set;
        }
    }
}
