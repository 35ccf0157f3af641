/*
 * Writes the road data held in a job database to an indented XML file whose root element is
 * tsf:TSFormControlData, reporting progress after each section. ExportXml first reads the road and
 * coordinate-system records. Only if that succeeds does it resolve the schema version and
 * namespaces. It then writes the header, coordinate system, control points, road geometry, cross
 * sections, measure points and recorded points in that order, passing the road and CRS records to
 * the sections that use them.
 */
using ObveDex.Mobile.DBManager;
using System.Xml;

namespace ObveDex.Mobile.DBManager
{
    public class XmlExport : BaseXmlImportExport
    {

        public static void ExportXml_Test(DBConnection dbConnection, string xmlPath)
        {
            var conv = new XmlExport();
            // Runs a full export with a null progress callback, so every ReportProgress call
            // returns without doing anything.
            conv.ExportXml(dbConnection, xmlPath, null);
        }

        public void ExportXml(DBConnection dbConnection, string xmlPath, ProgressReportDelegate progressCallback)
        {
            // Uses the default 0 to 100 range, so the milestone constants are reported unchanged.
            var prm = new ReportProgressPrm(progressCallback);
            DbRoad dbRoad;
            DbCRS dbCrs;
            // When the road data cannot be read, nothing is written and no file is created.
            if (XmlExportHelper.RadRoadData(dbConnection, out dbRoad, out dbCrs))
            {
                string namespaceName;
                string namespaceNiklonExt;
                string namespaceBrimetoExt;
                string commentExt;
                SchemaVersion version;
                XmlExportHelper.Initialize(dbConnection, out version, out namespaceName, out namespaceNiklonExt, out namespaceBrimetoExt, out commentExt);

                // XMLファイルにデータを書き込む準備
                var settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.NewLineChars = "\r\n";

                // Disposing the writer at the end of the using block closes the file, after the
                // root element has been ended and flushed.
                using (var writer = XmlWriter.Create(xmlPath, settings))
                {
                    writer.WriteStartElement("tsf", "TSFormControlData", namespaceName);

                    XmlExportHelper.ExportHeader(dbConnection, writer, version, namespaceName, namespaceNiklonExt, namespaceBrimetoExt, commentExt);
                    ReportProgress(prm.SetPrm(ProgressInfo, ProgressDOM));

                    // 座標系情報
                    XmlExportHelper.ExportCRS(dbConnection, writer, namespaceNiklonExt);
                    ReportProgress(prm.SetPrm(ProgressCRS, ProgressCtrlPT));

                    // 制御点
                    XmlExportHelper.ExportControlPoints(dbConnection, writer, dbCrs, namespaceName);
                    ReportProgress(prm.SetPrm(ProgressCtrlPT, ProgressRoadGM));

                    // 道路幾何
                    XmlExportHelper.ExportRoadGm(dbConnection, writer, dbRoad, dbCrs, version, namespaceNiklonExt);
                    ReportProgress(prm.SetPrm(ProgressRoadGM, ProgressXSectionStart));

                    // 横断
                    XmlExportHelper.ExportXSections(dbConnection, writer, version, namespaceName);
                    ReportProgress(prm.SetPrm(ProgressXSectionStart, ProgressXSectionStart));

                    // 計測点
                    XmlExportHelper.ExportMsrPnts(dbConnection, writer, version, namespaceName);
                    ReportProgress(prm.SetPrm(ProgressXSectionEnd, ProgressMeasurePnt));
                    // とりあえず記録点も計測点に含める
                    XmlExportHelper.ExportPnt(dbConnection, writer, namespaceName);

                    ReportProgress(prm.SetPrm(100, 100));

                    writer.WriteEndElement();
                    writer.Flush();
                }
            }
        }

    }
}
