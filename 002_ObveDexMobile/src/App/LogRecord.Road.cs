/*
 * Adds two road entry points to the log builder. The first opens a record for a tag chosen by the
 * caller. It fills that record with the road name and the centre-line element points that have the
 * smallest and largest cumulative distance, and leaves the record open for the caller. The second
 * writes a complete cross-section creation record in one step: name, chainage, time, weather,
 * crew, instrument, temperature and pressure.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路と横断の記録
    /// </summary>
    public partial class LogRecord
    {
        /// <summary>
        /// tag の記録を開き、選択中の道路の名前と始点（BP）・終点（EP）を出力する。
        /// 記録は開いたままにし、呼び出し側が LogEnd で閉じます。
        /// 始点・終点は中心線の要素点のうち累加距離が最小・最大の点です。
        /// </summary>
        public void LogOutBPEP(DataCenter dataCenter, TagNo tag)
        {
            // The record is opened before any check. So even when dataCenter is null or has no
            // elements, the caller has exactly one record to close with LogEnd.
            LogStart(tag);
            if (dataCenter == null)
            {
                return;
            }
            if (dataCenter.Horizontal != null)
            {
                LogOutValue(AtrNo.RoadPrm_RdName, dataCenter.Horizontal.Name);
            }
            // With an empty or missing element list only the road name is written, and neither BP
            // nor EP appears.
            List<DbElementPnt> elements = dataCenter.CoordinateControlList.ListEM;
            if (elements == null || elements.Count == 0)
            {
                return;
            }
            // Both start at the first element and move only on a strict comparison, so on ties the
            // earliest element wins. For example, cumulative distances 0, 120, 0, 120 make the
            // first element BP and the second EP.
            DbElementPnt bp = elements[0];
            DbElementPnt ep = elements[0];
            foreach (DbElementPnt element in elements)
            {
                // Cumulative distances are compared as double.
                if ((double)element.CumulativeDist < (double)bp.CumulativeDist)
                {
                    bp = element;
                }
                if ((double)element.CumulativeDist > (double)ep.CumulativeDist)
                {
                    ep = element;
                }
            }
            // The start and end points use their own BP/EP attribute sets rather than the generic
            // coordinate attributes, so both can sit in the same record.
            LogOutCoord(bp.PointCtrl.PointName, bp.CoordValue, AtrNo.CogoRefPt_BP, AtrNo.CogoRefPt_BPN, AtrNo.CogoRefPt_BPE, AtrNo.CogoRefPt_BPZ);
            LogOutCoord(ep.PointCtrl.PointName, ep.CoordValue, AtrNo.CogoRefPt_EP, AtrNo.CogoRefPt_EPN, AtrNo.CogoRefPt_EPE, AtrNo.CogoRefPt_EPZ);
        }

        /// <summary>
        /// 横断を作成した記録（SvyXSectionCrt）を書き込む（横断名・累加距離・天候・作業者・器械と気象）
        /// </summary>
        public void LogOutXMeasurePnts(XMeasurePnts xMeasurePnts, Temperature temperature, Pressure pressure)
        {
            // The check comes before WriteRecord, so a null cross-section writes no record at all,
            // not even one with only a timestamp.
            if (xMeasurePnts == null)
            {
                return;
            }
            WriteRecord(TagNo.SvyXSectionCrt, () =>
            {
                LogOutValue(AtrNo.SvXSec_XSectionName, xMeasurePnts.Name);
                LogOutValue(AtrNo.SvXSec_Cumulative, xMeasurePnts.CumulativeDist);
                // The creation time is the moment of logging, taken apart from the record's own
                // time attribute.
                LogOutValue(AtrNo.SvXSec_DateTime, DateTime.Now);
                // Weather code and wind scale are turned into text with the invariant culture, so
                // the digits do not depend on the device's locale.
                LogOutValue(AtrNo.SvXSec_Weather, Convert.ToString(xMeasurePnts.WeatherCode, System.Globalization.CultureInfo.InvariantCulture));
                LogOutValue(AtrNo.SvXSec_WindForce, Convert.ToString(xMeasurePnts.WindScale, System.Globalization.CultureInfo.InvariantCulture));
                LogOutValue(AtrNo.SvXSec_Model, xMeasurePnts.MachineName);
                LogOutValue(AtrNo.SvXSec_Serial, xMeasurePnts.SerialNO);
                LogOutValue(AtrNo.SvXSec_Worker, xMeasurePnts.Observer);
                LogOutValue(AtrNo.Job_Temp, temperature);
                LogOutValue(AtrNo.Job_Press, pressure);
            });
        }
    }
}
