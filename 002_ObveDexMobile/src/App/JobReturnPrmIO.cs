/*
 * Saves and restores the state needed to resume a job: job name, horizontal-angle offset, station
 * and its control/BM option, selected road and cross-section indexes, and surface IDs. All of
 * these are stored as values under one registry path through RegistryMgr and RegistryAngle. Read
 * loads every value, using defaults for missing ones, and Write saves the current properties
 * through the static per-item writers, which callers can also use to update one item on its own.
 * Clear overwrites every value with its default. ClearStation reads first, so only the
 * station-related values are reset.
 */
using Brimeto.Ssi.Interfaces;

namespace ObveDex.Mobile.App
{
    public class JobReturnPrmIO
    {
        /// <summary>
        /// All keys live under this single path. Renaming a key constant leaves values that were
        /// already stored under the old name unread.
        /// </summary>
        private const string RootPathReg = "App\\PowerShutdown";
        private const string JogNameReg = "Jobname";
        private const string HAOffsetReg = "HAOffset";
        private const string StationIDReg = "StationID";
        private const string StationUseCPandBMReg = "StationUseCPandBM";
        private const string RoadSelectedIndexReg = "RoadSelectedIndex";
        private const string XSetTypeSelectedIndexReg = "XSetTypeSelectedIndex";
        private const string SurfacesIDReg = "SurfacesID";
        private const string SurfaceIDReg = "SurfaceID";


        /// <summary>
        /// The setters are private, so values change only through Read, Clear or ClearStation.
        /// </summary>
        public string JobName { get; private set; }
        public int StationID { get; private set; }
        public bool StationUseCPandBM { get; private set; }
        public ObveDex.Mobile.Common.Angle HAOffset { get; private set; }
        public int RoadSelectedIndex { get; private set; }
        public int XSectTypeSelectedIndex { get; private set; }
        public int SurfacesID { get; private set; }
        public int SurfaceID { get; private set; }

        public void Read()
        {
            JobName = ObveDex.Mobile.Common.RegistryMgr.GetValue<string>(RootPathReg, JogNameReg, string.Empty);
            HAOffset = ObveDex.Mobile.Common.RegistryAngle.GetValue(RootPathReg, HAOffsetReg, ObveDex.Mobile.Common.Angle.DataEmpty);
            // -1 is the default meaning no station, and the indexes and IDs below use it the same
            // way.
            StationID = ObveDex.Mobile.Common.RegistryMgr.GetValue<int>(RootPathReg, StationIDReg, -1);
            int storedValue = ObveDex.Mobile.Common.RegistryMgr.GetValue<int>(RootPathReg, StationUseCPandBMReg, 0);
            // The boolean is stored as an int. Only a stored 1 reads as true, so any other value,
            // including a missing one (default 0), gives false.
            this.StationUseCPandBM = storedValue == 1;
            this.RoadSelectedIndex = ObveDex.Mobile.Common.RegistryMgr.GetValue<int>(RootPathReg, RoadSelectedIndexReg, -1);
            this.XSectTypeSelectedIndex = ObveDex.Mobile.Common.RegistryMgr.GetValue<int>(RootPathReg, XSetTypeSelectedIndexReg, -1);
            this.SurfacesID = ObveDex.Mobile.Common.RegistryMgr.GetValue<int>(RootPathReg, SurfacesIDReg, -1);
            this.SurfaceID = ObveDex.Mobile.Common.RegistryMgr.GetValue<int>(RootPathReg, SurfaceIDReg, -1);
        }

        public void Write()
        {
            // Writes each value through the same static writers that callers use individually, so
            // the stored formats stay the same either way.
            WriteJobName(JobName);
            WriteHAOffset(this.HAOffset);
            WriteStation(StationID, StationUseCPandBM);
            WriteRoadSelectedIndex(this.RoadSelectedIndex);
            WriteXSectTypeSelectedIndex(this.XSectTypeSelectedIndex);
            WriteSurface(this.SurfacesID, this.SurfaceID);
        }

        public static void WriteJobName(string jobName)
        {
            ObveDex.Mobile.Common.RegistryMgr.SetValue<string>(RootPathReg, JogNameReg, jobName);
        }

        public static void WriteHAOffset(ObveDex.Mobile.Common.Angle haOffset)
        {
            ObveDex.Mobile.Common.RegistryAngle.SetValue(RootPathReg, HAOffsetReg, haOffset);
        }

        public static void WriteStation(int stationID, bool useControlAndBMPoint)
        {
            ObveDex.Mobile.Common.RegistryMgr.SetValue<int>(RootPathReg, StationIDReg, stationID);
            // Stores true as 1 and false as 0, which matches the ==1 test in Read.
            int storedValue = useControlAndBMPoint == true ? 1 : 0;
            ObveDex.Mobile.Common.RegistryMgr.SetValue<int>(RootPathReg, StationUseCPandBMReg, storedValue);
        }

        public static void WriteRoadSelectedIndex(int roadSelectedIndex)
        {
            ObveDex.Mobile.Common.RegistryMgr.SetValue<int>(RootPathReg, RoadSelectedIndexReg, roadSelectedIndex);
        }

        public static void WriteXSectTypeSelectedIndex(int roadXSectTypeSelectedIndex)
        {
            ObveDex.Mobile.Common.RegistryMgr.SetValue<int>(RootPathReg, XSetTypeSelectedIndexReg, roadXSectTypeSelectedIndex);
        }

        /// <summary>
        /// サーフェス情報の書き込み
        /// </summary>
        /// <param name="surfacesID"></param>
        /// <param name="surfaceID"></param>
        public static void WriteSurface(int surfacesID, int surfaceID)
        {
            ObveDex.Mobile.Common.RegistryMgr.SetValue<int>(RootPathReg, SurfacesIDReg, surfacesID, -1);
            ObveDex.Mobile.Common.RegistryMgr.SetValue<int>(RootPathReg, SurfaceIDReg, surfaceID, -1);
        }

        public static void Clear()
        {
            // Builds a throwaway instance holding defaults and writes it, so every key is
            // overwritten rather than removed.
            JobReturnPrmIO tmp = new JobReturnPrmIO();

            tmp.JobName = string.Empty;
            tmp.HAOffset = ObveDex.Mobile.Common.Angle.DataEmpty;
            tmp.StationID = -1;
            tmp.StationUseCPandBM = false;
            tmp.RoadSelectedIndex = -1;
            tmp.XSectTypeSelectedIndex = -1;
            tmp.SurfacesID = -1;
            tmp.SurfaceID = -1;

            tmp.Write();
        }

        public static void ClearStation()
        {
            JobReturnPrmIO tmp = new JobReturnPrmIO();
            // Reading first keeps the job name, road and cross-section indexes, and surface IDs as
            // they are, and only the three station values are reset before writing.
            tmp.Read();
            tmp.HAOffset = ObveDex.Mobile.Common.Angle.DataEmpty;
            tmp.StationID = -1;
            tmp.StationUseCPandBM = false;
            tmp.Write();
        }

    }
}
