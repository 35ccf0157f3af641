using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>Xml importer</summary>
    /// <remarks>
    /// Reads a form-control file (TSFormControlData, GTFormControlData) or a LandXML file and writes
    /// its contents into the job database. Element and attribute names are the ones XmlExportHelper
    /// writes; elements are matched by local name, so every schema version's namespace is accepted.
    /// </remarks>
    public class XmlImportHelper
    {
        /// <summary>Kind of file, from the root element</summary>
        public enum SchemaType
        {
            Unknown,
            TSFormControlData,
            GTFormControlData,
            LandXML12Data,
            LandXML3DData,
        }

        /// <summary>Constructor</summary>
        /// <param name="dbConnection">Job database the converted data is written to.</param>
        public XmlImportHelper(DBConnection dbConnection)
        {
            this.DBConnection = dbConnection;
        }

        private DBConnection DBConnection { get; set; }

        /// <summary>Document read by LoadXML (null until a file is read)</summary>
        private XmlDocument Document { get; set; }

        /// <summary>CrsID of each CRS written by ConvertCRS, by CRSName</summary>
        private Dictionary<string, int> CrsIDList { get; } = new Dictionary<string, int>();

        /// <summary>StationID of each station written by ConvertSurveySets, by the SurveySets name</summary>
        private Dictionary<string, int> StationIDList { get; } = new Dictionary<string, int>();

        /// <summary>XSectTypeID of each kind of work written by ConvertXSections, by name</summary>
        private Dictionary<string, int> XSectTypeIDList { get; } = new Dictionary<string, int>();

        #region Load

        /// <summary>
        /// Reads the file. When the root element's xsi:schemaLocation names an xsd file that exists
        /// in schemaFolder, the file is validated against it.
        /// </summary>
        /// <param name="pathXML">File to read.</param>
        /// <param name="schemaFolder">Folder that holds the schema files.</param>
        /// <returns>The document, or null when the file can't be read or fails validation.</returns>
        public XmlDocument LoadXML(string pathXML, string schemaFolder)
        {
            this.Document = null;
            try
            {
                var document = new XmlDocument();
                document.Load(pathXML);

                string schemaPath = GetSchemaPath(document.DocumentElement, schemaFolder);
                if (schemaPath != null)
                {
                    var schemas = new XmlSchemaSet();
                    schemas.XmlResolver = new XmlUrlResolver();
                    schemas.Add(null, schemaPath);
                    document.Schemas = schemas;
                    // Any validation error is raised as an XmlSchemaException.
                    document.Validate(null);
                }

                this.Document = document;
                return document;
            }
            catch (XmlSchemaException)
            {
                return null;
            }
            catch (XmlException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>The xsd file named by the schemaLocation pairs, if it exists in the folder.</summary>
        private static string GetSchemaPath(XmlElement root, string schemaFolder)
        {
            if (root == null || string.IsNullOrEmpty(schemaFolder))
            {
                return null;
            }
            string location = root.GetAttribute("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
            string[] items = location.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The pairs are "namespace file"; the file is the second item of each pair.
            for (int i = 1; i < items.Length; i += 2)
            {
                string path = Path.Combine(schemaFolder, Path.GetFileName(items[i]));
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

        /// <summary>Schema version of the file (a SchemaVersion value)</summary>
        public uint GetSchemaVersion()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null)
            {
                return (uint)SchemaVersion.Default;
            }
            switch (GetSchemaType())
            {
                case SchemaType.LandXML12Data:
                    return (uint)SchemaVersion.VersionLandXML12;
                case SchemaType.LandXML3DData:
                    return (uint)SchemaVersion.VersionLandXML3D;
            }
            // The namespaces are the ones XmlExportHelper writes for each version.
            string ns = root.NamespaceURI;
            if (ns.EndsWith("TSFormControl-4.1", StringComparison.Ordinal))
            {
                return (uint)SchemaVersion.Version410;
            }
            if (ns.EndsWith("TSFormControl-4.0", StringComparison.Ordinal))
            {
                return (uint)SchemaVersion.Version400;
            }
            if (ns.EndsWith("TSForm_Control_MAFF-1.0", StringComparison.Ordinal))
            {
                return (uint)SchemaVersion.VersionMAFF100;
            }
            return (uint)SchemaVersion.Version200;
        }

        /// <summary>Kind of file. LandXML with an applicationCriterion property is the 3D design data form.</summary>
        public SchemaType GetSchemaType()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null)
            {
                return SchemaType.Unknown;
            }
            switch (root.LocalName)
            {
                case "TSFormControlData":
                    return SchemaType.TSFormControlData;
                case "GTFormControlData":
                    return SchemaType.GTFormControlData;
                case "LandXML":
                    foreach (XmlElement feature in Elements(root, "Feature"))
                    {
                        foreach (XmlElement property in Elements(feature, "Property"))
                        {
                            if (string.Equals(property.GetAttribute("label"), "applicationCriterion", StringComparison.OrdinalIgnoreCase))
                            {
                                return SchemaType.LandXML3DData;
                            }
                        }
                    }
                    return SchemaType.LandXML12Data;
                default:
                    return SchemaType.Unknown;
            }
        }

        /// <summary>
        /// Checks that the control points and every alignment refer to a CRS defined in CRSs, and
        /// that all of them use the same geodetic datum (ellipsoid).
        /// </summary>
        /// <returns>True when the file defines no CRS reference.</returns>
        /// <exception cref="XmlSchemaException">A reference names no CRS, or the datums differ.</exception>
        public bool CheckRefCRS()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null)
            {
                return false;
            }
            var datums = new Dictionary<string, string>();
            foreach (XmlElement crss in Elements(root, "CRSs"))
            {
                foreach (XmlElement crs in Elements(crss, "CRS"))
                {
                    datums[crs.GetAttribute("CRSName")] = ElementText(crs, "GeodeticDatum");
                }
            }

            var refNames = new List<string>();
            foreach (XmlElement controlPoints in Elements(root, "ControlPoints"))
            {
                refNames.Add(controlPoints.GetAttribute("refCRS"));
            }
            foreach (XmlElement roadGm in Elements(root, "RoadGm"))
            {
                foreach (XmlElement alignments in Elements(roadGm, "Alignments"))
                {
                    foreach (XmlElement alignment in Elements(alignments, "Alignment"))
                    {
                        refNames.Add(alignment.GetAttribute("RefCRS"));
                    }
                }
            }

            string datum = null;
            foreach (string name in refNames)
            {
                // An empty reference is what XmlExportHelper writes for a job without a CRS.
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                string refDatum;
                if (!datums.TryGetValue(name, out refDatum))
                {
                    throw new XmlSchemaException();
                }
                if (datum != null && datum != refDatum)
                {
                    throw new XmlSchemaException();
                }
                datum = refDatum;
            }
            return true;
        }

        /// <summary>True when a MeasurePnts element holds at least one point.</summary>
        public bool IsIncludeMeasurePnts()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null)
            {
                return false;
            }
            foreach (XmlElement msrPnts in Elements(root, "MeasurePnts"))
            {
                foreach (XmlNode child in msrPnts.ChildNodes)
                {
                    if (child is XmlElement)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region FileInfo, StructureType, CRS, ControlPoints

        /// <summary>Writes each FileInfo element as a design file record.</summary>
        public bool ConvertFileInfo()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            foreach (XmlElement element in Elements(root, "FileInfo"))
            {
                var fileInfo = new DbDesignFileInfo();
                // The file holds local time; the job stores UTC (XmlWriteHelper.ToLocalTime is the reverse).
                fileInfo.CreateDate = ParseDate(element.GetAttribute("createDate")) ?? DateTime.UtcNow;
                fileInfo.ChangeDate = ParseDate(element.GetAttribute("changeDate"));
                fileInfo.Note = element.GetAttribute("note");
                fileInfo.AddToDB(this.DBConnection);
            }
            return true;
        }

        /// <summary>
        /// Writes the StructureType element into the structure record. An existing record is
        /// overwritten, so no value of an earlier job remains.
        /// </summary>
        public bool ConvertStructureType()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            XmlElement element = FirstElement(root, "StructureType");
            if (element == null)
            {
                return false;
            }
            DbStructureInfo structInfo = DbStructureInfo.SearchDB(this.DBConnection);
            bool isExist = (structInfo != null);
            if (!isExist)
            {
                structInfo = new DbStructureInfo();
            }
            structInfo.StructureType = element.GetAttribute("type");
            structInfo.WorkName = element.GetAttribute("jobName");
            structInfo.CompanyName = element.GetAttribute("company");
            structInfo.StationType = ParseStationType(element.GetAttribute("stationType"));
            if (isExist)
            {
                structInfo.UpdateToDB(this.DBConnection);
            }
            else
            {
                structInfo.AddToDB(this.DBConnection);
            }
            return true;
        }

        /// <summary>Writes each CRS element of RoadGm's CRSs as a CRS record.</summary>
        public bool ConvertCRS()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            foreach (XmlElement crss in Elements(root, "CRSs"))
            {
                foreach (XmlElement element in Elements(crss, "CRS"))
                {
                    var crs = new DbCRS();
                    crs.CrsName = element.GetAttribute("CRSName");
                    crs.GeodeticDatum = ElementText(element, "GeodeticDatum");
                    XmlElement verticalDatum = FirstElement(element, "VerticalDatum");
                    if (verticalDatum != null)
                    {
                        crs.VerticalDatumStdName = verticalDatum.GetAttribute("StdName");
                        crs.VerticalDatumDiffer = ParseDistance(verticalDatum.GetAttribute("DifferToTP"));
                    }
                    crs.HorizontalCoordSys = ElementText(element, "HorizontalCoordinateSystem");
                    crs.VerticalCoordSys = ElementText(element, "VerticalCoordinateSystem");
                    crs.Remark = ElementText(element, "Remark");
                    crs.AddToDB(this.DBConnection);
                    this.CrsIDList[crs.CrsName] = crs.CrsID;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the ControlPoint and BenchMark elements of ControlPoints.
        /// With addToDB, the control points and bench marks are written to the job database.
        /// </summary>
        /// <returns>The control points (null when the file has none).</returns>
        public List<DbControlPoint> ConvertControlPoints(bool addToDB)
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || (addToDB && this.DBConnection == null))
            {
                return null;
            }
            List<DbControlPoint> result = null;
            foreach (XmlElement controlPoints in Elements(root, "ControlPoints"))
            {
                foreach (XmlElement element in Elements(controlPoints, "ControlPoint"))
                {
                    var controlPoint = new DbControlPoint();
                    SetDesignPoint(element, PointTypeT.ControlPoint, controlPoint);
                    controlPoint.ClassName = element.GetAttribute("class");
                    if (addToDB)
                    {
                        controlPoint.AddToDB(this.DBConnection);
                    }
                    if (result == null)
                    {
                        result = new List<DbControlPoint>();
                    }
                    result.Add(controlPoint);
                }
                if (addToDB)
                {
                    foreach (XmlElement element in Elements(controlPoints, "BenchMark"))
                    {
                        var benchMark = new DbBenchMark();
                        SetDesignPoint(element, PointTypeT.BenchMarkPoint, benchMark);
                        benchMark.ClassName = element.GetAttribute("class");
                        benchMark.AddToDB(this.DBConnection);
                    }
                }
            }
            return result;
        }

        /// <summary>Name, coordinate (x, y, E) and note of a design point element.</summary>
        private static void SetDesignPoint(XmlElement element, int pointType, DbCoordBase output)
        {
            output.PointCtrl.PointName = element.GetAttribute("name");
            output.CoordValue = ParseCoord(element);
            output.Note = element.GetAttribute("note");
            output.PointType = pointType;
            output.DataSource = DataSource.Design;
            output.RecordedFunction = RecordedFunction.Undefined;
        }
        #endregion

        #region RoadGm

        /// <summary>
        /// Writes the RoadGm element: the road record (ID 1, updated when the job already has one),
        /// then each alignment with its horizontal alignment (interval, brakes, element points,
        /// PIs and elements) and vertical alignments (PVIs).
        /// </summary>
        /// <param name="intervalSub">Sub interval to use instead of the file's one (DataEmpty keeps the file's).</param>
        public bool ConvertRoadGm(Distance intervalSub)
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            XmlElement roadGm = FirstElement(root, "RoadGm");
            if (roadGm == null)
            {
                return false;
            }

            var road = new DbRoad();
            bool isExist = road.ReadFromDB(this.DBConnection, 1);
            road.RouteName = roadGm.GetAttribute("RouteName");
            road.Classification = roadGm.GetAttribute("Classification");
            road.DesignSpeed = ParseInt(roadGm.GetAttribute("DesignSpeed"));
            road.TrafficVolume = ParseInt(roadGm.GetAttribute("TrafficVolume"));

            foreach (XmlElement alignments in Elements(roadGm, "Alignments"))
            {
                foreach (XmlElement alignmentElement in Elements(alignments, "Alignment"))
                {
                    int crsID;
                    if (!road.CrsID.HasValue && this.CrsIDList.TryGetValue(alignmentElement.GetAttribute("RefCRS"), out crsID))
                    {
                        road.CrsID = crsID;
                    }
                    ConvertAlignment(alignmentElement, intervalSub);
                }
            }

            if (isExist)
            {
                road.UpdateToDB(this.DBConnection);
            }
            else
            {
                road.AddToDB(this.DBConnection);
            }
            return true;
        }

        private void ConvertAlignment(XmlElement element, Distance intervalSub)
        {
            var alignment = new DbAlignment();
            alignment.Name = element.GetAttribute("Name");
            alignment.Note = element.GetAttribute("Note");
            alignment.AddToDB(this.DBConnection);

            // The horizontal alignment shares its alignment's ID (XmlExportHelper reads it with the
            // alignment ID).
            XmlElement horizontalElement = FirstElement(element, "Horizontal");
            if (horizontalElement != null)
            {
                ConvertHorizontal(horizontalElement, alignment.AlignmentID, intervalSub);
            }
            foreach (XmlElement verticalElement in Elements(element, "Vertical"))
            {
                ConvertVertical(verticalElement, alignment.AlignmentID);
            }
        }

        private void ConvertHorizontal(XmlElement element, int horizontalID, Distance intervalSub)
        {
            var horizontal = new DbHorizontal();
            horizontal.HorizontalID = horizontalID;
            horizontal.Name = element.GetAttribute("Name");
            horizontal.StartStationNO = ParseInt(element.GetAttribute("StartStationNO")) ?? 0;
            horizontal.StartAddDist = ParseDistance(element.GetAttribute("StartAddDist"));
            horizontal.CumulativeDist = ParseDistance(element.GetAttribute("CumulativeDist"));
            horizontal.EndStationNO = ParseInt(element.GetAttribute("EndStationNO")) ?? 0;
            horizontal.EndAddDist = ParseDistance(element.GetAttribute("EndAddDist"));
            horizontal.Length = ParseDistance(element.GetAttribute("Length"));
            horizontal.Method = ParseHorizontalMethod(element.GetAttribute("Method"));
            horizontal.Note = element.GetAttribute("Note");

            var brakes = new List<DbBrake>();
            XmlElement stationEquation = FirstElement(element, "StationEquation");
            if (stationEquation != null)
            {
                XmlElement interval = FirstElement(stationEquation, "Interval");
                if (interval != null)
                {
                    horizontal.IntervalMain = ParseDistance(interval.GetAttribute("Main"));
                    horizontal.IntervalSub = ParseDistance(interval.GetAttribute("Sub"));
                }
                foreach (XmlElement brakeElement in Elements(stationEquation, "Brake"))
                {
                    var brake = new DbBrake();
                    brake.HorizontalID = horizontalID;
                    brake.BeforStationNO = ParseInt(brakeElement.GetAttribute("BeforeStationNO"));
                    brake.BeforAddDist = ParseDistance(brakeElement.GetAttribute("BeforeAddDist"));
                    brake.CumulativeDist = ParseDistance(brakeElement.GetAttribute("CumulativeDist"));
                    brake.AfterStationNO = ParseInt(brakeElement.GetAttribute("AfterStationNO")) ?? 0;
                    brake.AfterAddDist = ParseDistance(brakeElement.GetAttribute("AfterAddDist"));
                    brakes.Add(brake);
                }
            }
            if (intervalSub.HasValue)
            {
                horizontal.IntervalSub = intervalSub;
            }
            horizontal.AddToDB(this.DBConnection);
            foreach (DbBrake brake in brakes)
            {
                brake.AddToDB(this.DBConnection);
            }

            // Element points and PIs are looked up by name when the elements are written.
            var elementPnts = new Dictionary<string, DbElementPnt>();
            foreach (XmlElement pntsElement in Elements(element, "ElementPnts"))
            {
                foreach (XmlElement pntElement in Elements(pntsElement, "ElementPnt"))
                {
                    var elementPnt = new DbElementPnt();
                    SetAlignmentPoint(pntElement, PointTypeT.ElementPoint, elementPnt);
                    elementPnt.HorizontalID = horizontalID;
                    elementPnt.AddToDB(this.DBConnection);
                    elementPnts[elementPnt.PointCtrl.PointName] = elementPnt;
                }
            }
            var pis = new Dictionary<string, DbPI>();
            foreach (XmlElement pisElement in Elements(element, "PIs"))
            {
                foreach (XmlElement pntElement in Elements(pisElement, "PI"))
                {
                    var pi = new DbPI();
                    SetAlignmentPoint(pntElement, PointTypeT.IntersectionPoint, pi);
                    pi.HorizontalID = horizontalID;
                    pi.AddToDB(this.DBConnection);
                    pis[pi.PointCtrl.PointName] = pi;
                }
            }
            foreach (XmlElement gmElement in Elements(element, "GmElement"))
            {
                ConvertGmElement(gmElement, horizontalID, elementPnts, pis);
            }
        }

        /// <summary>Name, coordinate (x, y) and note of an alignment point element.</summary>
        private static void SetAlignmentPoint(XmlElement element, int pointType, DbCoordBase output)
        {
            output.PointCtrl.PointName = element.GetAttribute("Name");
            output.CoordValue = ParseCoord(element);
            output.Note = element.GetAttribute("Note");
            output.PointType = pointType;
            output.DataSource = DataSource.Design;
            output.RecordedFunction = RecordedFunction.Undefined;
        }

        /// <exception cref="XmlSchemaException">The element names an element point or PI the file does not define.</exception>
        private void ConvertGmElement(XmlElement element, int horizontalID, Dictionary<string, DbElementPnt> elementPnts, Dictionary<string, DbPI> pis)
        {
            DbElementPnt startPnt;
            DbElementPnt endPnt;
            if (!elementPnts.TryGetValue(element.GetAttribute("StartElementPnt"), out startPnt) ||
                !elementPnts.TryGetValue(element.GetAttribute("EndElementPnt"), out endPnt))
            {
                throw new XmlSchemaException();
            }
            var gmElement = new DbGmElement();
            gmElement.HorizontalID = horizontalID;
            gmElement.ElementName = element.GetAttribute("Name");
            gmElement.StartPntID = startPnt.ElementPntID;
            gmElement.EndPntID = endPnt.ElementPntID;
            string refPI = element.GetAttribute("RefPI");
            if (!string.IsNullOrEmpty(refPI))
            {
                DbPI pi;
                if (!pis.TryGetValue(refPI, out pi))
                {
                    throw new XmlSchemaException();
                }
                gmElement.PI_ID = pi.PI_ID;
            }

            XmlElement item = FirstElement(element, "Line");
            if (item != null)
            {
                gmElement.LineType = LineElementType.StraightLine;
            }
            else if ((item = FirstElement(element, "Curve")) != null)
            {
                gmElement.LineType = LineElementType.CurveLine;
                gmElement.Direction = ParseDirection(item.GetAttribute("Direction"));
                gmElement.R1 = ParseDistance(item.GetAttribute("Radius"));
            }
            else if ((item = FirstElement(element, "Clothoid")) != null)
            {
                gmElement.LineType = LineElementType.ClothoidCurveLine;
                gmElement.Direction = ParseDirection(item.GetAttribute("Direction"));
                gmElement.R1 = ParseDistance(item.GetAttribute("StartRadius"));
                gmElement.R2 = ParseDistance(item.GetAttribute("EndRadius"));
                gmElement.A = ParseDistance(item.GetAttribute("A"));
            }
            else
            {
                throw new XmlSchemaException();
            }
            gmElement.LineName = item.GetAttribute("Name");
            // A length given in the file is written back on export (LengthExport).
            gmElement.Length = ParseDistance(item.GetAttribute("Length"));
            gmElement.LengthExport = item.HasAttribute("Length");
            gmElement.AddToDB(this.DBConnection);
        }

        private void ConvertVertical(XmlElement element, int alignmentID)
        {
            var vertical = new DbVertical();
            vertical.AlignmentID = alignmentID;
            vertical.Name = element.GetAttribute("Name");
            vertical.CumulativeDist = ParseDistance(element.GetAttribute("CumulativeDist"));
            vertical.Length = ParseDistance(element.GetAttribute("Length"));
            vertical.Note = element.GetAttribute("Note");
            vertical.AddToDB(this.DBConnection);

            foreach (XmlElement pviElement in Elements(element, "PVI"))
            {
                XmlElement pntElement = FirstElement(pviElement, "PVIPnt");
                if (pntElement == null)
                {
                    throw new XmlSchemaException();
                }
                var pvi = new DbPVIPnt();
                pvi.VerticalID = vertical.VerticalID;
                pvi.PVItype = ParseVerticalPviType(pviElement.GetAttribute("PVIType"));
                pvi.CumulativeDist = ParseDistance(pntElement.GetAttribute("CumulativeDist"));
                pvi.PH = ParseDistance(pntElement.GetAttribute("E"));
                pvi.VCL = ParseDistance(pntElement.GetAttribute("VCL"));
                pvi.VCLExport = pntElement.HasAttribute("VCL");
                pvi.VCR = ParseDistance(pntElement.GetAttribute("VCR"));
                pvi.AddToDB(this.DBConnection);
            }
        }
        #endregion

        #region XSections

        /// <summary>
        /// Writes the cross sections: first the reference points (Pnt) the sections aim at, then
        /// each XSections element as a section set with its sections, build forms, composed points,
        /// existing forms and form-control targets.
        /// </summary>
        /// <remarks>
        /// XmlExportHelper writes a section whose shape changes as two XSection elements at the same
        /// cumulative distance: the part before the change without xSectChg, then the part after it
        /// with xSectChg="true". Such a pair is read back into one section record (XSectChg2 2), the
        /// forms of the part before marked 0x04 and those of the part after marked XSectChg. A
        /// single element with xSectChg="true" is a section that is not split (XSectChg2 1).
        /// </remarks>
        /// <exception cref="XmlSchemaException">A reference names an alignment, vertical alignment,
        /// section, build form or composed point the file does not define.</exception>
        public bool ConvertXSections()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            Dictionary<string, DbXSectionRefPnt> refPnts = ConvertXSectionRefPnts(root);
            foreach (XmlElement element in Elements(root, "XSections"))
            {
                ConvertXSectionSet(element, refPnts);
            }
            return true;
        }

        /// <summary>Writes each Pnt element as a section reference point; the first of each name is kept.</summary>
        private Dictionary<string, DbXSectionRefPnt> ConvertXSectionRefPnts(XmlElement root)
        {
            var refPnts = new Dictionary<string, DbXSectionRefPnt>();
            foreach (XmlElement element in Elements(root, "Pnt"))
            {
                string pntName = element.GetAttribute("pntName");
                if (refPnts.ContainsKey(pntName))
                {
                    continue;
                }
                var refPnt = new DbXSectionRefPnt();
                refPnt.PointCtrl.PointName = pntName;
                refPnt.GroupName = element.GetAttribute("group");
                // A point written without a time is a date only (midnight).
                refPnt.MsrDate = ParseDate(element.GetAttribute("timeStamp")) ?? DateTime.UtcNow.Date;
                refPnt.Note = element.GetAttribute("desc");
                refPnt.CoordValue = ParseCoordText(element.InnerText);
                refPnt.PointType = PointTypeT.Undefined;
                refPnt.DataSource = DataSource.Design;
                refPnt.RecordedFunction = RecordedFunction.Undefined;
                refPnt.AddToDB(this.DBConnection);
                refPnts[pntName] = refPnt;
            }
            return refPnts;
        }

        private void ConvertXSectionSet(XmlElement element, Dictionary<string, DbXSectionRefPnt> refPnts)
        {
            DbAlignment alignment = FindAlignment(element.GetAttribute("refAlign"));
            if (alignment == null)
            {
                throw new XmlSchemaException();
            }
            string refVertical = element.GetAttribute("refVertical");
            List<DbVertical> verticals = DbVertical.GetVerticalListFromDB(this.DBConnection, alignment.AlignmentID);
            DbVertical vertical = (verticals == null) ? null : verticals.Find(delegate (DbVertical v) { return v.Name == refVertical; });
            if (vertical == null)
            {
                throw new XmlSchemaException();
            }

            var xSections = new DbXSections();
            xSections.AlignmentID = alignment.AlignmentID;
            xSections.VerticalID = vertical.VerticalID;
            // Only alignment="false" is written; an absent attribute leaves the flag unset.
            string alignmentValid = element.GetAttribute("alignment");
            if (alignmentValid == "false")
            {
                xSections.AlignmentValid = false;
            }
            else if (alignmentValid == "true")
            {
                xSections.AlignmentValid = true;
            }
            xSections.ProjectPhase = element.GetAttribute("projectPhase");
            xSections.AddToDB(this.DBConnection);

            var sectionElements = new List<XmlElement>(Elements(element, "XSection"));
            var xSectionList = new List<DbXSection>();
            for (int i = 0; i < sectionElements.Count; i++)
            {
                XmlElement before = sectionElements[i];
                XmlElement after = null;
                if (i + 1 < sectionElements.Count && !IsXSectChg(before) && IsXSectChg(sectionElements[i + 1]) &&
                    IsSameDist(ParseDistance(before.GetAttribute("cumulativeDist")), ParseDistance(sectionElements[i + 1].GetAttribute("cumulativeDist"))))
                {
                    after = sectionElements[++i];
                }
                xSectionList.Add(ConvertXSection(xSections, before, after, refPnts));
            }

            // From schema 4.0 on the targets follow the sections; in 2.0 they are inside each BuildForm.
            foreach (XmlElement targetElement in Elements(element, "FormCtrlTarget"))
            {
                ConvertFormCtrlTarget(targetElement, xSections, xSectionList);
            }
        }

        /// <summary>Writes one section from a single XSection element, or from the pair before and after a change.</summary>
        private DbXSection ConvertXSection(DbXSections xSections, XmlElement element, XmlElement after, Dictionary<string, DbXSectionRefPnt> refPnts)
        {
            var xSection = new DbXSection();
            xSection.XSectionsID = xSections.XSectionsID;
            xSection.XSectionName = element.GetAttribute("name");
            xSection.CumulativeDist = ParseDistance(element.GetAttribute("cumulativeDist"));
            xSection.ControlSect = (element.GetAttribute("controlSect") == "true");
            xSection.DirectionAngle = ParseDirectionAngle(element.GetAttribute("directionAngle"));
            xSection.TargetPntID = FindXSectionRefPntID(refPnts, element.GetAttribute("targetPntID"));
            if (after == null)
            {
                xSection.XSectChg = IsXSectChg(element);
                // 1: the shape changes here, but the section has no parts before and after.
                xSection.XSectChg2 = xSection.XSectChg ? (int?)1 : null;
            }
            else
            {
                xSection.XSectChg = true;
                xSection.XSectChg2 = 2;
                xSection.XSectionName2 = after.GetAttribute("name");
                xSection.ControlSect2 = (after.GetAttribute("controlSect") == "true") ? 0x02 : 0;
                xSection.DirectionAngle2 = ParseDirectionAngle(after.GetAttribute("directionAngle"));
                xSection.TargetPntID2 = FindXSectionRefPntID(refPnts, after.GetAttribute("targetPntID"));
            }
            xSection.Attributes = XSectAttributesT.DesignedData;
            xSection.AddToDB(this.DBConnection);

            if (after == null)
            {
                ConvertBuildForms(element, xSections, xSection, BuildFormAttributesT.None);
            }
            else
            {
                // 0x04: a form of the part before the change.
                ConvertBuildForms(element, xSections, xSection, 0x04);
                ConvertBuildForms(after, xSections, xSection, BuildFormAttributesT.XSectChg);
            }
            return xSection;
        }

        /// <summary>Writes the BuildForm and ExistingBuildForm elements of one XSection element.</summary>
        private void ConvertBuildForms(XmlElement element, DbXSections xSections, DbXSection xSection, int attributes)
        {
            foreach (XmlElement formElement in Elements(element, "BuildForm"))
            {
                var buildForm = new DbBuildForm();
                buildForm.XSectionID = xSection.XSectionID;
                buildForm.Name = formElement.GetAttribute("name");
                buildForm.XSectTypeID = GetXSectTypeID(formElement.GetAttribute("xSectType"));
                buildForm.Attributes = attributes;
                buildForm.AddToDB(this.DBConnection);

                Dictionary<string, DbComposedPnt> composedPnts = ConvertComposedPnts(formElement, buildForm);

                // Schema 2.0: the targets of the form, with the codes of its composed points as text.
                foreach (XmlElement targetElement in Elements(formElement, "FormCtrlTarget"))
                {
                    var target = new DbFormCtrlTarget();
                    SetFormCtrlTarget(targetElement, xSections, target);
                    target.AddToDB(this.DBConnection);
                    foreach (string code in targetElement.InnerText.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        DbComposedPnt composedPnt;
                        if (!composedPnts.TryGetValue(code, out composedPnt))
                        {
                            throw new XmlSchemaException();
                        }
                        AddFormCtrlTargetPnt(target, buildForm, composedPnt);
                    }
                }
            }

            foreach (XmlElement formElement in Elements(element, "ExistingBuildForm"))
            {
                var existingForm = new DbExistingBuildForm();
                existingForm.XSectionID = xSection.XSectionID;
                existingForm.Name = formElement.GetAttribute("name");
                existingForm.AddToDB(this.DBConnection);
                foreach (XmlElement pntElement in Elements(formElement, "ExistingComposedPnt"))
                {
                    // "offset height"
                    double[] values = ParseNumbers(pntElement.InnerText);
                    if (values.Length < 2)
                    {
                        throw new XmlSchemaException();
                    }
                    var existingPnt = new DbExistingComposedPnt();
                    existingPnt.ExistingBuildFormID = existingForm.ExistingBuildFormID;
                    existingPnt.Name = pntElement.GetAttribute("name");
                    existingPnt.CLOffset = values[0];
                    existingPnt.H = values[1];
                    existingPnt.AddToDB(this.DBConnection);
                }
            }
        }

        /// <summary>
        /// Writes the ComposedPnt elements of a build form. The first point gives its offset and
        /// height; every later one gives the segment from the point before it on its side (the
        /// centre point for the first point of a side), as XmlExportHelper.GetSlopeData writes it.
        /// </summary>
        /// <returns>The composed points by code.</returns>
        private Dictionary<string, DbComposedPnt> ConvertComposedPnts(XmlElement formElement, DbBuildForm buildForm)
        {
            var composedPnts = new Dictionary<string, DbComposedPnt>();
            DbComposedPnt first = null;
            DbComposedPnt center = null;
            DbComposedPnt lastLeft = null;
            DbComposedPnt lastRight = null;
            DbComposedPnt last = null;
            foreach (XmlElement element in Elements(formElement, "ComposedPnt"))
            {
                var composedPnt = new DbComposedPnt();
                composedPnt.BuildFormID = buildForm.BuildFormID;
                composedPnt.CPCode = element.GetAttribute("code");
                composedPnt.LocationType = ParseLocationType(element.GetAttribute("location"));
                composedPnt.ComponentType = ParseComponentType(element.GetAttribute("componentType"));
                // Only seriesPnt="false" is written.
                composedPnt.SeriesPnt = (element.GetAttribute("seriesPnt") != "false");
                // Schema 2.0 names the attribute slopeType, later versions dataType.
                composedPnt.SlopeType = ParseSlopeType(element.HasAttribute("dataType") ? element.GetAttribute("dataType") : element.GetAttribute("slopeType"));
                string existence = element.GetAttribute("existence");
                if (existence == "true")
                {
                    composedPnt.Existence = true;
                }
                else if (existence == "false")
                {
                    composedPnt.Existence = false;
                }

                double[] values = ParseNumbers(element.InnerText);
                if (values.Length < 2)
                {
                    throw new XmlSchemaException();
                }
                if (first == null)
                {
                    composedPnt.CLOffset = values[0];
                    composedPnt.H = values[1];
                    if (composedPnt.LocationType == LocationType.Center)
                    {
                        composedPnt.SlopeType = SlopeType.Center;
                    }
                }
                else
                {
                    // Each side starts from the centre point; without one, from the point before.
                    DbComposedPnt prev = (composedPnt.LocationType == LocationType.Left) ? lastLeft : lastRight;
                    SetSlopeData(composedPnt, prev ?? center ?? last, values);
                }
                composedPnt.AddToDB(this.DBConnection);

                if (first == null)
                {
                    first = composedPnt;
                }
                switch (composedPnt.LocationType)
                {
                    case LocationType.Center:
                        if (center == null)
                        {
                            center = composedPnt;
                        }
                        break;
                    case LocationType.Left:
                        lastLeft = composedPnt;
                        break;
                    default:
                        lastRight = composedPnt;
                        break;
                }
                last = composedPnt;
                if (!composedPnts.ContainsKey(composedPnt.CPCode))
                {
                    composedPnts[composedPnt.CPCode] = composedPnt;
                }
            }
            return composedPnts;
        }

        /// <summary>
        /// Offset and height of a composed point from the segment text, the reverse of
        /// XmlExportHelper.GetSlopeData: "width percent" (PercentWidth), "width height change"
        /// (WidthHeight), else "height change slope" with the width as slope times the height
        /// change. The width is measured outwards from the point before (to the left for a left point).
        /// </summary>
        private static void SetSlopeData(DbComposedPnt composedPnt, DbComposedPnt prevPnt, double[] values)
        {
            double width;
            double heightChange;
            if (composedPnt.SlopeType == SlopeType.PercentWidth)
            {
                width = values[0];
                heightChange = values[1] / 100.0 * Math.Abs(width);
            }
            else if (composedPnt.SlopeType == SlopeType.WidthHeight)
            {
                width = values[0];
                heightChange = values[1];
            }
            else
            {
                // Schema 2.0 writes the rate without its sign; the width is then taken outwards.
                heightChange = values[0];
                width = values[1] * Math.Abs(heightChange);
            }
            double offset = (double)prevPnt.CLOffset;
            composedPnt.CLOffset = (composedPnt.LocationType == LocationType.Left) ? offset - width : offset + width;
            composedPnt.H = (double)prevPnt.H + heightChange;
        }

        /// <summary>Writes a schema 4.0 FormCtrlTarget element and its FormCtrlTargetPnt children.</summary>
        private void ConvertFormCtrlTarget(XmlElement element, DbXSections xSections, List<DbXSection> xSectionList)
        {
            var target = new DbFormCtrlTarget();
            SetFormCtrlTarget(element, xSections, target);
            target.AddToDB(this.DBConnection);
            foreach (XmlElement pntElement in Elements(element, "FormCtrlTargetPnt"))
            {
                Distance cumulativeDist = ParseDistance(pntElement.GetAttribute("cumulativeDist"));
                DbXSection xSection = xSectionList.Find(delegate (DbXSection x) { return IsSameDist(x.CumulativeDist, cumulativeDist); });
                if (xSection == null)
                {
                    throw new XmlSchemaException();
                }
                DbBuildForm buildForm;
                DbComposedPnt composedPnt = FindComposedPnt(xSection, IsXSectChg(pntElement), pntElement.GetAttribute("buildFormName"), pntElement.GetAttribute("code"), out buildForm);
                if (composedPnt == null)
                {
                    throw new XmlSchemaException();
                }
                AddFormCtrlTargetPnt(target, buildForm, composedPnt);
            }
        }

        /// <summary>Attributes of a FormCtrlTarget element (workType only in schema 2.0).</summary>
        private static void SetFormCtrlTarget(XmlElement element, DbXSections xSections, DbFormCtrlTarget target)
        {
            target.XSectionsID = xSections.XSectionsID;
            target.WorkType = ParseFormCtrlWorkType(element.GetAttribute("workType"));
            target.ControlItem = ParseFormCtrlItemType(element.GetAttribute("controlItem"));
            target.TargetScope = element.GetAttribute("targetScope");
            target.TargetRegio = element.GetAttribute("targetRegio");
            target.TargetPntType = ParseFormCtrlPntType(element.GetAttribute("targetPntType"));
        }

        private void AddFormCtrlTargetPnt(DbFormCtrlTarget target, DbBuildForm buildForm, DbComposedPnt composedPnt)
        {
            var targetPnt = new DbFormCtrlTargetPnt();
            targetPnt.FormCtrlTargetID = target.FormCtrlTargetID;
            targetPnt.BuildFormID = buildForm.BuildFormID;
            targetPnt.ComposedPntID = composedPnt.ComposedPntID;
            targetPnt.AddToDB(this.DBConnection);
        }

        /// <summary>
        /// The composed point with this code in the section's part before (xSectChg false) or after
        /// the change, in the form of this name (any form when the name is empty).
        /// </summary>
        /// <returns>The point, or null when there is none; buildForm is its form.</returns>
        private DbComposedPnt FindComposedPnt(DbXSection xSection, bool xSectChg, string buildFormName, string code, out DbBuildForm buildForm)
        {
            buildForm = null;
            List<DbBuildForm> buildFormList = DbBuildForm.GetBuildFormListFromDB(this.DBConnection, xSection.XSectionID);
            if (buildFormList == null)
            {
                return null;
            }
            foreach (DbBuildForm form in buildFormList)
            {
                if (!string.IsNullOrEmpty(buildFormName) && form.Name != buildFormName)
                {
                    continue;
                }
                // Only a section read from a pair of elements has forms of two parts.
                if (xSection.XSectChg2 == 2 && form.CheckAttributesXSectChg(this.DBConnection) != xSectChg)
                {
                    continue;
                }
                List<DbComposedPnt> composedPntList = DbComposedPnt.GetComposedPntListFromDB(this.DBConnection, form.BuildFormID);
                DbComposedPnt composedPnt = (composedPntList == null) ? null : composedPntList.Find(delegate (DbComposedPnt cp) { return cp.CPCode == code; });
                if (composedPnt != null)
                {
                    buildForm = form;
                    return composedPnt;
                }
            }
            return null;
        }

        /// <summary>XSectTypeID of the kind of work, added on first use. No name is 掘削工, as XmlExportHelper writes a missing type.</summary>
        private int GetXSectTypeID(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "掘削工";
            }
            int xSectTypeID;
            if (!this.XSectTypeIDList.TryGetValue(name, out xSectTypeID))
            {
                var xSectType = new DbXSectType();
                xSectType.Name = name;
                xSectType.AddToDB(this.DBConnection);
                xSectTypeID = xSectType.XSectTypeID;
                this.XSectTypeIDList[name] = xSectTypeID;
            }
            return xSectTypeID;
        }

        /// <summary>Alignment of this name in the job (null when there is none).</summary>
        private DbAlignment FindAlignment(string name)
        {
            List<DbAlignment> alignments = DbAlignment.GetAlignmentListFromDB(this.DBConnection);
            return (alignments == null) ? null : alignments.Find(delegate (DbAlignment a) { return a.Name == name; });
        }

        /// <exception cref="XmlSchemaException">A name that no Pnt element defines.</exception>
        private static int? FindXSectionRefPntID(Dictionary<string, DbXSectionRefPnt> refPnts, string pntName)
        {
            if (string.IsNullOrEmpty(pntName))
            {
                return null;
            }
            DbXSectionRefPnt refPnt;
            if (!refPnts.TryGetValue(pntName, out refPnt))
            {
                throw new XmlSchemaException();
            }
            return refPnt.XSectionRefPntID;
        }

        private static bool IsXSectChg(XmlElement element)
        {
            return element.GetAttribute("xSectChg") == "true";
        }
        #endregion

        #region SurveySets

        /// <summary>
        /// Writes each SurveySets element as a station: equipment, setup way, time and note, the
        /// position (SurveyPosition) and its reference points (SurveyRefPnt, as backsight records).
        /// </summary>
        public bool ConvertSurveySets()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            foreach (XmlElement element in Elements(root, "SurveySets"))
            {
                var station = new DbStation();
                station.EquipmentType = ParseEquipmentType(element.GetAttribute("equipmentType"));
                station.SetupWay = ParseSetupWay(element.GetAttribute("setupType"));
                station.SetupDate = ParseDate(element.GetAttribute("timeStamp"));
                station.Note = element.GetAttribute("desc");

                XmlElement position = FirstElement(element, "SurveyPosition");
                if (position != null)
                {
                    string pntName = position.GetAttribute("pntName");
                    if (!string.IsNullOrEmpty(pntName))
                    {
                        station.StnPointID = AddPointName(pntName);
                    }
                    // The file gives the instrument height as a true height.
                    station.HeightMeasurementType = HeightMeasurementType.TrueHeight;
                    station.Hi = ParseDistance(position.GetAttribute("setHeight"));
                    double[] values = ParseNumbers(position.InnerText);
                    if (values.Length >= 3)
                    {
                        station.Ni = values[0];
                        station.Ei = values[1];
                        // The file's height is the instrument's (station height plus instrument height).
                        station.Zi = station.Hi.HasValue ? (Distance)(values[2] - (double)station.Hi) : (Distance)values[2];
                    }
                }
                station.AddToDB(this.DBConnection);
                // MeasurePnt elements name their station by this name (surveySets).
                this.StationIDList[element.GetAttribute("name")] = station.StationID;

                foreach (XmlElement refElement in Elements(element, "SurveyRefPnt"))
                {
                    var refPnt = new DbStationRefPnt();
                    refPnt.StationID = station.StationID;
                    refPnt.RefType = ParseRefType(refElement.GetAttribute("refType"));
                    string pntName = refElement.GetAttribute("pntName");
                    if (!string.IsNullOrEmpty(pntName))
                    {
                        var bsRaw = new DbBSRawData();
                        bsRaw.StationID = station.StationID;
                        bsRaw.PointID = AddPointName(pntName);
                        bsRaw.Ht = ParseDistance(refElement.GetAttribute("targetHeight"));
                        bsRaw.MsrDate = station.SetupDate ?? DateTime.UtcNow;
                        bsRaw.AddToDB(this.DBConnection);
                        refPnt.BSRawID = bsRaw.BSRawID;
                    }
                    refPnt.AddToDB(this.DBConnection);
                }
            }
            return true;
        }

        /// <summary>Adds a point name record and returns its ID.</summary>
        private int AddPointName(string pointName)
        {
            var pointCtrl = new DbPointNameControl();
            pointCtrl.PointName = pointName;
            pointCtrl.AddToDB(this.DBConnection);
            return pointCtrl.PointID;
        }
        #endregion

        #region MeasurePnts

        /// <summary>
        /// Writes each MeasurePnts element as a form-control measure point group and its MeasurePnt
        /// elements as measure points. Each point's observation is stored as imported raw data (the
        /// station from surveySets, the time, target and GNSS counts); the point is tied to the
        /// cross section at controlSect (the part after the change with xSectChg), the build form
        /// and the composed point targetPnt names, or keeps targetPnt as the user's code.
        /// Run after ConvertXSections and ConvertSurveySets.
        /// </summary>
        /// <param name="importMsrCoordinate">True to store each point's coordinate with its raw data.</param>
        /// <returns>False when a group names an alignment, or a point a cross section, the job does not hold.</returns>
        public bool ConvertMsrPnts(bool importMsrCoordinate)
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            foreach (XmlElement element in Elements(root, "MeasurePnts"))
            {
                var msrPnts = new DbFormControlMeasurePnts();
                msrPnts.Classification = element.GetAttribute("classification");
                msrPnts.WorkName = element.GetAttribute("koujimei");
                // Schema 2.0 names the observer sokuteisha, later versions operator.
                msrPnts.Observer = element.HasAttribute("operator") ? element.GetAttribute("operator") : element.GetAttribute("sokuteisha");
                msrPnts.Note = element.GetAttribute("desc");
                // Only deliverable groups are written to the file.
                msrPnts.Deliverable = true;
                List<DbXSection> xSectionList = null;
                string refAlign = element.GetAttribute("refAlign");
                if (!string.IsNullOrEmpty(refAlign))
                {
                    DbAlignment alignment = FindAlignment(refAlign);
                    if (alignment == null)
                    {
                        return false;
                    }
                    msrPnts.AlignmentID = alignment.AlignmentID;
                    xSectionList = GetXSectionList(alignment.AlignmentID);
                }
                msrPnts.AddToDB(this.DBConnection);

                foreach (XmlElement pntElement in Elements(element, "MeasurePnt"))
                {
                    if (!ConvertMsrPnt(pntElement, msrPnts, xSectionList, importMsrCoordinate))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool ConvertMsrPnt(XmlElement element, DbFormControlMeasurePnts msrPnts, List<DbXSection> xSectionList, bool importMsrCoordinate)
        {
            var msrPnt = new DbFormControlMeasurePnt();
            msrPnt.FCMsrPntsID = msrPnts.FCMsrPntsID;
            msrPnt.CumulativeDist = ParseDistance(element.GetAttribute("cumulativeDist"));
            msrPnt.CLOffset = ParseDistance(element.GetAttribute("cLOffset"));
            msrPnt.Note = element.GetAttribute("desc");
            // A template is not named in the file.
            msrPnt.TemplateID = 0;

            // ExtraFormControl points have no cross section.
            string targetPnt = element.GetAttribute("targetPnt");
            string controlSect = element.GetAttribute("controlSect");
            DbComposedPnt composedPnt = null;
            if (!string.IsNullOrEmpty(controlSect))
            {
                Distance cumulativeDist = ParseDistance(controlSect);
                DbXSection xSection = (xSectionList == null) ? null : xSectionList.Find(delegate (DbXSection x) { return IsSameDist(x.CumulativeDist, cumulativeDist); });
                if (xSection == null)
                {
                    return false;
                }
                msrPnt.XSectionID = xSection.XSectionID;
                DbBuildForm buildForm = null;
                if (!string.IsNullOrEmpty(targetPnt))
                {
                    composedPnt = FindComposedPnt(xSection, IsXSectChg(element), element.GetAttribute("buildFormName"), targetPnt, out buildForm);
                }
                if (buildForm == null)
                {
                    buildForm = FindBuildForm(xSection, IsXSectChg(element), element.GetAttribute("buildFormName"));
                }
                if (buildForm != null)
                {
                    msrPnt.BuildFormID = buildForm.BuildFormID;
                }
            }
            if (composedPnt != null)
            {
                msrPnt.TargetPointID = composedPnt.ComposedPntID;
            }
            else
            {
                msrPnt.UserCode = targetPnt;
            }

            DbImpRawData impRaw = ConvertImpRawData(element, importMsrCoordinate);
            msrPnt.ImpRawID = impRaw.ImpRawID;
            msrPnt.AddToDB(this.DBConnection);
            return true;
        }

        /// <summary>The observation of a MeasurePnt element as imported raw data, with its coordinate when wanted.</summary>
        private DbImpRawData ConvertImpRawData(XmlElement element, bool importMsrCoordinate)
        {
            var impRaw = new DbImpRawData();
            string pntName = element.GetAttribute("pntName");
            // The coordinate is written only when N, E and height are all known.
            double[] values = ParseNumbers(element.InnerText);
            if (importMsrCoordinate && values.Length >= 3)
            {
                var coordinate = new DbCoordinate();
                coordinate.PointCtrl.PointName = pntName;
                coordinate.CoordValue = new Coordinate(values[0], values[1], values[2]);
                coordinate.PointType = PointTypeT.MeasurePoint;
                coordinate.DataSource = DataSource.Upload;
                coordinate.RecordedFunction = RecordedFunction.FormControl;
                coordinate.AddToDB(this.DBConnection);
                impRaw.PointID = coordinate.PointCtrl.PointID;
                impRaw.CoordID = coordinate.CoordID;
            }
            else if (!string.IsNullOrEmpty(pntName))
            {
                impRaw.PointID = AddPointName(pntName);
            }

            int stationID;
            // 0: no station.
            impRaw.StationID = this.StationIDList.TryGetValue(element.GetAttribute("surveySets"), out stationID) ? stationID : 0;
            impRaw.MsrDate = ParseDate(element.GetAttribute("timeStamp")) ?? DateTime.UtcNow;
            // Reverse of XmlWriteHelper.GetMeasureTarget: 1 is NonPrism.
            string prismMethod = element.GetAttribute("prismMethod");
            if (prismMethod == "NonPrism")
            {
                impRaw.TargetType = 1;
            }
            else if (prismMethod == "Prism")
            {
                impRaw.TargetType = 0;
            }
            impRaw.NumSatellite = ParseInt(element.GetAttribute("satNum"));
            Distance rms = ParseDistance(element.GetAttribute("rms"));
            if (rms.HasValue)
            {
                impRaw.RMS = (double)rms;
            }
            impRaw.EpocNum = ParseInt(element.GetAttribute("epocNum"));
            impRaw.AddToDB(this.DBConnection);
            return impRaw;
        }

        /// <summary>The sections of every section set of the alignment.</summary>
        private List<DbXSection> GetXSectionList(int alignmentID)
        {
            var xSectionList = new List<DbXSection>();
            List<DbXSections> xSectionsList = DbXSections.GetXSectionsListFromDB(this.DBConnection);
            if (xSectionsList != null)
            {
                foreach (DbXSections xSections in xSectionsList)
                {
                    if (xSections.AlignmentID == alignmentID)
                    {
                        List<DbXSection> list = DbXSection.GetXSectionListFromDB(this.DBConnection, xSections.XSectionsID);
                        if (list != null)
                        {
                            xSectionList.AddRange(list);
                        }
                    }
                }
            }
            return xSectionList;
        }

        /// <summary>The form of this name in the section's part before or after the change (null when there is none).</summary>
        private DbBuildForm FindBuildForm(DbXSection xSection, bool xSectChg, string buildFormName)
        {
            if (string.IsNullOrEmpty(buildFormName))
            {
                return null;
            }
            List<DbBuildForm> buildFormList = DbBuildForm.GetBuildFormListFromDB(this.DBConnection, xSection.XSectionID);
            if (buildFormList == null)
            {
                return null;
            }
            return buildFormList.Find(delegate (DbBuildForm form)
            {
                return form.Name == buildFormName &&
                    (xSection.XSectChg2 != 2 || form.CheckAttributesXSectChg(this.DBConnection) == xSectChg);
            });
        }
        #endregion

        #region Surfaces (LandXML)

        /// <summary>
        /// Writes every LandXML Surfaces element: the group, each Surface with its Definition, the
        /// points (P) and the triangles (F), then the boundary of each surface as a background layer.
        /// </summary>
        /// <exception cref="DataExchangeException">ERR_LANDXML_SURFACE_TIN_OVER when a point or
        /// face number does not fit.</exception>
        public bool ConvertSurfaces()
        {
            XmlElement root = this.Document?.DocumentElement;
            if (root == null || this.DBConnection == null)
            {
                return false;
            }
            foreach (XmlElement surfacesElement in Elements(root, "Surfaces"))
            {
                var surfaces = new DbSurfaces();
                surfaces.Name = surfacesElement.GetAttribute("name");
                surfaces.Note = surfacesElement.GetAttribute("desc");
                surfaces.AddToDB(this.DBConnection);

                foreach (XmlElement surfaceElement in Elements(surfacesElement, "Surface"))
                {
                    var surface = new DbSurface();
                    surface.SurfacesID = surfaces.SurfacesID;
                    surface.Name = surfaceElement.GetAttribute("name");
                    surface.Note = surfaceElement.GetAttribute("desc");
                    surface.Type = DbSurface.StringToSurfaceType(GetPropertyValue(surfaceElement, "surfaceType"));
                    surface.AddToDB(this.DBConnection);

                    foreach (XmlElement definitionElement in Elements(surfaceElement, "Definition"))
                    {
                        ConvertSurfaceDefinition(surfaces, surface, definitionElement);
                    }
                }
            }
            return true;
        }

        private void ConvertSurfaceDefinition(DbSurfaces surfaces, DbSurface surface, XmlElement element)
        {
            var definition = new DbSurfaceDefinition();
            definition.SurfaceID = surface.SurfaceID;
            definition.Area2DSurf = ParseDistance(element.GetAttribute("area2DSurf"));
            definition.Area3DSurf = ParseDistance(element.GetAttribute("area3DSurf"));
            definition.ElevMax = (double)ParseDistance(element.GetAttribute("elevMax"));
            definition.ElevMin = (double)ParseDistance(element.GetAttribute("elevMin"));
            definition.AddToDB(this.DBConnection);

            var pnts = new List<DbSurfacePnts>();
            var faces = new List<DbSurfaceFaces>();
            try
            {
                foreach (XmlElement pntsElement in Elements(element, "Pnts"))
                {
                    foreach (XmlElement p in Elements(pntsElement, "P"))
                    {
                        // LandXML gives "northing easting elevation".
                        double[] values = ParseNumbers(p.InnerText);
                        var pnt = new DbSurfacePnts();
                        pnt.DefinitionID = definition.DefinitionID;
                        pnt.ID = int.Parse(p.GetAttribute("id"), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        pnt.Coord = new Coordinate(values[0], values[1], (values.Length > 2) ? (Distance)values[2] : Distance.DataEmpty);
                        pnts.Add(pnt);
                    }
                }
                foreach (XmlElement facesElement in Elements(element, "Faces"))
                {
                    foreach (XmlElement f in Elements(facesElement, "F"))
                    {
                        // Each face is three point ids (P id), the vertices of one triangle.
                        double[] values = ParseNumbers(f.InnerText);
                        var face = new DbSurfaceFaces();
                        face.DefinitionID = definition.DefinitionID;
                        face.Coord1ID = checked((int)values[0]);
                        face.Coord2ID = checked((int)values[1]);
                        face.Coord3ID = checked((int)values[2]);
                        faces.Add(face);
                    }
                }
            }
            catch (OverflowException)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_LANDXML_SURFACE_TIN_OVER);
            }
            catch (IndexOutOfRangeException)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_LANDXML_SURFACE_TIN_OVER);
            }

            DbSurfacePnts.AddToDB(this.DBConnection, pnts);
            DbSurfaceFaces.AddToDB(this.DBConnection, faces);
            DxfImporter.AddBoundaryPoints(this.DBConnection, surfaces, surface, pnts, faces);
        }

        /// <summary>Value of the Property with this label under the element's Feature elements.</summary>
        private static string GetPropertyValue(XmlElement element, string label)
        {
            foreach (XmlElement feature in Elements(element, "Feature"))
            {
                foreach (XmlElement property in Elements(feature, "Property"))
                {
                    if (property.GetAttribute("label") == label)
                    {
                        return property.GetAttribute("value");
                    }
                }
            }
            return string.Empty;
        }
        #endregion

        #region Helpers

        /// <summary>Child elements with this local name, in document order.</summary>
        private static IEnumerable<XmlElement> Elements(XmlNode parent, string localName)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                XmlElement element = child as XmlElement;
                if (element != null && element.LocalName == localName)
                {
                    yield return element;
                }
            }
        }

        private static XmlElement FirstElement(XmlNode parent, string localName)
        {
            foreach (XmlElement element in Elements(parent, localName))
            {
                return element;
            }
            return null;
        }

        /// <summary>Text of the first child element with this local name (empty if none).</summary>
        private static string ElementText(XmlNode parent, string localName)
        {
            XmlElement element = FirstElement(parent, localName);
            return (element == null) ? string.Empty : element.InnerText.Trim();
        }

        /// <summary>Number in the file's invariant form; empty or missing text gives DataEmpty.</summary>
        private static Distance ParseDistance(string text)
        {
            double value;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return Distance.DataEmpty;
        }

        /// <summary>Coordinate from the x (N), y (E) and E (height) attributes.</summary>
        private static Coordinate ParseCoord(XmlElement element)
        {
            return new Coordinate(ParseDistance(element.GetAttribute("x")),
                                  ParseDistance(element.GetAttribute("y")),
                                  ParseDistance(element.GetAttribute("E")));
        }

        /// <summary>Numbers separated by white space.</summary>
        private static double[] ParseNumbers(string text)
        {
            string[] items = text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var values = new double[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                values[i] = double.Parse(items[i], NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return values;
        }

        /// <summary>Local date and time of the file as UTC; empty text gives null.</summary>
        private static DateTime? ParseDate(string text)
        {
            DateTime value;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>Whole number; empty or missing text gives null.</summary>
        private static int? ParseInt(string text)
        {
            int value;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>Reverse of XmlWriteHelper.GetHorizontalMethod (with or without the space).</summary>
        private static HorizontalMethod ParseHorizontalMethod(string text)
        {
            return (text == "要素法") ? HorizontalMethod.Element : HorizontalMethod.IPCoord;
        }

        /// <summary>Reverse of XmlWriteHelper.GetDirectionType.</summary>
        private static DirectionType ParseDirection(string text)
        {
            return (text == "ccw") ? DirectionType.CCW : DirectionType.CW;
        }

        /// <summary>Reverse of XmlWriteHelper.GetVerticalPviType.</summary>
        /// <exception cref="XmlSchemaException">Text that is none of the three types.</exception>
        private static VerticalPviType ParseVerticalPviType(string text)
        {
            switch (text)
            {
                case "始点":
                    return VerticalPviType.StartPoint;
                case "中間点":
                    return VerticalPviType.IntermediatePoint;
                case "終点":
                    return VerticalPviType.EndPoint;
                default:
                    throw new XmlSchemaException();
            }
        }

        /// <summary>
        /// Reverse of XmlWriteHelper.GetEquipmentType. "2級TS" and "3級TS" stand for two classes
        /// each and are read as Class2 and Class3; other text gives null.
        /// </summary>
        private static EquipmentType? ParseEquipmentType(string text)
        {
            switch (text)
            {
                case "2級TS":
                    return EquipmentType.Class2;
                case "3級TS":
                    return EquipmentType.Class3;
                case "RTK_GNSS":
                    return EquipmentType.RTK_GNSS;
                default:
                    return null;
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetSetupWay; other text gives null.</summary>
        private static SetupWay? ParseSetupWay(string text)
        {
            switch (text)
            {
                case "既知点設置":
                    return SetupWay.Known;
                case "後方交会法":
                    return SetupWay.Resection;
                case "ローカライゼーションあり":
                    return SetupWay.Localized;
                case "ローカライゼーションなし":
                    return SetupWay.Unlocalized;
                default:
                    return null;
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetRefType.</summary>
        /// <exception cref="XmlSchemaException">Text that is none of the three types.</exception>
        private static RefType ParseRefType(string text)
        {
            switch (text)
            {
                case "2D":
                    return RefType.Ref_2D;
                case "3D":
                    return RefType.Ref_3D;
                case "BM":
                    return RefType.Ref_BM;
                default:
                    throw new XmlSchemaException();
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetStationType.</summary>
        private static StationType ParseStationType(string text)
        {
            switch (text)
            {
                case "SP":
                    return StationType.SP;
                case "STA":
                    return StationType.STA;
                case "距離標":
                    return StationType.Cumulative;
                default:
                    // "NO", and any other text, as SetStationType in XmlImport treats unknown types.
                    return StationType.NO;
            }
        }

        /// <summary>Cumulative distances equal to the 0.0001 m the file writes.</summary>
        private static bool IsSameDist(Distance lhs, Distance rhs)
        {
            return lhs.HasValue && rhs.HasValue && Math.Abs((double)lhs - (double)rhs) < 0.00005;
        }

        /// <summary>Coordinate from "N E" or "N E height" text; other text gives an empty coordinate.</summary>
        private static Coordinate ParseCoordText(string text)
        {
            double[] values = ParseNumbers(text);
            if (values.Length >= 3)
            {
                return new Coordinate(values[0], values[1], values[2]);
            }
            if (values.Length == 2)
            {
                return new Coordinate(values[0], values[1]);
            }
            return new Coordinate(Distance.DataEmpty, Distance.DataEmpty);
        }

        /// <summary>Direction angle in radians from the "d-mm-ss.sssss" text XmlWriteHelper writes; empty text gives null.</summary>
        private static double? ParseDirectionAngle(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            Angle angle = Angle.Parse(text, AngleUnit.DMS);
            return angle.HasValue ? (double?)angle : null;
        }

        /// <summary>Reverse of XmlWriteHelper.GetLocationType.</summary>
        private static LocationType ParseLocationType(string text)
        {
            switch (text)
            {
                case "Center":
                    return LocationType.Center;
                case "Left":
                    return LocationType.Left;
                case "Right":
                    return LocationType.Right;
                default:
                    return LocationType.Unknown;
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetComponentType, for the labels of every schema version; other text gives null.</summary>
        private static ComponentType? ParseComponentType(string text)
        {
            switch (text)
            {
                case "Roadbed(Fill)":
                    return ComponentType.RoadbedFill;
                case "Roadbed(Cut)":
                    return ComponentType.RoadbedCut;
                case "Slope(Fill)":
                    return ComponentType.SlopeFill;
                case "Slope(Cut)":
                    return ComponentType.SlopeCut;
                case "Berm(Fill)":
                    return ComponentType.BermFill;
                case "Berm(Cut)":
                    return ComponentType.BermCut;
                case "Other":
                    return ComponentType.Other;
                case "Roadbed":
                    return ComponentType.Roadbed;
                case "Slope":
                    return ComponentType.Slope;
                case "Berm":
                    return ComponentType.Berm;
                default:
                    return null;
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetSlopeType; no text is None.</summary>
        private static SlopeType ParseSlopeType(string text)
        {
            switch (text)
            {
                case "WidthHeight":
                    return SlopeType.WidthHeight;
                case "Percent":
                    return SlopeType.PercentWidth;
                case "Rate":
                    return SlopeType.RateHeight;
                default:
                    return SlopeType.None;
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetFormCtrlWorkType.</summary>
        private static FormCtrlWorkType ParseFormCtrlWorkType(string text)
        {
            return (text == "RE_FillWork") ? FormCtrlWorkType.RE_FillWork : FormCtrlWorkType.RE_CutWork;
        }

        /// <summary>Reverse of XmlWriteHelper.GetFormCtrlItemType; other text is Height.</summary>
        private static FormCtrlItemType ParseFormCtrlItemType(string text)
        {
            switch (text)
            {
                case "SlopeLength":
                    return FormCtrlItemType.SlopeLength;
                case "Width":
                    return FormCtrlItemType.Width;
                case "Length":
                    return FormCtrlItemType.Length;
                case "Thickness":
                    return FormCtrlItemType.Thickness;
                case "Depth":
                    return FormCtrlItemType.Depth;
                case "XSectArea":
                    return FormCtrlItemType.XSectArea;
                case "Area":
                    return FormCtrlItemType.Area;
                default:
                    return FormCtrlItemType.Height;
            }
        }

        /// <summary>Reverse of XmlWriteHelper.GetFormCtrlPntType (schema 2.0 writes ShoulderToe without the space); other text is None.</summary>
        private static FormCtrlPntType ParseFormCtrlPntType(string text)
        {
            switch (text)
            {
                case "Shoulder Toe":
                case "ShoulderToe":
                    return FormCtrlPntType.ShoulderToe;
                case "Toe Shoulder":
                    return FormCtrlPntType.ToeShoulder;
                case "Inner Outer":
                    return FormCtrlPntType.InnerOuter;
                case "Left Right":
                    return FormCtrlPntType.LeftRight;
                case "TargetPnt":
                    return FormCtrlPntType.TargetPnt;
                case "Upper Lower":
                    return FormCtrlPntType.UpperLower;
                case "Lower Upper":
                    return FormCtrlPntType.LowerUpper;
                default:
                    return FormCtrlPntType.None;
            }
        }
        #endregion
    }
}
