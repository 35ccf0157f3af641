
/*
 * Pairs an offset position from the horizontal alignment with the station name at that position;
 * both constructors leave Name non-null, because a null name is stored as empty.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路上の位置（平面線形からの離れと、その位置の測点名）
    /// </summary>
    public class RoadPosition : DBManager.RoadCalc.OffsetHorzLine
    {
        public RoadPosition()
            : base()
        {
            Name = string.Empty;
        }

        public RoadPosition(DBManager.RoadCalc.OffsetHorzLine src, string name)
            : base(src)
        {
            Name = name ?? string.Empty;
        }

        /// <summary>
        /// 測点名
        /// </summary>
        public string Name { get; set; }
    }
}
