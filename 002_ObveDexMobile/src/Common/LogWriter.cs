using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 作業ログファイル（ジョブと同じ名前の .log）を書き込みます。
	/// ファイルはルート要素 log の下に、1件1要素（タグ名＋属性）の記録を並べた XML です。
	/// 開いている間は閉じタグを書かず、Close で閉じタグを書いて整形式に戻します。
	/// 閉じずに終わったファイルは Create が例外で知らせるので、Repair で直してから開き直します。
	/// </summary>
	public class LogWriter
	{
		/// <summary>
		/// ルート要素名（HtmlTransform の読み込みと同じ）
		/// </summary>
		public const string RootElementName = "log";

		private const string Header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
		private const string RootStart = "<" + RootElementName + ">";
		private const string RootEnd = "</" + RootElementName + ">";

		private static readonly Encoding FileEncoding = new UTF8Encoding(false);

		private FileStream stream;

		private LogWriter(string filePath, FileStream stream)
		{
			FilePath = filePath;
			this.stream = stream;
		}

		/// <summary>
		/// ログファイルのパス
		/// </summary>
		public string FilePath { get; private set; }

		/// <summary>
		/// 書き込み可能か（Close 前）
		/// </summary>
		public bool IsOpen
		{
			get { return stream != null; }
		}

		#region 開く・閉じる・修復

		/// <summary>
		/// ログファイルを開きます。無ければ作成し、あれば末尾に追記します。
		/// </summary>
		/// <param name="filePath">ログファイルのパス</param>
		/// <returns>LogWriter</returns>
		/// <exception cref="XmlException">既存ファイルが整形式でない（閉じられていない・途中で切れている）</exception>
		public static LogWriter Create(string filePath)
		{
			if (!File.Exists(filePath) || new FileInfo(filePath).Length == 0)
			{
				var created = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				byte[] head = FileEncoding.GetBytes(Header + Environment.NewLine + RootStart + Environment.NewLine);
				created.Write(head, 0, head.Length);
				created.Flush();
				return new LogWriter(filePath, created);
			}

			// The whole file must read as one log element; otherwise the caller repairs it.
			CheckWellFormed(filePath);

			var existing = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			try
			{
				long endTag = FindRootEnd(existing);
				existing.SetLength(endTag);
				existing.Seek(0, SeekOrigin.End);
			}
			catch
			{
				existing.Dispose();
				throw;
			}
			return new LogWriter(filePath, existing);
		}

		/// <summary>
		/// 閉じられずに終わったログファイルを修復します。
		/// 読み取れた最後の完全な記録までを残し、閉じタグを付け直します。
		/// 記録が1件も読めない場合は空のログになります。
		/// </summary>
		/// <param name="filePath">ログファイルのパス</param>
		/// <returns>true:修復した（または修復不要） false:ファイルが無い</returns>
		public static bool Repair(string filePath)
		{
			if (!File.Exists(filePath))
			{
				return false;
			}

			var records = new List<string>();
			var settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			try
			{
				using (XmlReader reader = XmlReader.Create(filePath, settings))
				{
					if (reader.ReadToFollowing(RootElementName) && !reader.IsEmptyElement)
					{
						reader.Read();
						while (!reader.EOF && reader.NodeType == XmlNodeType.Element)
						{
							if (reader.IsEmptyElement)
							{
								// The record is taken before the reader moves on, because moving
								// past the last record of an unclosed file throws.
								records.Add(CopyEmptyElement(reader));
								reader.Read();
							}
							else
							{
								// ReadOuterXml returns the record only when it is complete.
								records.Add(reader.ReadOuterXml());
							}
						}
					}
				}
			}
			catch (XmlException)
			{
				// Reading stops at the first broken part; the records read so far are kept.
			}

			var text = new StringBuilder();
			text.AppendLine(Header);
			text.AppendLine(RootStart);
			foreach (string record in records)
			{
				text.AppendLine(record);
			}
			text.AppendLine(RootEnd);
			File.WriteAllText(filePath, text.ToString(), FileEncoding);
			return true;
		}

		/// <summary>
		/// 閉じタグを書いてファイルを閉じます。2回目以降は何もしません。
		/// </summary>
		public void Close()
		{
			if (stream == null)
			{
				return;
			}
			byte[] tail = FileEncoding.GetBytes(RootEnd + Environment.NewLine);
			stream.Write(tail, 0, tail.Length);
			stream.Flush();
			stream.Dispose();
			stream = null;
		}
		#endregion

		#region 書き込み

		/// <summary>
		/// 1件の記録を書き込みます。例: Write("Job", {("T","2024/05/01 10:00:00"), ("PN","A1")})
		/// は &lt;Job T="2024/05/01 10:00:00" PN="A1" /&gt; になります。
		/// 値が null の属性は書きません。
		/// </summary>
		/// <param name="tagName">記録のタグ名</param>
		/// <param name="attributes">属性名と値</param>
		/// <returns>true:書き込んだ false:閉じている</returns>
		public bool Write(string tagName, IEnumerable<KeyValuePair<string, string>> attributes)
		{
			if (stream == null)
			{
				return false;
			}
			var settings = new XmlWriterSettings();
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.OmitXmlDeclaration = true;
			settings.Encoding = FileEncoding;
			settings.CloseOutput = false;
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement(tagName);
				if (attributes != null)
				{
					foreach (KeyValuePair<string, string> attribute in attributes)
					{
						if (attribute.Value != null && !string.IsNullOrEmpty(attribute.Key))
						{
							writer.WriteAttributeString(attribute.Key, attribute.Value);
						}
					}
				}
				writer.WriteEndElement();
			}
			byte[] newLine = FileEncoding.GetBytes(Environment.NewLine);
			stream.Write(newLine, 0, newLine.Length);
			// Each record reaches the disk at once, so a crash loses at most the record being written.
			stream.Flush();
			return true;
		}
		#endregion

		#region 内部処理

		/// <summary>
		/// 属性だけの記録（空要素）を文字列にします。
		/// </summary>
		private static string CopyEmptyElement(XmlReader reader)
		{
			var text = new StringBuilder();
			var settings = new XmlWriterSettings();
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.OmitXmlDeclaration = true;
			using (XmlWriter writer = XmlWriter.Create(text, settings))
			{
				writer.WriteStartElement(reader.LocalName);
				writer.WriteAttributes(reader, true);
				writer.WriteEndElement();
			}
			reader.MoveToElement();
			return text.ToString();
		}

		private static void CheckWellFormed(string filePath)
		{
			var settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			using (XmlReader reader = XmlReader.Create(filePath, settings))
			{
				reader.MoveToContent();
				if (reader.LocalName != RootElementName)
				{
					throw new XmlException("The log file has no log root element.");
				}
				while (reader.Read())
				{
				}
			}
		}

		/// <summary>
		/// 閉じタグの位置（バイト）を返します。
		/// </summary>
		private static long FindRootEnd(FileStream stream)
		{
			byte[] data = new byte[stream.Length];
			stream.Seek(0, SeekOrigin.Begin);
			int read = 0;
			while (read < data.Length)
			{
				int n = stream.Read(data, read, data.Length - read);
				if (n <= 0)
				{
					break;
				}
				read += n;
			}
			byte[] endTag = FileEncoding.GetBytes(RootEnd);
			for (int i = read - endTag.Length; i >= 0; --i)
			{
				bool match = true;
				for (int j = 0; j < endTag.Length; ++j)
				{
					if (data[i + j] != endTag[j])
					{
						match = false;
						break;
					}
				}
				if (match)
				{
					return i;
				}
			}
			throw new XmlException("The log file has no closing log tag.");
		}
		#endregion
	}
}
