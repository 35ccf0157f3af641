/*
 * Writes one as-built result to the observation log as a data block holding the design point, the
 * measured point and their N, E, Z difference. A heading block is opened only when LogCompare
 * reports that the road conditions differ from the last logged ones. That heading stays open
 * across later points until LogEnd closes it.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形観測のログ記録。道路参照点のログと同じく、道路の条件が変わったときだけ見出しのブロックを開きます。
    /// </summary>
    public class SurveyAsBuiltLogRecordTool
    {
        /// <summary>
        /// 出来形の 1 点（設計点・実測点・差）を記録する
        /// </summary>
        public static bool LogWrite(StakeoutRoadPointLogic data)
        {
            if (data == null || data.DataCenter == null || data.StakeoutInfo == null || data.StakeoutInfo.MeasureCoordinate == null)
            {
                return false;
            }
            LogRecord log = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
            // On a change, an open heading (BPEPWrite) is closed first. The new conditions are
            // stored in LogCompare before the new heading is written, so the next call with the
            // same conditions skips this branch.
            if (!data.LogCompare.CompareData(data))
            {
                if (data.LogCompare.BPEPWrite)
                {
                    log.LogEnd();
                }
                data.LogCompare.SetData(data);
                log.LogOutBPEP(data.DataCenter, TagNo.SvyAsBuiltCalc);
            }

            StakeoutInfo info = data.StakeoutInfo;
            Coordinate diff = SurveyAsBuiltMeasureGNSSView.CalcDiff(info);
            log.LogStart(TagNo.SvyAsBuiltData);
            log.LogOutCoord(info.TargetCoordinate.PointName, info.TargetCoordinate.Coordinate, AtrNo.CogoRefPt_CP, AtrNo.CogoRefPt_CPN, AtrNo.CogoRefPt_CPE, AtrNo.CogoRefPt_CPZ);
            log.LogOutCoord(info.MeasureCoordinate.PointName, info.MeasureCoordinate.Coordinate, AtrNo.Coord_Point, AtrNo.Coord_N, AtrNo.Coord_E, AtrNo.Coord_Z);
            log.LogOutValue(AtrNo.StkData_dN, diff.N);
            log.LogOutValue(AtrNo.StkData_dE, diff.E);
            log.LogOutValue(AtrNo.StkData_dZ, diff.Z);
            log.LogEnd();
            return true;
        }

        /// <summary>
        /// 開いている見出しのブロックを閉じる
        /// </summary>
        public static void LogEnd(StakeoutRoadPointLogic data)
        {
            SurveyRoadRoadRefLogRecordTool.LogEnd(data);
        }
    }
}
