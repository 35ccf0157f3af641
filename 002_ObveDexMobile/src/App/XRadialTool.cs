using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射)測量の補助
    /// </summary>
    /// <remarks>
    /// Finds the coordinate stored for a measured point or pole from its observation (the TS one
    /// when there is one, else the GNSS one; an ID of 0 or none means no observation).
    /// </remarks>
    public class XRadialTool
    {
        public XRadialTool(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        public DataCenter DataCenter { get; private set; }

        public SurveyCoordinate SearchSurveyCoordinateFromRawID(int? tsRawID, int? gpsRawID)
        {
            return SearchSurveyCoordinateFromRawID(this.DataCenter, tsRawID, gpsRawID);
        }

        /// <returns>座標 (観測がない、または座標がないときnull)</returns>
        public static SurveyCoordinate SearchSurveyCoordinateFromRawID(DataCenter dataCenter, int? tsRawID, int? gpsRawID)
        {
            if (dataCenter == null)
            {
                return null;
            }
            if (tsRawID.HasValue && tsRawID.Value > 0)
            {
                return CoordinateControl.SearchCoordinateByTSRawDataID(dataCenter, tsRawID.Value);
            }
            if (gpsRawID.HasValue && gpsRawID.Value > 0)
            {
                return CoordinateControl.SearchCoordinateByGNSSRawDataID(dataCenter, gpsRawID.Value);
            }
            return null;
        }

        /// <summary>
        /// 計測点の標尺を取得する (ないときnull)
        /// </summary>
        public List<XRadialMeasurePole> GetXRadialMeasurePoleList(XRadialMeasurePnt pnt)
        {
            return XRadialMeasureControl.GetXRadialMeasurePoleListFromDB(this.DataCenter, pnt.XRadialMeasurePntID);
        }
    }
}
