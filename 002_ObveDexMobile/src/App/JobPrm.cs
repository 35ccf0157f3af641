/*
 * Reads and writes the job creation settings as named values under one settings key, each with a
 * fixed default, and passes the point prefix set on to RoadInfoPrmIO. JobLogic.InitializeJobPrm
 * calls Read through ref parameters, so every argument is overwritten.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 追加ジョブ設定ビューの設定.<br />
    /// 追加ジョブ設定ビューで使用する設定の入出力を行う
    /// </summary>
    internal class JobPrm
    {
        /// <summary>
        /// These are the defaults passed to RegistryMgr for each value. MapScale 1.0 means no scale
        /// factor, and UseCRCorrection defaults to true.
        /// </summary>
        private class DefaultValue
        {
            public static readonly JobType JobType = JobType.Muramasa;
            public static readonly Distance MapScale = (Distance)1.0;
            public static readonly bool UseProjectionCorrection = false;
            public static readonly bool UseCRCorrection = true;
            public static readonly PointDspStyle PointDspStyle = PointDspStyle.NO_AddDist;
        }

        /// <summary>
        /// Read and Write use these same key and value names, so renaming one affects both
        /// directions.
        /// </summary>
        private const string JobInfoKey = "App\\Data\\JobInfo";
        private const string JobTypeEnt = "JobType";
        private const string JobPathEnt = "JobPath";
        private const string XmlFullPathEnt = "XmlPath";
        private const string MapScaleEnt = "MapScale";
        private const string UseProjectionCorrectionEnt = "UseProjectionCorrection";
        private const string UseCRCorrectionEnt = "UseCRCorrection";
        private const string PointDspStyleEnt = "PointDspStyle";

        public static void Read(ref JobType jobType, ref string jobPath, ref string xmlFullPath, ref Distance mapScale, ref bool useProjectionCorrection, ref bool useCRCorrection, ref PointDspStyle pointDspStyle, ref PointPrefixInfo pointPrefixInfo)
        {
            // Job type, scale, corrections and display style all use the DefaultValue entries as
            // their defaults.
            jobType = RegistryMgr.GetValue<JobType>(JobInfoKey, JobTypeEnt, DefaultValue.JobType);
            // The two path values use the caller's incoming value as their default rather than a
            // DefaultValue entry.
            jobPath = RegistryMgr.GetValue<string>(JobInfoKey, JobPathEnt, jobPath);
            xmlFullPath = RegistryMgr.GetValue<string>(JobInfoKey, XmlFullPathEnt, xmlFullPath);
            mapScale = RegistryMgr.GetValue<Distance>(JobInfoKey, MapScaleEnt, DefaultValue.MapScale);
            useProjectionCorrection = RegistryMgr.GetValue<bool>(JobInfoKey, UseProjectionCorrectionEnt, DefaultValue.UseProjectionCorrection);
            useCRCorrection = RegistryMgr.GetValue<bool>(JobInfoKey, UseCRCorrectionEnt, DefaultValue.UseCRCorrection);
            pointDspStyle = RegistryMgr.GetValue<PointDspStyle>(JobInfoKey, PointDspStyleEnt, DefaultValue.PointDspStyle);
            // The incoming pointPrefixInfo is not read; it is replaced by the set that
            // RoadInfoPrmIO loads.
            pointPrefixInfo = RoadInfoPrmIO.Read();
        }

        public static void Write(JobType jobType, string jobPath, string xmlFullPath, Distance mapScale, bool useProjectionCorrection, bool useCRCorrection, PointDspStyle pointDspStyle, PointPrefixInfo pointPrefixInfo)
        {

            RegistryMgr.SetValue<JobType>(JobInfoKey, JobTypeEnt, jobType, DefaultValue.JobType);
            // Unlike the other values, the two paths are written without a default argument.
            RegistryMgr.SetValue<string>(JobInfoKey, JobPathEnt, jobPath);
            RegistryMgr.SetValue<string>(JobInfoKey, XmlFullPathEnt, xmlFullPath);
            RegistryMgr.SetValue<Distance>(JobInfoKey, MapScaleEnt, mapScale, DefaultValue.MapScale);
            RegistryMgr.SetValue<bool>(JobInfoKey, UseProjectionCorrectionEnt, useProjectionCorrection, DefaultValue.UseProjectionCorrection);
            RegistryMgr.SetValue<bool>(JobInfoKey, UseCRCorrectionEnt, useCRCorrection, DefaultValue.UseCRCorrection);
            RegistryMgr.SetValue<PointDspStyle>(JobInfoKey, PointDspStyleEnt, pointDspStyle, DefaultValue.PointDspStyle);
            // The prefixes go to RoadInfoPrmIO's own key. A null set is written nowhere there.
            RoadInfoPrmIO.Write(pointPrefixInfo);
        }

        public static void WriteMapScale(Distance mapScale)
        {
            // Writes only the scale, and without the default argument that Write passes.
            RegistryMgr.SetValue<Distance>(JobInfoKey, MapScaleEnt, mapScale);
        }
    }
}
