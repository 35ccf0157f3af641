/*
 * Opens a file through the process launcher, and writes or reads a licence auth code in a small
 * XML file laid out as a Property element with one AuthCode child. WriteLicenseInfo and
 * GetAuthCode share that layout, and WriteElement writes a single child element.
 */
using Logicross;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace ProjectSally
{
	public class Utility
	{
		/// <summary>
		/// マニュアルを開く
		/// </summary>
		/// <param name="filePath">マニュアルのパス</param>
		/// <returns>開けたらTrue</returns>
		public static bool OpenPdf(string filePath)
		{
			try
			{
				if (!File.Exists(filePath))
					return false;
				// Any exception from starting the process makes the method return false.
				Process.Start(filePath);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ライセンス情報を出力
		/// </summary>
		/// <param name="fullpath">ファイルフルパス</param>
		/// <param name="serial">認証コード</param>
		/// <returns>有効(true)か</returns>
		public static bool WriteLicenseInfo(string fullpath, string serial)
		{
			if (string.IsNullOrEmpty(fullpath) || string.IsNullOrEmpty(serial))
				return false;
			try
			{
				var dirPath = Path.GetDirectoryName(fullpath);
				if (!Directory.Exists(dirPath))
					Directory.CreateDirectory(dirPath);
			}
			catch
			{
				return false;
			}

			// Exceptions from creating or writing the XML are not caught here; only a failure to
			// create the directory returns false.
			var settings = new XmlWriterSettings { Indent = true };
			using (var writer = XmlWriter.Create(fullpath, settings))
			{
				writer.WriteStartElement("Property");
				WriteElement(writer, "AuthCode", serial);

				writer.WriteEndElement();
				writer.Flush();
			}
			return true;
		}

		/// <summary>
		/// ライセンス情報を取得
		/// </summary>
		/// <param name="filePath">ファイルパス</param>
		/// <returns>認証コード</returns>
		public static string GetAuthCode(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
				return null;
			if (!File.Exists(filePath))
				return null;

			try
			{
				var xdoc = new XmlDocument();
				// With no resolver set, external resources are not resolved while loading. Returns
				// the first non-empty AuthCode found. Only XmlException is caught and logged;
				// other errors propagate.
				xdoc.XmlResolver = null;
				xdoc.Load(filePath);
				foreach (XmlNode node in xdoc.SelectNodes(@"/Property"))
				{
					for (int i = 0; i < node.ChildNodes.Count; i++)
					{
						var child = node.ChildNodes[i];
						if (child.Name == "AuthCode")
						{
							if (!string.IsNullOrEmpty(child.InnerText))
								return child.InnerText;
						}
					}
				}
			}
			catch (XmlException ex)
			{
				Logger.Error(ex);
			}

			return null;
		}
		/// <summary>
		/// Returns false on a null writer or an empty element name; WriteLicenseInfo ignores the
		/// result.
		/// </summary>
		private static bool WriteElement(XmlWriter writer, string element, string value)
		{
			if (writer == null || string.IsNullOrEmpty(element))
				return false;

			writer.WriteStartElement(element);
			writer.WriteValue(value);
			writer.WriteEndElement();
			return true;
		}
	}
}
