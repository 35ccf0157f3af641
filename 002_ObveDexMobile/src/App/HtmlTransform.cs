/*
 * Converts a log file into an HTML page in two stages. First, the child records of the log's root
 * element are streamed into a temporary XML file, keeping only those that pass the date range and
 * the class/family filters taken from LogSettings. Second, that XML is run through an XSLT
 * stylesheet to write the HTML. Transform is the only public entry point; it calls the two stages
 * in order and runs the second only when the first reports success. The filtering helpers share
 * one forward-only XmlReader, so each step must leave it on the next record.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class HtmlTransform
    {
        /// <summary>
        /// This element name is used three ways: as the root written to the temporary XML, as the
        /// element searched for in the input log, and as the end-tag name that stops the record
        /// loop.
        /// </summary>
        const string RootElementName = "log";

        /// <summary>
        /// TransformLog2HTMLでのデフォルトワーク用XMLファイル格納先を返す
        /// </summary>
        public static string TmpXMLFile
        {
            // This is a single fixed path, so every conversion overwrites the same work file, and
            // two conversions running at once would share it.
            get { return System.IO.Path.Combine(ConstantData.AppDownloadPath, "LogWork.xml"); }
        }

        /// <summary>
        /// LOGファイルからHTMLファイルを生成する
        /// 途中XMLファイル生成のため初期化時に作成したデフォルトファイルを使用している
        /// </summary>
        /// <param name="pathXSLT">XSLファイルパス</param>
        /// <param name="pathLog">LOGファイルパス</param>
        /// <param name="pathHTML">HTMLファイルパス</param>
        /// <param name="logSetting">表示データオプション設定を指定します。</param>
        public static bool Transform(string pathXSLT, string pathLog, string pathHTML, LogSettings logSetting)
        {
            string pathFolder = System.IO.Path.GetDirectoryName(pathHTML);
            // LogからXMLへの変換
            string pathXML = HtmlTransform.TmpXMLFile;
            // The temporary XML must be complete before the stylesheet step reads it, so a failed
            // first stage returns false without touching the HTML file.
            bool bRet = TransformLogToXML(pathXSLT, pathLog, pathXML, logSetting);
            if (bRet)
            {
                // XMLからHTMLへの変換
                return TransformXMLToHTML(pathXSLT, pathXML, pathHTML);
            }

            return false;
        }

        /// <summary>
        /// LOGファイルからXMLファイルを生成する
        /// </summary>
        /// <param name="pathXSLT">XSLファイルパス</param>
        /// <param name="pathLog">LOGファイルパス</param>
        /// <param name="pathXML">XMLパス</param>
        /// <param name="logSetting">表示データオプション設定を指定します。</param>
        private static bool TransformLogToXML(string pathXSLT, string pathLog, string pathXML, LogSettings logSetting)
        {
            // Missing input files, an empty work path or a null setting give false rather than an
            // exception, and Transform passes that straight back to its caller.
            if (!System.IO.File.Exists(pathXSLT) || !System.IO.File.Exists(pathLog))
            {
                return false;
            }
            if (string.IsNullOrEmpty(pathXML) || logSetting == null)
            {
                return false;
            }

            // Comments and whitespace-only text are skipped, so the record loop meets only element
            // nodes and the closing root tag.
            XmlReaderSettings settingsReader = new XmlReaderSettings();
            settingsReader.ValidationType = ValidationType.None;
            settingsReader.IgnoreComments = true;
            settingsReader.IgnoreWhitespace = true;

            XmlWriterSettings settingsWriter = new XmlWriterSettings();
            settingsWriter.Indent = true;
            // With CloseOutput set, disposing the writer also closes the file stream it opened on
            // pathXML.
            settingsWriter.CloseOutput = true;
            try
            {
                using (XmlWriter writer = XmlWriter.Create(pathXML, settingsWriter))
                {
                    // XMLH出力
                    string fileXSLT = System.IO.Path.GetFileName(pathXSLT);
                    // The href holds only the stylesheet's file name. The HTML stage below loads
                    // the stylesheet by its full path, so this instruction does not affect that
                    // stage.
                    writer.WriteProcessingInstruction("xml-stylesheet", "href=\"" + fileXSLT + "\" type=\"text/xsl\"");
                    writer.WriteStartElement(RootElementName);

                    // LOG出力
                    using (XmlReader reader = XmlReader.Create(pathLog, settingsReader))
                    {
                        // A log with no root element of the expected name still yields true, along
                        // with an XML file that holds just an empty root.
                        if (reader.ReadToFollowing(RootElementName))
                        {
                            // RangeType.All turns the date filter off. Every other range,
                            // including the default Today, limits records by date.
                            bool timeSearch = (logSetting.ShowRange != LogSettings.RangeType.All);
                            WriteLoop(reader, writer, logSetting, timeSearch);
                        }
                    }

                    writer.WriteFullEndElement();
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading, date parsing or writing ends up here and shows a
                // message box. A record without a parseable T attribute is one such case.
                MesBox.ShowUnexpected(ex);
                // Returns false after an exception, so the HTML step does not run on whatever
                // partial XML was written.
                return false;
            }

            return true;
        }

        /// <summary>
        /// XMLファイルからHTMLファイルに変換する
        /// </summary>
        /// <param name="pathXSLT">XSLファイルパス</param>
        /// <param name="pathXML">XMLファイル(入力ログファイル)</param>
        /// <param name="pathHTML">HTMLファイル(ブラウザから参照可能な変換ファイル</param>
        private static bool TransformXMLToHTML(string pathXSLT, string pathXML, string pathHTML)
        {
            // This method reads both files itself, so it repeats the existence checks. An empty
            // HTML path also gives false.
            if (!System.IO.File.Exists(pathXSLT) || !System.IO.File.Exists(pathXML) || string.IsNullOrEmpty(pathHTML))
            {
                return false;
            }
            try
            {
                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(pathXSLT);
                
                // 出力ファイルを作成
                // HTML出力用に、XLS書式の出力指定で作成
                using (XmlTextWriter writer = new XmlTextWriter(pathHTML, UTF8Encoding.UTF8))
                {
                    //変換実行
                    xslt.Transform(pathXML, writer);
                    writer.Close();
                }
            }
            catch
            {
                // Unlike the XML stage, a failure here shows no message and only returns false.
                return false;
            }
            return true;
        }

        /// <param name="timeSearch">LogSettings.RangeType=Allで無い場合、true。それ以外はfalse</param>
        private static bool WriteLoop(XmlReader reader, XmlWriter writer, LogSettings logSetting, bool timeSearch)
        {
            if (reader == null || writer == null || logSetting == null)
            {
                return false;
            }

            // IsSearchByTime treats DateTime.MinValue in either bound as no date limit. Leaving
            // both bounds unset here therefore keeps every record when timeSearch is false.
            DateTime from = DateTime.MinValue;
            DateTime to = DateTime.MinValue;
            if (timeSearch)
            {
                SetSearchDateTime(logSetting, out from, out to);
            }
            return HtmlTransform.WriteLoopTimeSpan(reader, writer, logSetting, from, to);
        }

        private static void SetSearchDateTime(LogSettings logSetting, out DateTime from, out DateTime to)
        {
            if (logSetting == null)
            {
                from = to = DateTime.MinValue;
                return;
            }

            // Week sets to as today and from as six days earlier, so seven calendar days are kept,
            // today included. Span uses the stored dates unchanged; if StartDate is later than
            // EndDate, no record falls inside both bounds and none is written.
            switch (logSetting.ShowRange)
            {
                case LogSettings.RangeType.Week:
                    to = DateTime.Today;
                    from = to.Subtract(new TimeSpan(6, 0, 0, 0));
                    break;
                case LogSettings.RangeType.Span:
                    from = logSetting.StartDate;
                    to = logSetting.EndDate;
                    break;
                case LogSettings.RangeType.All:
                // Today, and any value not listed, keep only records dated today. WriteLoop never
                // passes All here, because timeSearch is false in that case.
                case LogSettings.RangeType.Today:
                default:
                    from = to = DateTime.Today;
                    break;
            }
            return;
        }

        private static bool WriteLoopTimeSpan(XmlReader reader, XmlWriter writer, LogSettings logSetting, DateTime from, DateTime to)
        {
            if (reader == null || writer == null || logSetting == null)
            {
                return false;
            }

            // The reader starts on the root's start tag, so this call steps onto its first child
            // record.
            reader.Read();    // <log>
            // The loop ends at the root's closing tag, which has the same local name, or at the
            // end of input.
            while (!reader.EOF && reader.LocalName != HtmlTransform.RootElementName)
            {
                // 1つ1つ読みだしてタグやタイプごとに出力
                bool timeFlag = true;   // ログファイルの時刻書式出力対象ならtrue
                // The loop stops at the first record dated after 'to'. Every record after it is
                // dropped, even older ones, so the result is only complete when the log is in
                // ascending time order.
                if (!IsSearchByTime(reader, from, to, out timeFlag))
                {
                    // 終了時刻が検索終了時刻より後なら終了
                    break;
                }

                // オプションで指定された対象タグかどうかの判定
                bool filterFlag = ContainsTag(reader, logSetting);
                if (timeFlag && filterFlag) 
		        {
                    // WriteNode copies the whole record subtree and leaves the reader on the
                    // following node, as Skip does in the other branch. Without one of these
                    // advances, the loop would never move forward.
                    writer.WriteNode(reader, false);
                } 
                else 
		        {
                    reader.Skip();
                }
            }
            return true;
        }

        private static bool ContainsTag(XmlReader reader, LogSettings logSetting)
        {
            if (reader == null || logSetting == null) return false;

            // Class All means no tag filter at all, which also keeps element names absent from the
            // category map. Any other class goes through LogSettings.ContainsTag, where unknown
            // names are rejected.
            LogSettings tmplogSetting = (logSetting.SelectedClass == LogSettings.LogClassCode.All) ? null : logSetting;
            if (tmplogSetting == null)
            {
                return true;
            }
            else
            {
                return LogSettings.ContainsTag(reader.LocalName, tmplogSetting.SelectedClass, tmplogSetting.SelectedFamily);
            }
        }

        private static bool IsSearchByTime(XmlReader reader, DateTime from, DateTime to, out bool timeFlag)
        {
            // A bound at MinValue in either position disables the date filter. One example is a
            // Span whose StartDate was left at DateTime.MinValue.
            if (from == DateTime.MinValue || to == DateTime.MinValue)
            {
                timeFlag = true;
                return true;
            }
            if (reader != null)
            {
                // T is an attribute of the current record. DateTime.Parse reads it using the
                // current culture and throws if it is missing or malformed.
                DateTime recordedTime = DateTime.Parse(reader["T"]);
                // Only calendar dates are compared, so the time of day never matters. Example with
                // Week: a record from seven days ago is dated before from, so it gets timeFlag
                // false and is skipped while the loop continues. A record dated tomorrow returns
                // false and ends the loop.
                if (recordedTime.Date > (to.Date))
                {             
                    timeFlag = true;
                    return false;
                }
                timeFlag = recordedTime.Date < (from.Date) ? false : true;
                return true;
            }

            timeFlag = false;
            return false;
        }

    }
}
