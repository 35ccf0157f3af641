/*
 * Reuses the SDR raw export, but sets the loop-break and data flags before the base header logic
 * runs. Adds one record per selected coordinate.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Xml;

namespace ObveDex.Mobile.DataExchange
{
    class SDRCoordState : SDRRawState
    {
        protected override int CreateHeaderRecordString(ref List<string> stringList, XmlReader reader)
        {
            IsLoopBreak = true;
            BellerioRawState.IsExsitData = true;
            return base.CreateHeaderRecordString(ref stringList, reader);
        }

        /// <summary>
        /// Builds one 08KI record per coordinate from the filtered list. A null list raises
        /// ERR_NODATA, while an empty list yields no records and no error.
        /// </summary>
        public void CreateCoordListString(DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            List<DbCoordinate> coordinateList = APACoordState.GetCoordinateList(param.DataCenter, param.ExportFilter);
            if (coordinateList != null)
            {
                foreach (var coordinate in coordinateList)
                {
                    string radialMeasurementRecordString = Create08KIRecordString(coordinate);
                    stringList.Add(radialMeasurementRecordString);
                }
                return;
            }
            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
        }
    }
}
