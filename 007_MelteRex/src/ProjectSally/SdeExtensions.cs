using System.Windows;
using System.Windows.Media.Media3D;
using Brimeto.Sde;

namespace ProjectSally
{
    /// <summary>
    /// Each overload applies to every scan when setting values, but reads them only from the first
    /// scan.
    /// </summary>
    internal static class SdeExtensions
    {
        /// <summary>
        /// CloudIdからファイル名を取得
        /// </summary>
        /// <param name="cloudId">CloudID</param>
        /// <returns>ファイル名</returns>
		public static string GetFilePath(this CloudId cloudId)
        {
            return cloudId.ScanList[0].FilePath;
        }
        /// <summary>
        /// Cloudからファイル名を取得
        /// </summary>
        /// <param name="cloud">cloud</param>
        /// <returns>ファイル名</returns>
		public static string GetFilePath(this Cloud cloud)
        {
            return cloud.ScanList[0].FilePath;
        }

        /// <summary>
        /// StationPosionをセットする
        /// </summary>
        /// <param name="cloudId">CloudID</param>
        /// <param name="position">ステーション位置</param>
		public static void SetPositionInMeter(this CloudId cloudId, Point3D position)
        {
            foreach (var item in cloudId.ScanList)
                item.PositionInMeter = position;
        }

        /// <summary>
        /// StationPosionをセットする
        /// </summary>
        /// <param name="cloud">CloudID</param>
        /// <param name="position">ステーション位置</param>
		public static void SetPositionInMeter(this Cloud cloud, Point3D position)
        {
            foreach (var item in cloud.ScanList)
                item.PositionInMeter = position;
        }

        /// <summary>
        /// スキャンの座標系をセットする
        /// </summary>
        /// <param name="cloudId">CloudID</param>
        /// <param name="orientation">座標系</param>
        public static void SetOrientation(this CloudId cloudId, ScanId.CoordinateSystem orientation)
        {
            foreach (var item in cloudId.ScanList)
                item.Orientation = orientation;
        }

        /// <summary>
        /// スキャンの座標系をセットする
        /// </summary>
        /// <param name="cloud">CloudID</param>
        /// <param name="orientation">座標系</param>
        public static void SetOrientation(this Cloud cloud, ScanId.CoordinateSystem orientation)
        {
            foreach (var item in cloud.ScanList)
                item.Orientation = orientation;
        }

        /// <summary>
        /// CloudIdからスキャンの座標系を取得する
        /// </summary>
        /// <param name="cloudId">CloudID</param>
        /// <returns>スキャンの座標系</returns>
		public static ScanId.CoordinateSystem GetOrientation(this CloudId cloudId)
        {
            return cloudId.ScanList[0].Orientation;
        }

        /// <summary>
        /// Cloudからスキャンの座標系を取得する
        /// </summary>
        /// <param name="cloud">CloudID</param>
        /// <returns>スキャンの座標系</returns>
		public static ScanId.CoordinateSystem GetOrientation(this Cloud cloud)
        {
            return cloud.ScanList[0].Orientation;
        }
    }
}
