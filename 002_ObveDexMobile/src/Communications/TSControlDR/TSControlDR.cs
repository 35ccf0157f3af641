/*
 * Total-station settings and readings: tilt correction, measure mode, target, guide light, and
 * angle and distance data structs.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Communications.TSControlDR
{
    public enum TsTiltCorrType
    {
        OFF = 0,
        TCR_SINGLE = 1,
        TCR_DUAL = 2
    }

    /// <summary>
    /// Numbering starts at 1, so default(TsMsrMode) is 0, which no member names; MSR_TRACE and
    /// MSR_TRACKING alias MSR_TRACING (3).
    /// </summary>
    public enum TsMsrMode
    {
        MSR_ACCURATE = 1,
        MSR_NORMAL = 2,
        Msr_Normal = MSR_NORMAL,
        MSR_TRACING = 3,
        MSR_TRACE = MSR_TRACING,
        MSR_TRACKING = MSR_TRACING,
        MSR_RAPID = 4,
        MSR_SIGNAL_CHECK = 5,
        MSR_INDEF = 6
    }

    /// <summary>
    /// PRISM, Prism and TARGET_Pr1 all equal TARGET_PR (0); DR is 1, and TARGET_Seesheet equals
    /// TARGET_RS (2).
    /// </summary>
    public enum TsMsrTargetType
    {
        TARGET_PR = 0,
        PRISM = TARGET_PR,
        Prism = TARGET_PR,
        TARGET_Pr1 = TARGET_PR,
        TARGET_DR = 1,
        DR = TARGET_DR,
        TARGET_RS = 2,
        TARGET_Seesheet = TARGET_RS
    }

    public enum TsLumiguideSwitch
    {
        OFF = 0,
        TS_LUMI_OFF = OFF,
        ON_NORMAL = 1,
        ON_FAST = 2,
        ON_VERYFAST = 3,
        ON_SLOW = 4
    }

	public struct TsAngleData
    {
		public Angle HA;
		public Angle VA;
    }

	public struct TsMeasureDistData
    {
		public Distance SD;
		public Distance aveSD;
		public Angle HA;
		public Angle VA;
    }

    public struct TsMeasureDistStatus
    {
        public bool Measuring;
        public bool HasDistData;
    }
}
