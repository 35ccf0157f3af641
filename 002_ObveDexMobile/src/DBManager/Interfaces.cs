/*
 * Shared property sets for raw measurement records and total-station distance details; CoordID is
 * nullable, so a record may have no coordinate.
 */
using System;

namespace ObveDex.Mobile.DBManager
{
    public interface IDbRawBaseProp
    {
        int PointID { get; set; }
        DateTime MsrDate { get; set; }
        int? CoordID { get; set; }
        int StationID { get; set; }
    }

    public interface ITSMsrDistDetail
    {
        int Accuracy { get; set; }
        int TargetType { get; set; }
        ObveDex.Mobile.Common.Distance Ht { get; set; }
        ObveDex.Mobile.Common.Distance PrismConst { get; set; }
    }
}
