using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断観測点の種類（DBManager.XMsrPointTypeT と同じビット）
    /// </summary>
    public enum SurveyPointType
    {
        /// <summary>中心点</summary>
        Center = XMsrPointTypeT.CenterPoint,
        /// <summary>前の点</summary>
        PrevPoint = XMsrPointTypeT.PrevPoint,
        /// <summary>幅杭点</summary>
        WidthPoint = XMsrPointTypeT.WidthPoint,
        /// <summary>主要変化点</summary>
        MainTurning = XMsrPointTypeT.ChangePoint,
        /// <summary>水準点</summary>
        BM = XMsrPointTypeT.BMPoint,
    }
}
