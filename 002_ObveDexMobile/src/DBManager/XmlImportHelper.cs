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
        #endregion
    }
}
