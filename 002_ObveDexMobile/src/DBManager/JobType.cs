/*
 * Aliases share values: Normal and Survey are 0; InputMode and JOBTP_NORMAL are 1 (Muramasa);
 * MeasureSite is 5.
 */
namespace ObveDex.Mobile.DBManager
{
    public enum JobType
    {
        TSForm2006,
        Normal = TSForm2006,

        Muramasa,
        Control,
        Coordinate,
        GNSSRTKStakeout,
        SiteMeasure,
        MeasureSite = SiteMeasure,
        InputMode = Muramasa,
        Survey = TSForm2006,
        JOBTP_NORMAL = Muramasa,
    }
}
