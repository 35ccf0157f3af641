using System;
using System.IO;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// アプリケーション全体で共有する単位・丸め設定とフォルダ名。
	/// 単位と丸めは起動時や設定画面で書き換えられ、表示・入出力の全てがこれに従います。
	/// </summary>
	public static class ConstantData
	{
		#region 単位

		/// <summary>
		/// 距離の単位
		/// </summary>
		public static DistanceUnit DistanceUnit { get; set; } = DistanceUnit.Meter;

		/// <summary>
		/// 角度の単位
		/// </summary>
		public static AngleUnit AngleUnit { get; set; } = AngleUnit.DMS;

		/// <summary>
		/// 温度の単位
		/// </summary>
		public static TemperatureUnit TemperatureUnit { get; set; } = TemperatureUnit.Celsius;

		/// <summary>
		/// 気圧の単位
		/// </summary>
		public static PressureUnit PressureUnit { get; set; } = PressureUnit.HechtPascal;
		#endregion

		#region 丸め

		/// <summary>
		/// 角度の丸め（DMS・Degree は秒、Gon・Mil はその単位の刻み）
		/// </summary>
		public static double AngleRound { get; set; } = 1;

		/// <summary>
		/// 設定値保存用の DMS の丸め（秒）
		/// </summary>
		public static double AngleRoundDMS { get; set; } = 1;

		/// <summary>
		/// 座標の丸め
		/// </summary>
		public static double DistanceCoordinateRound { get; set; } = 0.001;

		/// <summary>
		/// 測距値の丸め
		/// </summary>
		public static double DistanceMeasureRound { get; set; } = 0.001;

		/// <summary>
		/// 路線の追加距離の丸め
		/// </summary>
		public static double DistanceCumulativeRound { get; set; } = 0.001;

		/// <summary>
		/// 温度の丸め
		/// </summary>
		public static double TemperatureRound { get; set; } = 0.1;

		/// <summary>
		/// 気圧の丸め
		/// </summary>
		public static double PressureRound { get; set; } = 1;
		#endregion

		#region フォルダ・ファイル

		/// <summary>
		/// アプリケーション名
		/// </summary>
		public const string ApplicationName = "SiteMeasure";

		/// <summary>
		/// ドキュメントフォルダ配下のアプリケーションフォルダ名
		/// </summary>
		public const string AppPath = "SiteMeasure";

		/// <summary>
		/// レジストリ DB のファイル名
		/// </summary>
		public const string RegistryFile = "Registry.db";

		/// <summary>
		/// ダウンロードしたファイル（ジオイド・ログ変換用 XML など）を置くフォルダ
		/// </summary>
		public static string AppDownloadPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"); }
		}

		/// <summary>
		/// レジストリ DB とバックアップを置くフォルダ（ユーザーのローカルアプリケーションデータ配下）
		/// </summary>
		public static string AppRegistryPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppPath); }
		}

		/// <summary>
		/// レジストリ DB を AppRegistryPath 配下に用意します。
		/// 既にあればそのまま、無ければドキュメントのアプリケーションフォルダにある DB をコピーします。
		/// 元の DB も無い場合は、新しく作られる場所として AppRegistryPath を使います。
		/// </summary>
		/// <returns>true:AppRegistryPath 配下を使える false:フォルダを作れない・コピーできない</returns>
		public static bool CopyRegistryFile()
		{
			try
			{
				string dest = Path.Combine(AppRegistryPath, RegistryFile);
				if (File.Exists(dest))
				{
					return true;
				}
				Directory.CreateDirectory(AppRegistryPath);
				string src = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AppPath, RegistryFile);
				if (File.Exists(src))
				{
					File.Copy(src, dest);
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
		#endregion
	}
}
