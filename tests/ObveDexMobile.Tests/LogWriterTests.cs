/*
 * Tests LogWriter's XML log. Records written before and after reopening the file read back in
 * order as children of the root, with attribute text escaped, and Write returns false once the
 * writer is closed. A log with no closing tag and a cut-off last record makes Create throw until
 * Repair drops the cut record and closes the root. Repair returns false for a file that does not
 * exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class LogWriterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file, which Dispose
        /// deletes.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "LogWriterTests_" + Guid.NewGuid().ToString("N") + ".log");

        public void Dispose()
        {
            if (File.Exists(path)) File.Delete(path);
        }

        private static KeyValuePair<string, string>[] Attr(string time, string pn = null)
        {
            return new[] { new KeyValuePair<string, string>("T", time), new KeyValuePair<string, string>("PN", pn) };
        }

        private List<string> ReadRecords()
        {
            var doc = new XmlDocument();
            doc.Load(path);
            var tags = new List<string>();
            // Each record becomes "Name:T", so one comparison checks both order and time; a record
            // without T throws here.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes) tags.Add(node.Name + ":" + node.Attributes["T"].Value);
            return tags;
        }

        [Fact]
        public void ReopenedLogAppendsAndStaysWellFormed()
        {
            LogWriter w = LogWriter.Create(path);
            Assert.True(w.Write("Job", Attr("2024/05/01 10:00:00", "A<1>")));
            w.Close();
            w = LogWriter.Create(path);
            w.Write("Coord", Attr("2024/05/01 10:01:00"));
            w.Close();
            // The closed writer refuses the record, and the read-back below shows nothing was
            // added.
            Assert.False(w.Write("Late", Attr("x")));

            Assert.Equal(new List<string> { "Job:2024/05/01 10:00:00", "Coord:2024/05/01 10:01:00" }, ReadRecords());
            Assert.Contains("PN=\"A&lt;1&gt;\"", File.ReadAllText(path));
        }

        [Fact]
        public void UnclosedLogIsRefusedUntilRepaired()
        {
            LogWriter w = LogWriter.Create(path);
            w.Write("Job", Attr("2024/05/01 10:00:00"));
            w.Close();
            // A log left open: the closing tag is missing and the last record is cut off.
            string text = File.ReadAllText(path).Replace("</log>", "<Coord T=\"2024/05/01 10:01:00\" />\n<Cut T=\"20");
            File.WriteAllText(path, text);

            // Create rejects a malformed log instead of appending to it.
            Assert.Throws<XmlException>(() => LogWriter.Create(path));
            Assert.True(LogWriter.Repair(path));
            Assert.Equal(new List<string> { "Job:2024/05/01 10:00:00", "Coord:2024/05/01 10:01:00" }, ReadRecords());
            // Once repaired, the log opens again normally.
            LogWriter.Create(path).Close();
            Assert.False(LogWriter.Repair(path + ".missing"));
        }
    }
}
