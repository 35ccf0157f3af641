/*
 * Turns a survey-and-design job stored in the database into XML elements: namespaces and header,
 * coordinate systems, control points, road alignments with horizontal and vertical geometry, cross
 * sections with build forms and control targets, measured points, and their instrument setups.
 * Callers first call Initialize to get the schema version and namespace URIs, then pass these to
 * each public Export method, which appends to an XmlWriter whose current element is already open.
 * Many branches depend on whether the version is at least Version400. Several checks throw
 * XmlSchemaException before writing a rejected value, and elements already written stay in the
 * writer. Stations referenced by measured points are collected while MeasurePnts are written and
 * are emitted afterwards as SurveySets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>Xml expoder</summary>
    public class XmlExportHelper
    {
        /// <summary>
        /// Read road data from database.
        /// </summary>
        /// <param name="dbConnection">DataBaseConnection object.</param>
        /// <param name="road">Return a DbRoad object from a database.</param>
        /// <returns>Returns false if not find data.</returns>
        public static bool RadRoadData(DBConnection dbConnection, out DbRoad road, out DbCRS crs)
        {
            // Both outputs start as null. A false result, or a road with no CRS reference, leaves
            // crs null for the caller.
            road = null;
            crs = null;

            if (dbConnection != null)
            {
                road = new DbRoad();
                // Only the road record with key 1 is read. Other road rows are never consulted by
                // this method.
                if (road.ReadFromDB(dbConnection, 1))
                {
                    // A road without a CRS reference still counts as success. The caller then
                    // holds a null crs, which ExportControlPoints and ExportAlignment turn into an
                    // empty refCRS or RefCRS value.
                    if (road.CrsID.HasValue)
                    {
                        crs = new DbCRS();
                        // The result of this CRS read is not checked, so the method returns true
                        // whether or not the CRS row was found.
                        crs.ReadFromDB(dbConnection, road.CrsID.Value);

                        return true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // False only when the connection is null or road record 1 cannot be read. In that case
            // road may still hold the unfilled DbRoad object.
            return false;
        }

        /// <summary>Output destination schema version</summary>
        public static bool Initialize(DBConnection dbConnection,
            out SchemaVersion schemaVersion,
            out string nsTSF,
            out string nsRGM,
            out string nsXSI,
            out string schemaLocation)
        {
			// Set default value
            schemaVersion = SchemaVersion.Default;
            // If the method returns false, the caller is left with SchemaVersion.Default and these
            // empty strings.
            nsRGM = nsTSF = nsXSI = schemaLocation = string.Empty;

            if (dbConnection != null)
            {
                JobInfo info = new JobInfo();
                // Without a readable job row the method returns false and the namespaces stay
                // empty.
                if (true == info.ReadFromDB(dbConnection))
                {
                    int iVersion = info.SchemaVersion;
					// Any stored number below Version400 collapses to Version200, which then takes
					// the final GetURI branch. Values at or above Version400 pass through
					// unchanged, including numbers that match no named enum member, because an int
					// cast to an enum is not range-checked.
					iVersion = (iVersion >= (int)SchemaVersion.Version400) ? iVersion : (int)SchemaVersion.Version200;
					// Get XMLSchemaInstance from DB
					schemaVersion = (SchemaVersion)(iVersion);

					// Set URI & others
					GetURI(schemaVersion, out nsTSF, out nsRGM, out nsXSI, out schemaLocation);

					return true;
				}
            }

			// Reached when the connection is null or the job row cannot be read.
			return false;
        }

		/// <summary>Select destination URI from SchemeVersion</summary>
		private static void GetURI(SchemaVersion schemaVersion, out string nsTSF, out string nsRGM, out string nsXSI, out string schemaLocation)
		{
			// Only exact matches pick the first three namespace sets. Version200, Default and any
			// other value fall through to the final branch. The XSI namespace is the standard XML
			// Schema instance URI in every branch. schemaLocation pairs the TSF namespace with its
			// schema file name, separated by a space, which is the form xsi:schemaLocation
			// expects.
			if (schemaVersion == SchemaVersion.Version410)
			{
				// Get uri for XMLSchemaInstance
				nsTSF = "http://www.nilim.go.jp/ts/main/TSFormControl-4.1";
				nsRGM = "http://www.nilim.go.jp/ts/main/RoadGM-1.1";
				nsXSI = "http://www.w3.org/2001/XMLSchema-instance";
				schemaLocation = "http://www.nilim.go.jp/ts/main/TSFormControl-4.1 TSFormControl-4.1.xsd";
			}
			else if (schemaVersion == SchemaVersion.Version400)
			{
				// Get uri for XMLSchemaInstance
				nsTSF = "http://www.nilim.go.jp/ts/main/TSFormControl-4.0";
				nsRGM = "http://www.nilim.go.jp/ts/main/RoadGM";
				nsXSI = "http://www.w3.org/2001/XMLSchema-instance";
				schemaLocation = "http://www.nilim.go.jp/ts/main/TSFormControl-4.0 TSFormControl-4.0.xsd";
			}
			else if (schemaVersion == SchemaVersion.VersionMAFF100)
			{
				// This set is chosen only for VersionMAFF100. As in the other branches, its
				// schemaLocation begins with the same string used as nsTSF.
				nsTSF = "http://www.maff.go.jp/j/nousin/sekkei/index.html/TSForm_Control_MAFF-1.0";
				nsRGM = "http://www.maff.go.jp/j/nousin/sekkei/index.html/MAFF_RoadGM-1.1";
				nsXSI = "http://www.w3.org/2001/XMLSchema-instance";
				schemaLocation = "http://www.maff.go.jp/j/nousin/sekkei/index.html/TSForm_Control_MAFF-1.0 TSForm_Control_MAFF-1.0.xsd";
			}
			else
			{
				// Get uri for XMLSchemaInstance
				nsTSF = "http://www.gis.nilim.go.jp/jouho/TSFormControl";
				nsRGM = "http://www.gis.nilim.go.jp/RoadGM";
				nsXSI = "http://www.w3.org/2001/XMLSchema-instance";
				schemaLocation = "http://www.gis.nilim.go.jp/jouho/TSFormControl TSFormControlData_20.xsd";
			}
		}

		/// <summary>Export namespace attributes of the root element</summary>
        public static bool ExportHeader(DBConnection dbConnection, XmlWriter writer,
			SchemaVersion schemaVersion,
            string nsTSF,
            string nsRGM,
            string nsXSI,
            string schemaLocation)
        {
            // Attributes are written onto the element the caller has already started. This must
            // therefore run right after the root's WriteStartElement and before any child content,
            // because XmlWriter rejects attributes once content has been written.
            if (dbConnection != null && writer != null)
            {
                // Declaring the tsf, rgm and xsi prefixes on the root lets every later element
                // written with nsTSF or nsRGM reuse these prefixes instead of redeclaring its
                // namespace.
                writer.WriteAttributeString("xmlns", "tsf", null, nsTSF);
                writer.WriteAttributeString("xmlns", "rgm", null, nsRGM);
                writer.WriteAttributeString("xmlns", "xsi", null, nsXSI);
                // This attribute is written in the xsi namespace, so it serializes as
                // xsi:schemaLocation using the prefix declared just above.
                writer.WriteAttributeString("schemaLocation", nsXSI, schemaLocation);

				// For schema version 400 or over
				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					// Export FileInfo node
					XmlExportHelper.ExportFileInfo(dbConnection, writer, nsTSF);

					// Export StructureType node
					XmlExportHelper.ExportStructureType(dbConnection, writer, nsTSF);
				}

				// Returns true even when the version-4 children wrote nothing. The result is false
				// only when the connection or writer is null.
				return true;
            }

            return false;
        }

		/// <summary>Export FileInfo node</summary>
		private static bool ExportFileInfo(DBConnection dbConnection, XmlWriter writer, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// Each design-file row becomes its own FileInfo element. An empty list writes none
				// and still returns true, while a null list returns false.
				List<DbDesignFileInfo> lstFileInfo = DbDesignFileInfo.GetDesignFileInfoListFromDB(dbConnection);
				if (lstFileInfo != null)
				{
					foreach (DbDesignFileInfo fileInfo in lstFileInfo)
					{
						writer.WriteStartElement("FileInfo", nsTSF);
                        // createDate is always written. changeDate and note appear only when
                        // present, so a file that was never changed carries just its creation
                        // time.
                        writer.WriteAttributeString("createDate", XmlWriteHelper.ToLocalTime(fileInfo.CreateDate));
						if (fileInfo.ChangeDate.HasValue)
						{
							writer.WriteAttributeString("changeDate", XmlWriteHelper.ToLocalTime(fileInfo.ChangeDate.Value));
						}
                        if (string.IsNullOrEmpty(fileInfo.Note) == false)
                        {
                            writer.WriteAttributeString("note", fileInfo.Note);
                        }
						writer.WriteEndElement();
					}

					// True for any non-null list, even an empty one.
					return true;
				}
			}

			return false;
		}

		/// <summary>Export StructureType node</summary>
		private static bool ExportStructureType(DBConnection dbConnection, XmlWriter writer, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// Only a single structure record is exported. When none is found, no StructureType
				// element is written and the method returns false.
				DbStructureInfo structInfo = DbStructureInfo.SearchDB(dbConnection);
				if (structInfo != null)
				{
					writer.WriteStartElement("StructureType", nsTSF);
					writer.WriteAttributeString("type", structInfo.StructureType);	// Required
					writer.WriteAttributeString("jobName", structInfo.WorkName);	// Required
                    if (string.IsNullOrEmpty(structInfo.CompanyName) == false)
					{
						writer.WriteAttributeString("company", structInfo.CompanyName);
					}
					// The stored station type is mapped to its XML text by
					// XmlWriteHelper.GetStationType.
					writer.WriteAttributeString("stationType", XmlWriteHelper.GetStationType(structInfo.StationType));	// Required
					writer.WriteEndElement();

					return true;
				}
			}

			// Reached when an argument is null or no structure record exists. ExportHeader ignores
			// this result.
			return false;
		}

		/// <summary>Export RoadGm CRSs node</summary>
        public static bool ExportCRS(DBConnection dbConnection, XmlWriter writer, string nsRGM)
        {
            if (dbConnection != null && writer != null)
            {
                // CRSs is opened before the list is read. A null or empty list therefore still
                // produces an empty CRSs element and a true result.
                writer.WriteStartElement("CRSs", nsRGM);

                List<DbCRS> lstCRS = DbCRS.GetCRSListFromDB(dbConnection);
                if (lstCRS != null)
                {
					// "X,Y" regular expression char is this.
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^([1-9]\(|1[0-9]\()X,Y\)", System.Text.RegularExpressions.RegexOptions.Compiled);

					// Each CRS is validated field by field while it is written. A bad value throws
					// after the CRS start tag, with earlier CRS siblings already in the writer, so
					// the caller has to discard the partial output.
					foreach (DbCRS CRS in lstCRS)
                    {
						writer.WriteStartElement("CRS", nsRGM);
						writer.WriteAttributeString("CRSName", CRS.CrsName);	// Required

						// GeodeticDatum must be exactly one of four fixed codes, compared
						// case-sensitively. Any other text, including null or empty, throws.
						if (CRS.GeodeticDatum != "JGD2000" && CRS.GeodeticDatum != "JGD2011" &&
						    CRS.GeodeticDatum != "WGS84" && CRS.GeodeticDatum != "TD")
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "GeodeticDatum."
							throw new XmlSchemaException();
						}
                        writer.WriteElementString("GeodeticDatum", nsRGM, CRS.GeodeticDatum);	// Required
                        writer.WriteStartElement("VerticalDatum", nsRGM);
                        writer.WriteAttributeString("StdName", CRS.VerticalDatumStdName);	// Require
                        // The height difference is formatted by XmlWriteHelper.ToString, the same
                        // formatter used for the distance values throughout this class.
                        writer.WriteAttributeString("DifferToTP", XmlWriteHelper.ToString(CRS.VerticalDatumDiffer));	// Required
                        writer.WriteEndElement();

						// The regex accepts a zone number from 1 to 19 followed by "(X,Y)" and is
						// anchored only at the start. For example, "9(X,Y)" and "12(X,Y)" pass,
						// while "20(X,Y)" and "0(X,Y)" throw. A null value makes Regex.Match throw
						// ArgumentNullException instead.
						if (!regex.Match(CRS.HorizontalCoordSys).Success)
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "HorizontalCoordinateSystem."
							throw new XmlSchemaException();
						}
						writer.WriteElementString("HorizontalCoordinateSystem", nsRGM, CRS.HorizontalCoordSys);	// Required

						// Only the single letter H, in upper or lower case, is accepted for the
						// vertical coordinate system.
						if (CRS.VerticalCoordSys != "H" && CRS.VerticalCoordSys != "h")
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "VerticalCoordinateSystem."
							throw new XmlSchemaException();
						}
						writer.WriteElementString("VerticalCoordinateSystem", nsRGM, CRS.VerticalCoordSys);	// Required

						// Remark is optional and is omitted when null or empty.
						if (!string.IsNullOrEmpty(CRS.Remark))
						{
							writer.WriteElementString("Remark", nsRGM, CRS.Remark);
						}
                        writer.WriteEndElement();
                    }
                }

                // Closes CRSs. This runs whether or not any CRS was found.
                writer.WriteEndElement();

                return true;
            }

            // False only for a null connection or writer. Nothing is written in that case.
            return false;
        }

		/// <summary>Export ControlPoints node</summary>
        public static bool ExportControlPoints(DBConnection dbConnection, XmlWriter writer, DbCRS crs, string nsTSF)
        {
            if (dbConnection != null && writer != null)
            {
				// ControlPoint exist?
                List<DbControlPoint> lstControlPoint = DbControlPoint.GetControlPointListFromDB(dbConnection);
                // The benchmark list is read here only to decide whether ControlPoints should
                // exist. ExportBenchMark reads it again itself.
                List<DbBenchMark> lstBenchMark = DbBenchMark.GetBenchMarkListFromDB(dbConnection);
				// The element is written when either list is non-null. A job with benchmarks but
				// no control points therefore still gets ControlPoints, containing only BenchMark
				// children.
				if (lstControlPoint != null || lstBenchMark != null)
				{
					// Export tagControlPoints element
					writer.WriteStartElement("ControlPoints", nsTSF);
					// A null crs yields an empty refCRS. The attribute is written regardless.
					string crsName = crs != null ? crs.CrsName : string.Empty;
					writer.WriteAttributeString("refCRS", crsName);	// Required

					// Export tagControlPoint element
					XmlExportHelper.ExportControlPoint(dbConnection, writer, lstControlPoint, nsTSF);

					// Export tagBenchMark element
					XmlExportHelper.ExportBenchMark(dbConnection, writer, nsTSF);

					// Closes ControlPoints after both child groups. ControlPoint children always
					// precede BenchMark children because of the call order above.
					writer.WriteEndElement();

					return true;
				}
            }

            // Also reached when both lists are null, in which case no ControlPoints element is
            // written.
            return false;
        }

		/// <summary>Export BenchMark node</summary>
		private static List<DbBenchMark> ExportBenchMark(DBConnection dbConnection, XmlWriter writer, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// The method's result is null on every path. Its only effect is the BenchMark
				// elements it writes.
				List<DbBenchMark> lstBenchMark = DbBenchMark.GetBenchMarkListFromDB(dbConnection);
				if (lstBenchMark != null)
				{
					foreach (DbBenchMark benchMark in lstBenchMark)
					{
						// The class name is checked before the element is started. An invalid name
						// therefore throws without leaving an unclosed BenchMark, although earlier
						// benchmarks remain written inside the open ControlPoints.
						if (XmlExportHelper.CheckBenchMarkClassName(benchMark.ClassName) == false)
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "class."
							throw new XmlSchemaException();
						}

						writer.WriteStartElement("BenchMark", nsTSF);

						writer.WriteAttributeString("name", benchMark.PointCtrl.PointName);	// Required
						// WriteCoord is called with its default third argument here, unlike the PI
						// and ElementPnt exports, which pass false.
						XmlWriteHelper.WriteCoord(writer, benchMark.CoordValue);	// Required

						// Empty class names pass validation and simply omit the attribute.
						if (string.IsNullOrEmpty(benchMark.ClassName) == false)
						{
							writer.WriteAttributeString("class", benchMark.ClassName);
						}
                        if (string.IsNullOrEmpty(benchMark.Note) == false)
                        {
                            writer.WriteAttributeString("note", benchMark.Note);
                        }

                        writer.WriteEndElement();
					}
				}
			}

			return null;
		}

		/// <summary>Check BenchMark ClassName</summary>
		private static bool CheckBenchMarkClassName(string className)
		{
			// A null or empty name is accepted, because the class attribute is optional and is
			// then not written.
			if (string.IsNullOrEmpty(className) == false)
			{
				//簡易水準点、一・二・三等水準点、1・2・3・4級水準点
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^(簡易|[一二三]等|[1-4]級)水準点", System.Text.RegularExpressions.RegexOptions.Compiled);
				// The pattern offers three alternatives for the leading part, followed by a fixed
				// ending. Only the start is anchored, so text after a match is allowed. The Regex
				// object is rebuilt with RegexOptions.Compiled on every call.
				return regex.Match(className).Success;
			}

			return true;
		}

		/// <summary>Export ControlPoint node</summary>
		private static bool ExportControlPoint(DBConnection dbConnection, XmlWriter writer, List<DbControlPoint> list, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// A null list still returns true, because only a null connection or writer counts
				// as failure.
				if (list != null)
				{
					foreach (DbControlPoint ctrlPnt in list)
					{
						// This uses the same check-then-start order as benchmarks: validation
						// throws before the ControlPoint tag is opened.
						if (XmlExportHelper.CheckControlPointClassName(ctrlPnt.ClassName) == false)
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "class."
							throw new XmlSchemaException();
						}

						// Write tgControlPoint element
						writer.WriteStartElement("ControlPoint", nsTSF);

						writer.WriteAttributeString("name", ctrlPnt.PointCtrl.PointName);	// Required
						XmlWriteHelper.WriteCoord(writer, ctrlPnt.CoordValue);	// Required

						if (string.IsNullOrEmpty(ctrlPnt.ClassName) == false)
						{
							writer.WriteAttributeString("class", ctrlPnt.ClassName);
						}
                        if (string.IsNullOrEmpty(ctrlPnt.Note) == false)
                        {
                            writer.WriteAttributeString("note", ctrlPnt.Note);
                        }

						writer.WriteEndElement();
					}
				}

				return true;
			}

			// Reached only for a null connection or writer.
			return false;
		}

		/// <summary>Check ControlPoint ClassName</summary>
		private static bool CheckControlPointClassName(string className)
		{
			if (string.IsNullOrEmpty(className) == false)
			{
				//電子基準点、一・二・三・四等三角点、1・2・3・4級基準点
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^(電子基準|[一二三四]等三角|[1-4]級基準)点", System.Text.RegularExpressions.RegexOptions.Compiled);
				// Like the benchmark check, three alternatives lead into a fixed ending, but the
				// middle alternative allows four numerals here instead of three.
				return regex.Match(className).Success;
			}

			return true;
		}

		/// <summary>Export RoadGm element</summary>
		public static bool ExportRoadGm(DBConnection dbConnection, XmlWriter writer, DbRoad road, DbCRS crs,
			SchemaVersion schemaVersion, string nsRGM)
        {
            // Nothing is written when the road is null or nsRGM is empty.
            if (dbConnection != null && writer != null && road != null && string.IsNullOrEmpty(nsRGM) == false)
            {
                writer.WriteStartElement("RoadGm", nsRGM);

                writer.WriteAttributeString("RouteName", road.RouteName);	// Required

				// Classification and DesignSpeed are each validated immediately before their
				// attribute. Either failure throws XmlSchemaException while RoadGm is still open,
				// with RouteName already written.
				if (XmlExportHelper.CheckDbRoadClassification(road) == false)
				{
					// RoadGM_1.1.xsd is a inner element of schema in tagName "Classification."
					throw new XmlSchemaException();
				}
				writer.WriteAttributeString("Classification", road.Classification);	// Required

				if (XmlExportHelper.CheckDbRoadDesignSpeed(road) == false)
				{
					// RoadGM_1.1.xsd is a inner element of schema in tagName "DesignSpeed."
					throw new XmlSchemaException();
				}
				// DesignSpeed cannot be null here because the check rejects null. Its ToString
				// therefore gives the plain integer, for example "60".
				writer.WriteAttributeString("DesignSpeed", road.DesignSpeed.ToString());	// Required

				// TrafficVolume is optional and is written only when it has a value.
				if (road.TrafficVolume.HasValue)
				{
					writer.WriteAttributeString("TrafficVolume", road.TrafficVolume.ToString());
				}

				// Export Alignment
                XmlExportHelper.ExportAlignment(dbConnection, writer, crs, schemaVersion, nsRGM);

                writer.WriteEndElement();
            }

            // The result is false on every path, including after RoadGm has been written. The
            // written element is the method's only output.
            return false;
        }

		/// <summary>Check road classification</summary>
		private static bool CheckDbRoadClassification(DbRoad road)
		{
			if (road != null)
			{
				// The leading number restricts the second one: 1 or 4 allows 1–4, 2 allows 1–2,
				// and 3 allows 1–5. A null Classification makes Match throw ArgumentNullException.
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^((第[14]種第[1-4]級)|(第2種第[1-2]級)|(第3種第[1-5]級))", System.Text.RegularExpressions.RegexOptions.Compiled);
				return regex.Match(road.Classification).Success;
			}

			// A null road counts as valid here, but ExportRoadGm never reaches this check with a
			// null road.
			return true;
		}

		/// <summary>Check road design speed</summary>
		private static bool CheckDbRoadDesignSpeed(DbRoad road)
		{
			if (road != null)
			{
				if (road.DesignSpeed.HasValue)
				{
					// Only eight discrete speeds pass. For example, 60 is accepted, while 70 or a
					// null speed fails and makes ExportRoadGm throw.
					if (road.DesignSpeed == 20 || road.DesignSpeed == 30 || road.DesignSpeed == 40 ||
						road.DesignSpeed == 50 || road.DesignSpeed == 60 || road.DesignSpeed == 80 ||
						road.DesignSpeed == 100 || road.DesignSpeed == 120)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>Export Alignment node</summary>
		private static bool ExportAlignment(DBConnection dbConnection, XmlWriter writer, DbCRS crs,
			SchemaVersion schemaVersion, string nsRGM)
		{
            if (dbConnection != null && writer != null)
            {
                // A null list writes no Alignments element, while an empty list writes an empty
                // one.
                List<DbAlignment> lstAlignment = DbAlignment.GetAlignmentListFromDB(dbConnection);
                if (lstAlignment != null)
                {
					// Export tagAlignments node
                    writer.WriteStartElement("Alignments", nsRGM);

					foreach (DbAlignment alignment in lstAlignment)
					{
						// Export tagAlignment node
						writer.WriteStartElement("Alignment", nsRGM);

						writer.WriteAttributeString("Name", alignment.Name);	// Required
						// Every alignment references the same CRS name, the one passed in
						// alongside the road.
						string crsName = crs != null ? crs.CrsName : string.Empty;
						writer.WriteAttributeString("RefCRS", crsName);	// Required
                        if (string.IsNullOrEmpty(alignment.Note) == false)
                        {
                            writer.WriteAttributeString("Note", alignment.Note);
                        }

						// Export Horizontal node
                        XmlExportHelper.ExportHorizontal(dbConnection, writer, schemaVersion, alignment.AlignmentID, nsRGM);
						// Export Vertical node
                        XmlExportHelper.ExportVertical(dbConnection, writer, alignment.AlignmentID, nsRGM);

						// Each Alignment holds its Horizontal element first and then its Vertical
						// elements, following the call order above.
						writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    return true;
                }
            }

            // Also reached when the alignment list is null. ExportRoadGm ignores this result.
            return false;
		}

		/// <summary>Export Horizontal node</summary>
		private static bool ExportHorizontal(DBConnection dbConnection, XmlWriter writer,
			SchemaVersion schemaVersion, int alignmentID, string nsRGM)
        {
            if (dbConnection != null && writer != null)
            {
                // At most one Horizontal is written per alignment. If none is found, the Alignment
                // element gets no Horizontal child.
                DbHorizontal horizontal = DbHorizontal.SearchDB(dbConnection, alignmentID);
                if (horizontal != null)
                {
                    // Export Horizontal node
                    writer.WriteStartElement("Horizontal", nsRGM);

                    // Export Horizontal node's Attributes
                    writer.WriteAttributeString("Name", horizontal.Name);	// Required
                    writer.WriteAttributeString("StartStationNO", XmlWriteHelper.ToString(horizontal.StartStationNO));	// Required
                    writer.WriteAttributeString("StartAddDist", XmlWriteHelper.ToString(horizontal.StartAddDist));	// Required
					writer.WriteAttributeString("CumulativeDist", XmlWriteHelper.ToString(horizontal.CumulativeDist));	// Required
					writer.WriteAttributeString("EndStationNO", XmlWriteHelper.ToString(horizontal.EndStationNO));	// Required
					writer.WriteAttributeString("EndAddDist", XmlWriteHelper.ToString(horizontal.EndAddDist));	// Required
					writer.WriteAttributeString("Length", XmlWriteHelper.ToString(horizontal.Length));	// Required
					// The method text depends on the schema version, so the same stored method can
					// serialize differently for 2.0 and 4.x.
					writer.WriteAttributeString("Method", XmlWriteHelper.GetHorizontalMethod(horizontal.Method, schemaVersion));	// Required
                    
					if (string.IsNullOrEmpty(horizontal.Note) == false)
                    {
                        writer.WriteAttributeString("Note", horizontal.Note);
                    }

                    // Export StationEquation node
                    XmlExportHelper.ExportStationEquation(dbConnection, writer, horizontal, nsRGM);

                    // Export ElementPnts node
                    XmlExportHelper.ExportElementPnt(dbConnection, writer, horizontal.HorizontalID, nsRGM);

                    // Export PIs node
                    XmlExportHelper.ExportPI(dbConnection, writer, horizontal.HorizontalID, nsRGM);

                    // Export GmElement's node
                    XmlExportHelper.ExportGmElement(dbConnection, writer, horizontal, nsRGM);

                    // The children above are written in a fixed order: StationEquation,
                    // ElementPnts, PIs, then one GmElement per geometry element. Reordering the
                    // calls reorders the XML.
                    writer.WriteEndElement();

                    return true;
                }
            }

            // Also returned when no Horizontal exists for the alignment.
            return false;
		}

		/// <summary>Export StationEquation node</summary>
		private static bool ExportStationEquation(DBConnection dbConnection, XmlWriter writer,
			DbHorizontal horizontal,
			string nsRGM)
		{
			// StationEquation is always written for a non-null horizontal, with an Interval child
			// even when there are no Brake rows.
			if (dbConnection != null && writer != null && horizontal != null)
			{
				// Export StationEquation node
				writer.WriteStartElement("StationEquation", nsRGM);

				// Export Interval node
				writer.WriteStartElement("Interval", nsRGM);
				writer.WriteAttributeString("Main", XmlWriteHelper.ToString(horizontal.IntervalMain));	// Required
				// The sub interval is optional. The main interval is always written.
				if (horizontal.IntervalSub.HasValue)
				{
					writer.WriteAttributeString("Sub", XmlWriteHelper.ToString(horizontal.IntervalSub));
				}
				writer.WriteEndElement();

				// Export Brake node
				XmlExportHelper.ExportBrake(dbConnection, writer, horizontal.HorizontalID, nsRGM);

				writer.WriteEndElement();

				return true;
			}

			// Reached only when an argument is null.
			return false;
		}

		/// <summary>Export Brake node</summary>
		private static bool ExportBrake(DBConnection dbConnection, XmlWriter writer,
			int horizontalID,
			string nsRGM)
		{
			if (dbConnection != null && writer != null)
			{
				// Brake rows are keyed by the horizontal ID. A null or empty list writes nothing
				// and returns false, which the caller ignores.
				List<DbBrake> listBrake = DbBrake.GetBrakeListFromDB(dbConnection, horizontalID);
				if (listBrake != null && listBrake.Count > 0)
				{
					// Export tagBrake node
					foreach (DbBrake brake in listBrake)
					{
						// Export tagBrake node
						writer.WriteStartElement("Brake", nsRGM);

						// The two "before" values are each optional. The cumulative distance and
						// the two "after" values are always written.
						if (brake.BeforStationNO.HasValue)
						{
							writer.WriteAttributeString("BeforeStationNO", XmlWriteHelper.ToString(brake.BeforStationNO));
						}
						if (brake.BeforAddDist.HasValue)
						{
							writer.WriteAttributeString("BeforeAddDist", XmlWriteHelper.ToString(brake.BeforAddDist));
						}
						writer.WriteAttributeString("CumulativeDist", XmlWriteHelper.ToString(brake.CumulativeDist));	// Required
						writer.WriteAttributeString("AfterStationNO", XmlWriteHelper.ToString(brake.AfterStationNO));	// Required
						writer.WriteAttributeString("AfterAddDist", XmlWriteHelper.ToString(brake.AfterAddDist));	// Required

						writer.WriteEndElement();
					}

					return true;
				}
			}

			// Also returned when a horizontal has no brakes.
			return false;
		}

		/// <summary>Export PI node</summary>
		private static bool ExportPI(DBConnection dbConnection, XmlWriter writer,
			int horizontalID,
			string nsRGM)
		{
			if (dbConnection != null && writer != null)
			{
				// The PIs container is written only when at least one PI exists.
				List<DbPI> ptList = DbPI.GetPIListFromDB(dbConnection, horizontalID);
				if (ptList != null && ptList.Count > 0)
				{
					// Export tagPIs node
					writer.WriteStartElement("PIs", nsRGM);

					foreach (DbPI pi in ptList)
					{
						// Export tagPI node
						writer.WriteStartElement("PI", nsRGM);

						writer.WriteAttributeString("Name", pi.PointCtrl.PointName);	// Required
						// false is passed to WriteCoord for PI and ElementPnt, unlike control
						// points, benchmarks and intermediate points, which use the default.
						XmlWriteHelper.WriteCoord(writer, pi.CoordValue, false);	// Required

						if (string.IsNullOrEmpty(pi.Note) == false)
						{
							writer.WriteAttributeString("Note", pi.Note);
						}

						// Export tagPI node
						writer.WriteEndElement();
					}

					// Export tagPIs node
					writer.WriteEndElement();

					return true;
				}
			}

			// Returned when no PIs exist, so no empty PIs element is written.
			return false;
		}

		/// <summary>Export ElementPnt element</summary>
		private static bool ExportElementPnt(DBConnection dbConnection, XmlWriter writer,
			int horizontalID,
			string nsRGM)
		{
			if (dbConnection != null && writer != null)
			{
				List<DbElementPnt> listElementPnt = DbElementPnt.GetElementPntListFromDB(dbConnection, horizontalID);

				if (listElementPnt != null)
				{
					// At least two element points are required. One or zero throws before anything
					// for ElementPnts is written, while a null list silently writes nothing.
					if (listElementPnt.Count < 2)
					{
						// "ElementPnt" number is less than 2.
						// RoadGM_1.1.xsd is a inner element of schema in tagName "ElementPnt."
						throw new XmlSchemaException();
					}

					// Export tagElementPnts
					writer.WriteStartElement("ElementPnts", nsRGM);

					foreach (DbElementPnt elementPnt in listElementPnt)
					{
						// Export ElementPnts
						writer.WriteStartElement("ElementPnt", nsRGM);

						writer.WriteAttributeString("Name", elementPnt.PointCtrl.PointName);	// Required
						XmlWriteHelper.WriteCoord(writer, elementPnt.CoordValue, false);	// Required

						if (string.IsNullOrEmpty(elementPnt.Note) == false)
						{
							writer.WriteAttributeString("Note", elementPnt.Note);
						}

						// Export tagElementPnt node
						writer.WriteEndElement();
					}

					// Export tagElementPnts node
					writer.WriteEndElement();

					return true;
				}
			}

			// Also returned for a null element-point list.
			return false;
		}

		/// <summary>Export GmElement node</summary>
		private static bool ExportGmElement(DBConnection dbConnection, XmlWriter writer,
			DbHorizontal horizontal,
			string nsRGM)
		{
			// This method does not check its arguments for null. A null horizontal throws
			// NullReferenceException at the HorizontalID access.
			List<DbGmElement> list = DbGmElement.GetGmElementListFromDB(dbConnection, horizontal.HorizontalID);
			if (list != null && list.Count > 0)
			{
				foreach (DbGmElement element in list)
				{
					// Export GmElement node
					writer.WriteStartElement("GmElement", nsRGM);

					// Export GmElement node's Attributes
					writer.WriteAttributeString("Name", element.ElementName);	// Required
					// Start and end point names are looked up by point ID. A missing point just
					// omits its attribute.
					DbElementPnt ptn1 = DbElementPnt.SearchDB(dbConnection, element.StartPntID);
					if (ptn1 != null)
					{
						writer.WriteAttributeString("StartElementPnt", ptn1.PointCtrl.PointName);	// Required
					}
					DbElementPnt ptn2 = DbElementPnt.SearchDB(dbConnection, element.EndPntID);
					if (ptn2 != null)
					{
						writer.WriteAttributeString("EndElementPnt", ptn2.PointCtrl.PointName);	// Required
					}
					if (element.PI_ID.HasValue)
					{
						// RefPI holds the name of the PI row whose ID the element stores. It is
						// written only when PI_ID has a value.
						DbPI ptn3 = DbPI.SearchDB(dbConnection, element.PI_ID.Value);
						writer.WriteAttributeString("RefPI", ptn3.PointCtrl.PointName);
					}

					// Export Direct, Curve, Clothoid node
					XmlExportHelper.ExportGmElementItem(writer, element, nsRGM);

					// Export GmElement node
					writer.WriteEndElement();
				}

				return true;
			}

			// Returned when the horizontal has no geometry elements.
			return false;
		}

		/// <summary>
		/// Export Direct, Curve, Clothoid node
		/// </summary>
		/// <param name="writer">XmlWriter object.</param>
		/// <param name="gmElement">DbGmElement object.</param>
		/// <param name="nsRGM">Namespace uri of tagRG.</param>
		/// <returns>Return false if something error is occurred.</returns>
		private static bool ExportGmElementItem(XmlWriter writer, DbGmElement gmElement, string nsRGM)
		{
			if (writer != null && gmElement != null)
			{
				// Each geometry kind writes a different child element. Any other LineType matches
				// no case, writes no child and still returns true.
				switch (gmElement.LineType)
				{
					case LineElementType.StraightLine:
						// Export Line node
						writer.WriteStartElement("Line", nsRGM);
						if (string.IsNullOrEmpty(gmElement.LineName) == false)
						{
							writer.WriteAttributeString("Name", gmElement.LineName);
						}
						// In each of the three branches, Length is written only when LengthExport
						// is set and a length value exists.
						if (gmElement.LengthExport && gmElement.Length.HasValue)
						{// tagDirect出力指定がtrueの場合のみ、tagDirect長さを出力
							writer.WriteAttributeString("Length", XmlWriteHelper.ToString(gmElement.Length));
						}
						writer.WriteEndElement();
						break;

					case LineElementType.CurveLine:
						// Export Curve node
						writer.WriteStartElement("Curve", nsRGM);
						if (string.IsNullOrEmpty(gmElement.LineName) == false)
						{
							writer.WriteAttributeString("Name", gmElement.LineName);
						}
						// Direction.Value throws InvalidOperationException if a curve has no
						// direction, as Nullable<T>.Value does for an empty value.
						writer.WriteAttributeString("Direction", XmlWriteHelper.GetDirectionType(gmElement.Direction.Value));
						writer.WriteAttributeString("Radius", XmlWriteHelper.ToString(gmElement.R1));
						if (gmElement.LengthExport && gmElement.Length.HasValue)
						{
							writer.WriteAttributeString("Length", XmlWriteHelper.ToString(gmElement.Length));
						}

						writer.WriteEndElement();
						break;

					case LineElementType.ClothoidCurveLine:
						// Export Clothoid node
						writer.WriteStartElement("Clothoid", nsRGM);

						if (string.IsNullOrEmpty(gmElement.LineName) == false)
						{
							writer.WriteAttributeString("Name", gmElement.LineName);
						}
						writer.WriteAttributeString("Direction", XmlWriteHelper.GetDirectionType(gmElement.Direction.Value));	// Required
						writer.WriteAttributeString("StartRadius", XmlWriteHelper.ToString(gmElement.R1));	// Required
						writer.WriteAttributeString("EndRadius", XmlWriteHelper.ToString(gmElement.R2));	// Required
						// A is cast to Distance so that it is formatted through the same
						// XmlWriteHelper overload as the radii and lengths.
						writer.WriteAttributeString("A", XmlWriteHelper.ToString((Distance)(gmElement.A.Value)));	// Required
						if (gmElement.LengthExport && gmElement.Length.HasValue)
						{
							writer.WriteAttributeString("Length", XmlWriteHelper.ToString(gmElement.Length));
						}
						writer.WriteEndElement();
						break;
				}

				return true;
			}

			// Reached only when the writer or element is null.
			return false;
		}

		/// <summary>Export IntermediatePnt node</summary>
		private static bool ExportIntermediatePnt(DBConnection dbConnection, XmlWriter writer,
			DbHorizontal horizontal, string nsRGM)
		{
			// Writes IntermediatePnts for one horizontal. Every attribute beyond the name and
			// coordinate is optional, and nothing is written when the list is null or empty.
			if (dbConnection != null && writer != null && horizontal != null)
			{
				// Get list of DbIntermediatePnt
				List<DbIntermediatePnt> lstInterPnt = DbIntermediatePnt.GetIntermediatePntListFromDB(dbConnection, horizontal.HorizontalID);
				if (lstInterPnt != null && lstInterPnt.Count > 0)
				{
					// Export IntermediatePnts node
					writer.WriteStartElement("IntermediatePnts", nsRGM);

					// Export IntermediatePnt node
					foreach (DbIntermediatePnt interPnt in lstInterPnt)
					{
						// Export IntermediatePnt node
						writer.WriteStartElement("IntermediatePnt", nsRGM);

						// Export Attributes
						writer.WriteAttributeString("Name", interPnt.PointCtrl.PointName);	// Required
						// Uses WriteCoord's default third argument, like control points and
						// benchmarks.
						XmlWriteHelper.WriteCoord(writer, interPnt.CoordValue);	// Required
						if (string.IsNullOrEmpty(interPnt.Note) == false)
						{
							writer.WriteAttributeString("Note", interPnt.Note);
						}
						// The cumulative distance and tangent angle are each written only when
						// present.
						if (interPnt.CumulativeDist.HasValue)
						{
							writer.WriteAttributeString("CumulativeDist", XmlWriteHelper.ToString(interPnt.CumulativeDist));
						}
						if (interPnt.TangentAngle.HasValue)
						{
							writer.WriteAttributeString("TangentDirectionAngle", XmlWriteHelper.ToString(interPnt.TangentAngle));
						}

						// Export IntermediatePnt node
						writer.WriteEndElement();
					}

					// Export IntermediatePnts node
					writer.WriteEndElement();

					return true;
				}
			}

			// Returned for null arguments or when no intermediate points exist.
			return false;
		}

		/// <summary>Export Vertical node</summary>
		private static bool ExportVertical(DBConnection dbConnection, XmlWriter writer,
			int alignmentID, string nsRGM)
		{
			// Both lookups run before the null checks and are keyed by alignmentID. brakeList
			// feeds every NumberPoint below, so the station numbers account for those brakes.
			DbHorizontal horizontal = DbHorizontal.SearchDB(dbConnection, alignmentID);
			List<DbBrake> brakeList = DbBrake.GetBrakeListFromDB(dbConnection, alignmentID);
			if (dbConnection != null && writer != null && horizontal != null)
			{
				// Get Vertical
				List<DbVertical> listVertical = DbVertical.GetVerticalListFromDB(dbConnection, alignmentID);
				// Each DbVertical becomes one Vertical element that names the horizontal it refers
				// to.
				if (listVertical != null && listVertical.Count > 0)
				{
					foreach (DbVertical vertical in listVertical)
					{
						// Get PVIPoint
						List<DbPVIPnt> listPVIPnt = DbPVIPnt.GetPVIPntListFromDB(dbConnection, vertical.VerticalID);
						// At least two PVI points are needed, because the end station comes from
						// the last one. Fewer points, or a null list, throws before the Vertical
						// tag opens.
						if (listPVIPnt == null || listPVIPnt.Count < 2)
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "PVIPnt."
							throw new XmlSchemaException();
						}

						// Export Vertical node
						writer.WriteStartElement("Vertical", nsRGM);	// Required

						writer.WriteAttributeString("Name", vertical.Name);	// Required
						writer.WriteAttributeString("RefHorizontalName", horizontal.Name);	// Required

						// Get StationNo, AddDist
						Distance loopDist = XmlWriteHelper.Round(vertical.CumulativeDist);
						// NumberPoint turns a cumulative distance into a StationNO plus an AddDist
						// along the horizontal. One instance is reused: first for the vertical's
						// start distance, then for the rounded distance of the last PVI point.
						NumberPoint numberPoint = new NumberPoint(horizontal, brakeList);
						numberPoint.CalcStationNo(loopDist);

						writer.WriteAttributeString("StartStationNO", XmlWriteHelper.ToString(numberPoint.StationNO)); // Required
						writer.WriteAttributeString("StartAddDist", XmlWriteHelper.ToString(numberPoint.AddDist));	// Required
						writer.WriteAttributeString("CumulativeDist", XmlWriteHelper.ToString(loopDist)); // Required
						// For example, a vertical starting at cumulative 100.0 whose last PVI lies
						// at 340.0 reports its start station from 100.0 and its end station from
						// 340.0, each after rounding.
						loopDist = XmlWriteHelper.Round(listPVIPnt[listPVIPnt.Count - 1].CumulativeDist);
						numberPoint.CalcStationNo(loopDist);
						writer.WriteAttributeString("EndStationNO", numberPoint.StationNO.ToString());	// Required
						writer.WriteAttributeString("EndAddDist", XmlWriteHelper.ToString(numberPoint.AddDist));	// Required

						// Length and Note are optional on Vertical.
						if (vertical.Length.HasValue)
						{
							writer.WriteAttributeString("Length", XmlWriteHelper.ToString(vertical.Length));
						}
						if (string.IsNullOrEmpty(vertical.Note) == false)
						{
							writer.WriteAttributeString("Note", vertical.Note);
						}

						// Export PVI node
						XmlExportHelper.ExportPVI(dbConnection, writer, listPVIPnt, horizontal, brakeList, nsRGM);

						// Export Vertical node
						writer.WriteEndElement();
					}

					return true;
				}
			}

			// Returned when there is no horizontal or no vertical rows. ExportAlignment ignores
			// the result.
			return false;
		}

		/// <summary>Export PVI node</summary>
		private static bool ExportPVI(DBConnection dbConnection, XmlWriter writer,
			List<DbPVIPnt> pviList, DbHorizontal horizontal, List<DbBrake> brakeList,
			string nsRGM)
		{
			// An empty PVI list returns false. ExportVertical has already rejected lists with
			// fewer than two points.
			if (dbConnection != null && writer != null && horizontal != null && pviList != null && pviList.Count > 0)
			{
				foreach (DbPVIPnt pvi in pviList)
				{
					// Check VCL & VCR
					if (pvi.PVItype == VerticalPviType.IntermediatePoint)
					{
						// An intermediate PVI needs a vertical curve, either an exportable VCL or
						// a VCR. For example, VCL 60 with VCLExport false and no VCR throws, while
						// the same point with a VCR set passes.
						if ((pvi.VCLExport == false || !pvi.VCL.HasValue) && (!pvi.VCR.HasValue))
						{
							// RoadGM_1.1.xsd is a inner element of schema in tagName "PVI(category=Intermediate Point)."
							throw new XmlSchemaException();
						}
					}

					// Export PVI node
					writer.WriteStartElement("PVI", nsRGM);
					// Export tagPVI node's Attributes
					writer.WriteAttributeString("PVIType", XmlWriteHelper.GetVerticalPviType(pvi.PVItype));	// Required

					// Export PVIPnt node
					XmlExportHelper.ExportPVIPnt(dbConnection, writer, pvi, horizontal, brakeList, nsRGM);

					writer.WriteEndElement();
				}

				return true;
			}

			// Reached only for null arguments or an empty list.
			return false;
		}

		/// <summary>Export PVIPnt node</summary>
		private static bool ExportPVIPnt(DBConnection dbConnection, XmlWriter writer,
			DbPVIPnt pvi, DbHorizontal horizontal, List<DbBrake> brakeList, string nsRGM)
		{
			if (dbConnection != null && writer != null && pvi != null && horizontal != null)
			{
				// Get StaionNo & AddDist
				Distance loopDist = XmlWriteHelper.Round(pvi.CumulativeDist);
				// A fresh NumberPoint per PVI point converts its rounded cumulative distance into
				// StationNO and AddDist, using the same horizontal and brakes as the enclosing
				// Vertical.
				NumberPoint numberPoint = new NumberPoint(horizontal, brakeList);
				numberPoint.CalcStationNo(loopDist);

				// Export PVIPnt node
				writer.WriteStartElement("PVIPnt", nsRGM);

				// Export PVIPnt node's Attributes
				writer.WriteAttributeString("StationNO", XmlWriteHelper.ToString(numberPoint.StationNO)); // Required
				writer.WriteAttributeString("AddDist", XmlWriteHelper.ToString(numberPoint.AddDist));	// Required

				writer.WriteAttributeString("CumulativeDist", XmlWriteHelper.ToString(loopDist));	// Required
				// The PH value is written under the attribute name E.
				writer.WriteAttributeString("E", XmlWriteHelper.ToString(pvi.PH));	// Required
				// VCL is written only if it is both marked for export and present. VCR is written
				// whenever it is present.
				if (pvi.VCLExport && pvi.VCL.HasValue)
				{
					writer.WriteAttributeString("VCL", XmlWriteHelper.ToString(pvi.VCL));
				}
				if (pvi.VCR.HasValue)
				{
					writer.WriteAttributeString("VCR", XmlWriteHelper.ToString(pvi.VCR));
				}

				// Export PVI node
				writer.WriteEndElement();

				return true;
			}

			// Reached only for null arguments.
			return false;
		}

		/// <summary>Export Station node into contents of SurveySet</summary>
		public static bool ExportSurveySets(DBConnection dbConnection, XmlWriter writer,
			List<DbStation> stList, string nsTSF)
		{
			// The caller's list is sorted in place, so the caller sees it in StationID order
			// afterwards.
			if (dbConnection != null && writer != null && stList != null)
			{
				// Sort stList ordered by StationID node
				stList.Sort(CompareStationID);

				// Each station becomes a SurveySets element named "Stn" plus its ID, so ID 7 gives
				// "Stn7". FindStation builds the same name, so the surveySets attributes on
				// MeasurePnt elements match these names.
				foreach (DbStation st in stList)
				{
					// Export SurveySets node' Element
					writer.WriteStartElement("SurveySets", nsTSF);

					// Export SurveySets node' Element
					writer.WriteAttributeString("name", "Stn" + st.StationID.ToString());	// Required
					// Equipment type, setup way, time stamp and note are each optional and are
					// mapped to XML text by XmlWriteHelper.
					if (st.EquipmentType.HasValue)
					{
						writer.WriteAttributeString("equipmentType", XmlWriteHelper.GetEquipmentType(st.EquipmentType));
					}
					if (st.SetupWay.HasValue)
					{
						writer.WriteAttributeString("setupType", XmlWriteHelper.GetSetupWay(st.SetupWay));
					}
					if (st.SetupDate.HasValue)
					{
						writer.WriteAttributeString("timeStamp", XmlWriteHelper.ToLocalTime(st.SetupDate.Value));
					}
					if (string.IsNullOrEmpty(st.Note) == false)
					{
						writer.WriteAttributeString("desc", st.Note);
					}

					// Export child nodes
					XmlExportHelper.ExportSurveyPosition(dbConnection, writer, st, nsTSF);
					// The children are SurveyPosition first, then one SurveyRefPnt per reference
					// point of the station.
					XmlExportHelper.ExportSurveyRefPnt(dbConnection, writer, st.StationID, nsTSF);

					writer.WriteEndElement();
				}

				return true;
			}

			// Returned for a null connection, writer or list.
			return false;
		}

		/// <summary>Compare DbStation in large order of StationID</summary>
		private static int CompareStationID(DbStation lhs, DbStation rhs)
		{
			// Subtracting the IDs gives ascending order. For example, comparing ID 3 with ID 7
			// returns -4, so 3 sorts first.
			return lhs.StationID - rhs.StationID;
		}

		/// <summary>Export node into contents of SurveySet</summary>
		private static bool ExportSurveyPosition(DBConnection dbConnection, XmlWriter writer,
			DbStation st, string nsTSF)
		{
			if (dbConnection != null && writer != null && st != null)
			{
				// Export SurveyPosition node
				writer.WriteStartElement("SurveyPosition", nsTSF);

				// Export SurveyPosition node's Element
                string name = XmlExportHelper.FindStationName(dbConnection, st);
                // pntName is omitted when FindStationName finds nothing, for example for a
                // resection setup.
                if (string.IsNullOrEmpty(name) == false)
                {
                    writer.WriteAttributeString("pntName", name);
                }

                // InstrumnetHeightData derives the instrument height from the station. HeightTrue
                // is used both for setHeight and for the elevation written below.
                InstrumnetHeightData iData = new InstrumnetHeightData(st);
				// setHeight is written only when the station has no benchmark reference point; see
				// FindStationHeight.
				if (XmlExportHelper.FindStationHeight(dbConnection, st))
				{
					writer.WriteAttributeString("setHeight", XmlWriteHelper.ToString(iData.HeightTrue));
				}

				// The written Z is the station elevation plus the instrument height. For example,
				// Zi 12.500 with a height of 1.450 gives 13.950.
				Distance HT = st.Zi + iData.HeightTrue;
				// The coordinate is written as element text only when all three station components
				// exist. Otherwise SurveyPosition carries attributes only.
				if (st.Ni.HasValue == true && st.Ei.HasValue == true && st.Zi.HasValue == true)
				{
					Coordinate coord = new Coordinate(st.Ni.Value, st.Ei.Value, (double)HT);
					writer.WriteString(XmlWriteHelper.ToString(coord));
				}

				// Export SurveyPosition node
				writer.WriteEndElement();

				return true;
			}

			// Reached only for null arguments.
			return false;
		}

		/// <summary>Find station name</summary>
		private static string FindStationName(DBConnection dbConnection, DbStation dbStation)
		{
			// There are two sources for the name: a linked coordinate's point name, or otherwise
			// the station's own point-name row. When CoordID is set, only the coordinate source is
			// tried. A resection setup returns an empty string in both branches.
			if (dbStation.CoordID.HasValue == true)
			{
                if (dbStation.SetupWay.GetValueOrDefault() != SetupWay.Resection)
                {
                    DbCoordinate dbCoor = DbCoordinate.SearchDB(dbConnection, dbStation.CoordID.Value);
                    if (null != dbCoor)
                    {
                        return dbCoor.PointCtrl.PointName;
                    }
                }
            }
			else
			{
                if (dbStation.SetupWay.GetValueOrDefault() != SetupWay.Resection)
				{
					if (dbStation.StnPointID.HasValue == true)
					{
						DbPointNameControl dbPname = DbPointNameControl.SearchDB(dbConnection, dbStation.StnPointID.Value);
						if (null != dbPname)
						{
							return dbPname.PointName;
						}
					}
				}
			}

			// Empty means no name could be resolved, and the caller then omits pntName.
			return string.Empty;
		}

		/// <summary>Find station RefType is BM(benchmark)</summary>
		private static bool FindStationHeight(DBConnection dbConnection, DbStation st)
		{
			if (dbConnection != null && st != null)
			{
				// Returns true only when the reference list exists and contains no Ref_BM entry. A
				// null list, or any benchmark reference, gives false.
				List<DbStationRefPnt> listRef = DbStationRefPnt.SearchDbByStationID(dbConnection, st.StationID);
				if (listRef != null)
				{
					DbStationRefPnt refBM = listRef.Find(
						delegate(DbStationRefPnt refpnt) {
							if (refpnt.RefType == RefType.Ref_BM)
							{
								return true;
							}
							return false;
						});

					if (refBM == null)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>Export RefPnt node into contents of SurveySet</summary>
		private static bool ExportSurveyRefPnt(DBConnection dbConnection, XmlWriter writer,
			int stationID, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				List<DbStationRefPnt> lstRef = DbStationRefPnt.SearchDbByStationID(dbConnection, stationID);
				// A null or empty reference list writes nothing and returns false.
				if (lstRef != null && lstRef.Count > 0)
				{
					foreach (DbStationRefPnt refPnt in lstRef)
					{
						writer.WriteStartElement("SurveyRefPnt", nsTSF);

						// refType is always written. The point name and target height are written
						// only when GetStationRefPntInfo resolves a raw observation.
						writer.WriteAttributeString("refType", XmlWriteHelper.GetRefType(refPnt.RefType));
						string pointName = string.Empty;
						// The height starts as Distance.DataEmpty but is written only when the
						// lookup succeeds and overwrites it.
						Distance pTargetHeight = Distance.DataEmpty;
						if (XmlExportHelper.GetStationRefPntInfo(dbConnection, refPnt, ref pointName, ref pTargetHeight))
						{
							writer.WriteAttributeString("pntName", pointName);
							writer.WriteAttributeString("targetHeight", XmlWriteHelper.ToString(pTargetHeight));
						}

						writer.WriteEndElement();
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>Get information from DbStationRefPnt</summary>
		private static bool GetStationRefPntInfo(DBConnection dbConnection, DbStationRefPnt refPnt,
			ref string pointName, ref Distance ht)
		{
			if (dbConnection != null && refPnt != null)
			{
				// The backsight raw record is tried first. If it or its point-name row is missing,
				// the TS raw record is tried next. Whichever source resolves first sets both ref
				// values and returns true.
				if (refPnt.BSRawID.HasValue == true)
				{
					DbBSRawData bsRaw = DbBSRawData.SearchDB(dbConnection, refPnt.BSRawID.Value);
					if (null != bsRaw)
					{
						// Search point name
						DbPointNameControl ctr = DbPointNameControl.SearchDB(dbConnection, bsRaw.PointID);
						if (ctr != null)
						{
							// Export refPnt.PntName
							pointName = ctr.PointName;
							ht = bsRaw.Ht;

							return true;
						}
					}
				}
				if (refPnt.TSRawID.HasValue == true)
				{
					// Measurement point for backsight
					DbTSRawData tsRaw = DbTSRawData.SearchDB(dbConnection, refPnt.TSRawID.Value);
					if (null != tsRaw)
					{
						// Export PntName
						DbPointNameControl ctr = DbPointNameControl.SearchDB(dbConnection, tsRaw.PointID);
						if (ctr != null)
						{
							pointName = ctr.PointName;
							ht = tsRaw.Ht;

							return true;
						}
					}
				}
			}

			// Export only refType
			return false;
		}

		/// <summary>Export XSections node</summary>
		public static bool ExportXSections(DBConnection dbConnection, XmlWriter writer, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// Each XSections row is exported only if it has a VerticalID and both its
				// alignment and its vertical are found. Otherwise the row is skipped without
				// output.
				List<DbXSections> xsectionSetsList = DbXSections.GetXSectionsListFromDB(dbConnection);
				if (xsectionSetsList != null && xsectionSetsList.Count > 0)
				{
					foreach (DbXSections xsectionSets in xsectionSetsList)
					{
						// Get DbVertical
						DbAlignment align = DbAlignment.SearchDB(dbConnection, xsectionSets.AlignmentID);
						DbVertical vertical;
						// Get DbVartical object
						if (xsectionSets.VerticalID.HasValue)
						{
							// Get DbVertical
							vertical = DbVertical.SearchDB(dbConnection, xsectionSets.VerticalID.Value);
						}
						else
						{
							// Rows without a vertical are skipped before any XSections tag is
							// started.
							continue;
						}

						if (align != null && vertical != null)
						{
							// Export XSections node
							writer.WriteStartElement("XSections", nsTSF);

							writer.WriteAttributeString("refAlign", align.Name);	// Required
							writer.WriteAttributeString("refVertical", vertical.Name);	// Required

							List<DbXSection> listXSection;
							// From Version400 on, the alignment attribute is written only when
							// AlignmentValid is explicitly false, and projectPhase only when it is
							// non-empty.
							if ((int)schemaVersion >= (int)SchemaVersion.Version400)
							{
								// Export alignment node
								if (xsectionSets.AlignmentValid != null)
								{
									if (xsectionSets.AlignmentValid == false)
									{
										// alignment="false" is add this default.
										writer.WriteAttributeString("alignment", "false");
									}
								}

								// Export projectPhase node
								if (0 < xsectionSets.ProjectPhase.Length)
								{
									// ProjectPhase.Length is read directly, so a null ProjectPhase
									// throws NullReferenceException.
									writer.WriteAttributeString("projectPhase", xsectionSets.ProjectPhase);
								}
							}

							// Export XSection node
							listXSection = XmlExportHelper.GetXSectionList(dbConnection, xsectionSets);
							// listXSection can be null, in which case ExportXSection writes
							// nothing for this row.
							XmlExportHelper.ExportXSection(dbConnection, writer, xsectionSets, listXSection, schemaVersion, nsTSF);

							// In 4.x, FormCtrlTarget elements sit inside XSections after all
							// XSection children and cover every target of this row, because
							// buildForm is passed as null. In 2.0 they are written inside each
							// BuildForm instead.
							if ((int)schemaVersion >= (int)SchemaVersion.Version400)
							// Under schema version 4.0, "FomrCtrlTarget" node exist in "XSctions" node.
							{
								// Export FormCtrlTarget node
								XmlExportHelper.ExportFormCtrlTarget(dbConnection, writer, null, xsectionSets.XSectionsID, listXSection, schemaVersion, nsTSF);
							}

							// Export XSections node
							writer.WriteEndElement();
						}
					}

					// True once any rows exist, even if every row was skipped.
					return true;
				}
			}

			return false;
		}

		/// <summary>Return list of XSection</summary>
		private static List<DbXSection> GetXSectionList(DBConnection dbConnection, DbXSections xsectionSet)
		{
			List<DbXSection> listRet = null;

			// Only sections whose Attributes have bit 0x40000000 set are kept. A null or empty
			// database list returns null, while sections of which none carries the bit give an
			// empty list.
			List<DbXSection> listXSection = DbXSection.GetXSectionListFromDB(dbConnection, xsectionSet.XSectionsID);	// Family
			if (listXSection != null && 0 < listXSection.Count)
			{
				listRet = new List<DbXSection>(listXSection.Count);
				foreach (DbXSection xsection in listXSection)
				{
					// Collect section that should be exported XSectionXML element.
					if ((xsection.Attributes & 0x40000000) == 0x40000000)
					{
						listRet.Add(xsection);
					}
				}
				listRet.TrimExcess();
			}

			return listRet;
		}

		/// <summary>Export XSection node</summary>
		private static bool ExportXSection(DBConnection dbConnection, XmlWriter writer
			, DbXSections xSections, List<DbXSection> listXSection
			, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null && xSections != null && listXSection != null)
			{
				// The index matters, because CheckWXSect treats the first section (i == 0)
				// differently from later ones.
				for (int i = 0; i < listXSection.Count; i++)
				{
					DbXSection xsect = listXSection[i];

					List<DbBuildForm> buildFormList = DbBuildForm.GetBuildFormListFromDB(dbConnection, xsect.XSectionID);
					// Sections with no build-form list are skipped entirely.
					if (buildFormList != null)
					{
						// Define output XSections structure.
						if (!CheckWXSect(schemaVersion, i, xsect))
						{// Type A(XSectChg=False)
							XmlExportHelper.ExportXSectionA(dbConnection, writer, xsect, buildFormList, schemaVersion, nsTSF);
						}
						else
						{// Type B & Type C
							XmlExportHelper.ExportXSectionB(dbConnection, writer, xsect, buildFormList, schemaVersion, nsTSF);	// Before WXSect
							XmlExportHelper.ExportXSectionC(dbConnection, writer, xsect, buildFormList, schemaVersion, nsTSF);	// After WXSect
						}
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>Check output format XML file.</summary>
		private static bool CheckWXSect(SchemaVersion schemaVersion, int i, DbXSection xsect)
		{
			// The 2.0 and 4.x branches reach the same result. The first section splits only when
			// XSectChg2 is 2, and later sections split when XSectChg is true. XSectChg2 equal to 1
			// forces false at the end. For example, i=3 with XSectChg true and XSectChg2 1 is not
			// split.
			bool ret = false;

			// Check version 2.0.0
			if (schemaVersion == SchemaVersion.Version200)
			{
				if ((i != 0) && (xsect.XSectChg == true))
				{
					ret = true;
				}
				else if (i == 0)
				{
					if (xsect.XSectChg2.HasValue && (xsect.XSectChg2 == 2))
					{
						ret = true;
					}
				}

			}	// Check version 4.0.0 or over
			else
			{
				if (i == 0)
				{
					// Check if exist "After WXSect" data.
					if (xsect.XSectChg2.HasValue && (xsect.XSectChg2 == 2))
					{						
						ret = true;
					}
					else
					{						
						ret = false;
					}
				}
				else
				{										
					ret = xsect.XSectChg;
				}
			}

			// Check cross section type.
			if (xsect.XSectChg2.HasValue)
			{
				if (xsect.XSectChg2 == 1)
				{					
					ret = false;
				}
			}

			return ret;
		}

		/// <summary>Export photographing section's XSection node, XSectChg equal false</summary>
		private static bool ExportXSectionA(DBConnection dbConnection, XmlWriter writer
			, DbXSection xSection, List<DbBuildForm> buildFormList
			, SchemaVersion schemaVersion, string nsTSF)
		{
			// Writes a single XSection for an unsplit section. xSectChg and controlSect appear
			// only when true.
			if (dbConnection != null && writer != null && xSection != null && buildFormList != null)
			{
				// Export XSection node
				writer.WriteStartElement("XSection", nsTSF);

				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					if (string.IsNullOrEmpty(xSection.XSectionName) == false)
					{
						writer.WriteAttributeString("name", xSection.XSectionName);
					}
				}

				writer.WriteAttributeString("cumulativeDist", XmlWriteHelper.ToString(xSection.CumulativeDist));	// Required
				if (xSection.XSectChg == true)
				{	// trueの場合のみ出力する、falaseの時は出力しない（ValueMapあり属性定義XML No3 5.2.4)
					writer.WriteAttributeString("xSectChg", "true");
				}
				if (xSection.ControlSect == true)
				{
					writer.WriteAttributeString("controlSect", "true");
				}

				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					if (xSection.DirectionAngle.HasValue == true)
					{
						// The direction angle is formatted with 1e-05 passed to
						// XmlWriteHelper.ToString, while distances use the default overload.
						writer.WriteAttributeString("directionAngle", XmlWriteHelper.ToString(xSection.DirectionAngle.Value, 1e-05));
					}

					// targetPntID holds the referenced point's name, not its numeric ID. A null
					// TargetPntID or a missing row omits the attribute.
					DbXSectionRefPnt dbRef = XmlExportHelper.SearchXSEctionRefPnt(dbConnection, xSection.TargetPntID);
					if (dbRef != null)
					{
						writer.WriteAttributeString("targetPntID", dbRef.PointCtrl.PointName);
					}
				}

				// Export BuildForm node
				XmlExportHelper.ExportBuildForm(dbConnection, writer, buildFormList, schemaVersion, nsTSF);

				// ExistingBuildForm follows the BuildForm elements only for 4.x.
				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					// Export ExistingBuildForm node
					XmlExportHelper.ExportExistingBuildForm(dbConnection, writer, xSection.XSectionID, nsTSF);
				}

				// Export XSection node
				writer.WriteEndElement();

				return true;
			}

			return false;
		}

		/// <summary>Search DbXSectionRefPnt object by either XSectionRefPntID.</summary>
		private static DbXSectionRefPnt SearchXSEctionRefPnt(DBConnection dbConnection, int? xSectionRefPntID)
		{
			if (dbConnection != null && xSectionRefPntID.HasValue == true)
			{
				return DbXSectionRefPnt.SearchDB(dbConnection, xSectionRefPntID.Value);
			}

			return null;
		}

		/// <summary>Export photographing section before WXSect, XSectChg is true, It is classified in "施工全部が計測対象" and "施工開始→施工終了（施工全部が計測対象）"</summary>
		private static bool ExportXSectionB(DBConnection dbConnection, XmlWriter writer
			, DbXSection xSection, List<DbBuildForm> buildFormList
			, SchemaVersion schemaVersion, string nsTSF)
		{
			// Type B never writes xSectChg or ExistingBuildForm. Those appear only on the
			// after-change element C.
			if (dbConnection != null && writer != null && xSection != null && buildFormList != null)
			{
				// Export XSection node
				writer.WriteStartElement("XSection", nsTSF);

				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					// Export XSection node's name Attribute
					if (string.IsNullOrEmpty(xSection.XSectionName) == false)
					{
						writer.WriteAttributeString("name", xSection.XSectionName);
					}
				}

				writer.WriteAttributeString("cumulativeDist", XmlWriteHelper.ToString(xSection.CumulativeDist));	// Required
				// Export XSection node's controlSect Attribute
				if (xSection.ControlSect == true)
				{
					writer.WriteAttributeString("controlSect", "true");	// 1:true	：施工開始→施工開始
				}

				// Export XSection node's DirectionAngle, TargetPntID Attribute
				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					if (xSection.DirectionAngle.HasValue == true)
					{
						writer.WriteAttributeString("directionAngle", XmlWriteHelper.ToString(xSection.DirectionAngle.Value, 1e-05));
					}

					DbXSectionRefPnt dbRef = XmlExportHelper.SearchXSEctionRefPnt(dbConnection, xSection.TargetPntID);
					if (dbRef != null)
					{
						writer.WriteAttributeString("targetPntID", dbRef.PointCtrl.PointName);
					}
				}

				// BuildFormList before WXSect.
				List<DbBuildForm> buildFormListB = XmlExportHelper.FindBuildFormListB(buildFormList);
				// FindBuildFormListB returns a non-null list for non-null input, so this branch
				// runs even when no form qualifies.
				if (buildFormListB != null)
				{
					// Export BuildForm node
					XmlExportHelper.ExportBuildForm(dbConnection, writer, buildFormListB, schemaVersion, nsTSF);
				}

				// Export XSection node
				writer.WriteEndElement();

				return true;
			}

			return false;
		}

		/// <summary>Find build form list before WXSect, XSectChg is true, It is classified in "施工全部が計測対象" and "施工開始→施工終了（施工全部が計測対象）"</summary>
		private static List<DbBuildForm> FindBuildFormListB(List<DbBuildForm> buildFormList)
		{
			// Keeps the build forms without bit 0x10. For example, a form with attributes 0x14 is
			// excluded and one with 0x04 is kept.
			List<DbBuildForm> list = null;
			if (buildFormList != null)
			{
				list = new List<DbBuildForm>(buildFormList.Count);
				foreach (DbBuildForm buildForm in buildFormList)
				{
					// 0x10: AfterWXSectAngleChange
					if ((buildForm.Attributes & 0x10) == 0)
					{
						// Not exist Attribute of AfterWXSectAngleChange.
						list.Add(buildForm);

						continue;
					}
				}
			}

			return list;
		}

		/// <summary>Export XSection node is after WXSect, XSectChg is true,  It is classified in "施工全部が計測対象" and "施工開始→施工終了（施工全部が計測対象）"</summary>
		private static bool ExportXSectionC(DBConnection dbConnection, XmlWriter writer
			, DbXSection xSection, List<DbBuildForm> buildFormList
			, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null && xSection != null && buildFormList != null)
			{
				// Export XSection node
				writer.WriteStartElement("XSection", nsTSF);

				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					// Export XSection node's name Attribute
					if (string.IsNullOrEmpty(xSection.XSectionName2) == false)
					{
						writer.WriteAttributeString("name", xSection.XSectionName2);
					}
				}

				// C reuses the section's CumulativeDist but takes its name, direction angle and
				// target point from the second set of fields.
				writer.WriteAttributeString("cumulativeDist", XmlWriteHelper.ToString(xSection.CumulativeDist));	// Required

				// AfterWXSect, XSectChg is always true.
				writer.WriteAttributeString("xSectChg", "true");

				// Export XSection node's controlSect Attribute
				if (xSection.ControlSect2.HasValue && (xSection.ControlSect2.Value & 0x02) > 0)
				{
					// controlSect for C comes from bit 0x02 of ControlSect2, not from ControlSect.
					writer.WriteAttributeString("controlSect", "true");		// 1:true	：施工開始→施工終了（施工全部が計測対象）
				}

				// Export XSection node's DirectionAngle, TargetPntID Attribute
				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					if (xSection.DirectionAngle2.HasValue == true)
					{
						writer.WriteAttributeString("directionAngle", XmlWriteHelper.ToString(xSection.DirectionAngle2.Value, 1e-05));
					}

					DbXSectionRefPnt dbRef = XmlExportHelper.SearchXSEctionRefPnt(dbConnection, xSection.TargetPntID2);
					if (dbRef != null)
					{
						writer.WriteAttributeString("targetPntID", dbRef.PointCtrl.PointName);
					}
				}

				// BuildFormList of XSection change.
				List<DbBuildForm> buildFormListC = null;
				buildFormListC = XmlExportHelper.FindBuildFormListC(buildFormList);

				if (buildFormListC != null)
				{
					// Export BuildForm node
					XmlExportHelper.ExportBuildForm(dbConnection, writer, buildFormListC, schemaVersion, nsTSF);
				}

				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					// Export ExistingBuildForm node
					XmlExportHelper.ExportExistingBuildForm(dbConnection, writer, xSection.XSectionID, nsTSF);
				}

				// Export XSection node
				writer.WriteEndElement();

				return true;
			}

			return false;
		}

		/// <summary>Find build form list after WXSect, XSectChg is true, It is classified in "施工全部が計測対象" and "施工開始→施工終了（施工全部が計測対象）"</summary>
		private static List<DbBuildForm> FindBuildFormListC(List<DbBuildForm> buildFormList)
		{
			// Three-step fallback: forms with bit 0x10; if none, forms without bit 0x04; if still
			// none, forms with bit 0x04. For example, with attributes {0x04, 0x00}, step one finds
			// nothing and step two returns the 0x00 form. Since steps two and three together cover
			// every form, the result is empty only when the input is empty.
			List<DbBuildForm> list = null;
			if (buildFormList != null)
			{
				list = new List<DbBuildForm>(buildFormList.Count);

				// Search buildForm that has "AfterWXSectAngleChange" (0x10) attribute.
				foreach (DbBuildForm buildForm in buildFormList)
				{
					if ((buildForm.Attributes & 0x10) != 0)
					{
						// Exist Attribute of AfterWXSectAngleChange
						list.Add(buildForm);
					}
				}

				if (list.Count == 0)
				{
					// If not contain "AfterWXSectAngleChange" attribute buildForm, search buildForm without "BeforeWXSectAngleChange" (0x04) attribute.
					foreach (DbBuildForm buildForm in buildFormList)
					{
						if ((buildForm.Attributes & 0x04) == 0)
						{
							list.Add(buildForm);
						}
					}
				}

				if (list.Count == 0)
				{
					// If still nothing is found, search buildForm with "BeforeWXSectAngleChange" attribute.
					foreach (DbBuildForm buildForm in buildFormList)
					{
						if ((buildForm.Attributes & 0x04) != 0)
						{
							list.Add(buildForm);
						}
					}
				}


			}

			return list;
		}

		/// <summary>Export ExistingBuildForm node</summary>
		private static bool ExportExistingBuildForm(DBConnection dbConnection, XmlWriter writer, int xSectionID, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				List<DbExistingBuildForm> extBuildFormList = DbExistingBuildForm.GetExistingBuildFormListFromDB(dbConnection, xSectionID);
				// One ExistingBuildForm is written per stored row, each with its composed points
				// as children.
				if (extBuildFormList != null && extBuildFormList.Count > 0)
				{
					foreach (DbExistingBuildForm extBuildForm in extBuildFormList)
					{
						// Export ExistingBuildForm node
						writer.WriteStartElement("ExistingBuildForm", nsTSF);

						// Export Attributes
						writer.WriteAttributeString("name", extBuildForm.Name);	// Required

						// Export ExistingComposedPnt node
						XmlExportHelper.ExportExistingComposedPnt(dbConnection, writer, extBuildForm, nsTSF);

						writer.WriteEndElement();
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>Export ExistingComposedPnt node</summary>
		private static bool ExportExistingComposedPnt(DBConnection dbConnection, XmlWriter writer, DbExistingBuildForm extBuildForm, string nsTSF)
		{
			if (dbConnection != null && writer != null && extBuildForm != null)
			{
				List<DbExistingComposedPnt> extCPList = DbExistingComposedPnt.GetExistingComposedPntListFromDB(dbConnection, extBuildForm.ExistingBuildFormID);
				if (extCPList != null && extCPList.Count > 0)
				{
					foreach (DbExistingComposedPnt extCP in extCPList)
					{
						// Each point's text content is its centerline offset and height separated
						// by a single space.
						writer.WriteStartElement("ExistingComposedPnt", nsTSF);

						// Export Attributes
						writer.WriteAttributeString("name", extCP.Name);	// Required

						// Export ExistingComposedPnt offset and height
						writer.WriteString(XmlWriteHelper.ToString(extCP.CLOffset) + " " + XmlWriteHelper.ToString(extCP.H));

						writer.WriteEndElement();
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>Export BuildForm node</summary>
		private static bool ExportBuildForm(DBConnection dbConnection, XmlWriter writer,
			List<DbBuildForm> buildFormList,
			SchemaVersion schemaVersion, string nsTSF)
		{
			// The passed list is sorted in place by BuildFormID before writing, so BuildForm
			// children appear in ascending ID order.
			if (dbConnection != null && writer != null && buildFormList != null)
			{
				// Sort buildFormList ordered by BuildFormID node
				buildFormList.Sort(CompareBuildFormID);

				foreach (DbBuildForm buildForm in buildFormList)
				{
					// Export BuildForm node
					writer.WriteStartElement("BuildForm", nsTSF);

					writer.WriteAttributeString("name", buildForm.Name);	// Required
					if ((int)schemaVersion >= (int)SchemaVersion.Version400)
					{
						// xSectType is required in 4.x. An unknown type ID falls back to a fixed
						// default name.
						writer.WriteAttributeString("xSectType", XmlExportHelper.ConvertXSectTypeToString(dbConnection, buildForm.XSectTypeID));	// Required
					}

					// Export ComposedPnt node
					XmlExportHelper.ExportComposedPnt(dbConnection, writer, buildForm, schemaVersion, nsTSF);

					// BuildForm node is a child of XSections element in schemaVersion 2.0.0
					if (schemaVersion == SchemaVersion.Version200)
					{
						// In 2.0 each BuildForm carries its own FormCtrlTarget children, selected
						// by this form's ID. The xsectionsID of 0 and the null section list are
						// not used on that path.
						XmlExportHelper.ExportFormCtrlTarget(dbConnection, writer, buildForm, 0, null, schemaVersion, nsTSF);
					}

					// Export BuildForm node
					writer.WriteEndElement();
				}

				return true;
			}

			return false;
		}

		/// <summary>Convert from XSectTypeID to string</summary>
		private static string ConvertXSectTypeToString(DBConnection dbConnection, int xSectTypeID)
		{
			// Set default value
			string ret = string.Empty;
			DbXSectType xSectType = DbXSectType.SearchDB(dbConnection, xSectTypeID);
			if (xSectType != null)
			{
				// Get name string.
				ret = xSectType.Name;
			}
			else 
			{
				// Default 掘削工
				ret = "掘削工";
			}

			return ret;
		}

		/// <summary>为按BuildFormID递增的顺序对DbBuildForm进行比较</summary>
		private static int CompareBuildFormID(DbBuildForm lhs, DbBuildForm rhs)
		{
			// Orders build forms by ascending BuildFormID.
			return lhs.BuildFormID - rhs.BuildFormID;
		}

		/// <summary>
		/// 导出计测管理项目的FormCtrlTarget节点数据
		/// </summary>
		/// <param name="buildForm">导出的断面设定对象</param>
		/// <param name="dbConnection">数据库连接对象</param>
		/// <param name="writer">XML文件读写对象</param>
		/// <param name="nsTSF"></param>
		/// <returns></returns>
		private static bool ExportFormCtrlTarget(DBConnection dbConnection, XmlWriter writer, DbBuildForm buildForm, int xsectionsID, List<DbXSection> xsectList, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// 根据断面设定ID查询出FormCtrlTarget对象
				List<DbFormCtrlTarget> listTarget = XmlExportHelper.GetFormCtrlTargetListFromDB(dbConnection, buildForm, xsectionsID);

				if (listTarget != null && listTarget.Count > 0)
				{
					foreach (DbFormCtrlTarget target in listTarget)
					{
						//版本号 == "2.0.0")
                        if (schemaVersion == SchemaVersion.Version200)
						{
							// Version 2.0 writes every target. The 4.x path can skip a target
							// whose points refer to sections that are not exported.
							XmlExportHelper.ExportFormCtrlTargetV2(dbConnection, writer, target, schemaVersion, nsTSF);
						}
						else
						{
							XmlExportHelper.ExportFormCtrlTargetV4(dbConnection, writer, target, xsectList, schemaVersion, nsTSF);
						}
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>Get DbFormCtrlTarget list.</summary>
		private static List<DbFormCtrlTarget> GetFormCtrlTargetListFromDB(DBConnection dbConnection, DbBuildForm buildForm, int xsectionsID)
		{
			List<DbFormCtrlTarget> listTarget = null;

			// Get DbFormCtrlTarget list.
			if (buildForm != null)
			{
				listTarget = DbFormCtrlTarget.GetFormCtrlTargetListFromDB(dbConnection, buildForm.BuildFormID);
			}
			else
			{
				// With no build form, all targets of the XSections row are fetched. The list is
				// then sorted by FormCtrlTargetID in ascending order.
				listTarget = DbFormCtrlTarget.GetFormCtrlTargetListAllFromDB(dbConnection, xsectionsID);
			}

			if (listTarget != null && listTarget.Count > 0)
			{
				listTarget.Sort(CompareFormCtrlTargetID);
			}

			return listTarget;
		}

		/// <summary>为按FormCtrlTarget_ID递增的顺序对DbFormCtrlTarget进行比较</summary>
		private static int CompareFormCtrlTargetID(DbFormCtrlTarget lhs, DbFormCtrlTarget rhs)
		{
			return lhs.FormCtrlTargetID - rhs.FormCtrlTargetID;
		}

		/// <summary>
		/// Writes one 2.0-style FormCtrlTarget that includes workType and carries the
		/// composed-point codes as element text.
		/// </summary>
		private static bool ExportFormCtrlTargetV2(DBConnection dbConnection, XmlWriter writer, DbFormCtrlTarget target,
			SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null && target != null)
			{
				// 构成点的数据在ComposedPntCPCode属性中写入。
				writer.WriteStartElement("FormCtrlTarget", nsTSF);

				// 导出FormCtrlTarget属性
				writer.WriteAttributeString("workType", XmlWriteHelper.GetFormCtrlWorkType(target.WorkType));	// Required
				writer.WriteAttributeString("controlItem", XmlWriteHelper.GetFormCtrlItemType(target.ControlItem, schemaVersion));	// Required
				writer.WriteAttributeString("targetScope", target.TargetScope);	// Required
				writer.WriteAttributeString("targetRegio", target.TargetRegio);	// Required
				writer.WriteAttributeString("targetPntType", XmlWriteHelper.GetFormCtrlPntType(target.TargetPntType, schemaVersion));	// Required

				// 查询FormCtrlTarget构成点，并将CPCode写入。
				string strTargetPntElem = XmlExportHelper.GetFormCtrlTargetPntTextNode(dbConnection, target.FormCtrlTargetID);
				if (!string.IsNullOrEmpty(strTargetPntElem))
				{
					writer.WriteString(strTargetPntElem);
				}

				writer.WriteEndElement();

				return true;
			}

			return false;
		}

		// FormCtrlTargetPnt対象構成点
		// FormCtrlTargetPntの内容テキスト部
		private static string GetFormCtrlTargetPntTextNode(DBConnection dbConnection, int formCtrlTargetID)
		{
			// Joins at most the first two composed-point codes with one space, so codes A1, B2 and
			// C3 give "A1 B2". The space is added before the second entry even when the first code
			// was not found, which gives " B2".
			string ret = string.Empty;

			List<DbFormCtrlTargetPnt> listTargetPnt = DbFormCtrlTargetPnt.GetFormCtrlTargetPntListFromDB(dbConnection, formCtrlTargetID);
			if (listTargetPnt != null)
			{
				int count = 0;
				foreach (DbFormCtrlTargetPnt targetPnt in listTargetPnt)
				{
                    if(count == 1)
                    {
						ret += " ";
                    }
					DbComposedPnt dbComp = DbComposedPnt.SearchDB(dbConnection, targetPnt.ComposedPntID);
					if (dbComp != null)
					{
						// Set targetPnt.ComposedPnt.CPCode
						ret += dbComp.CPCode;
					}

					count++;
					if (count == 2)
					{
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>Export FormCtrlTarget node, Revision 4.0.0 or over</summary>
		private static bool ExportFormCtrlTargetV4(DBConnection dbConnection, XmlWriter writer, DbFormCtrlTarget target,
			List<DbXSection> xsectList, SchemaVersion schemaVersion, string nsTSF)
		{
			// This method does not check its arguments for null. The connection was checked by
			// ExportFormCtrlTarget.
			List<DbFormCtrlTargetPnt> targetPntList = DbFormCtrlTargetPnt.GetFormCtrlTargetPntListFromDB(dbConnection, target.FormCtrlTargetID);
			if (targetPntList != null && targetPntList.Count > 0)
			{
				// If any target point's section is not among the exported sections,
				// FindBuildFormList returns null and this target is not written at all.
				List<DbBuildForm> bfList = XmlExportHelper.FindBuildFormList(dbConnection, targetPntList, xsectList);
				if (bfList != null && bfList.Count > 0)
				{
					// Export FormCtrlTarget node
					writer.WriteStartElement("FormCtrlTarget", nsTSF);

					// Export FormCtrlTarget node's Attribute
					writer.WriteAttributeString("controlItem", XmlWriteHelper.GetFormCtrlItemType(target.ControlItem, schemaVersion));	// Required
					writer.WriteAttributeString("targetScope", target.TargetScope);	// Required
					writer.WriteAttributeString("targetRegio", target.TargetRegio);		// Required
					writer.WriteAttributeString("targetPntType", XmlWriteHelper.GetFormCtrlPntType(target.TargetPntType, schemaVersion));	// Required

					XmlExportHelper.ExportFormCtrlTargetPnt(dbConnection, writer, targetPntList, bfList, xsectList, nsTSF);

					// Export FormCtrlTarget node
					writer.WriteEndElement();
					return true;
				}
			}

			return false;
		}

		// <summary>Find DbBuildForm list that is exist in DbFormCtrlTargetPnt.</summary>
		private static List<DbBuildForm> FindBuildFormList(DBConnection dbConnection, List<DbFormCtrlTargetPnt> targetPntList, List<DbXSection> xsectList)
		{
			// bf holds the last looked-up form, so consecutive points of the same form reuse it.
			// Each change of BuildFormID appends a new entry, so a form that appears again later
			// is appended again.
			DbBuildForm bf = new DbBuildForm();
			List<DbBuildForm> ret = new List<DbBuildForm>();
			foreach (DbFormCtrlTargetPnt tgtPnt in targetPntList)
			{
				if (bf.BuildFormID != tgtPnt.BuildFormID)
				{
					bf = DbBuildForm.SearchDB(dbConnection, tgtPnt.BuildFormID);
					ret.Add(bf);
				}

				// Check that the XSection of the build form is exported
				DbXSection xsec = xsectList.Find(
					delegate(DbXSection xsection)
					{
						if (bf.XSectionID == xsection.XSectionID)
						{
							return true;
						}
						return false;
					});

				// A section missing from the exported list, or lacking bit 0x40000000, makes the
				// whole result null.
				if (xsec == null || ((xsec.Attributes & 0x40000000) == 0))
				{
					return null;
				}
			}

			return ret;
		}

		/// <summary>Export FormCtrlTargetPnt node that is child of FormCtrlTarget node, Revision 4.0.0 or over</summary>
		private static bool ExportFormCtrlTargetPnt(DBConnection dbConnection, XmlWriter writer
			, List<DbFormCtrlTargetPnt> targetPntList, List<DbBuildForm> bfList, List<DbXSection> xsectList
			, string nsTSF)
		{
			if (dbConnection != null && writer != null && targetPntList != null && xsectList != null && bfList != null)
			{
				DbBuildForm bf = null;
				DbXSection xsec = null;
				// Export FormCtrlTarget node
				foreach (DbFormCtrlTargetPnt tgtPnt in targetPntList)
				{
					DbComposedPnt cp = DbComposedPnt.SearchDB(dbConnection, tgtPnt.ComposedPntID);
					if (cp != null)
					{
						// bf and xsec carry over between iterations, so FindBuilfForm_XSection
						// searches again only when the composed point belongs to a different build
						// form.
						if (FindBuilfForm_XSection(dbConnection, bfList, xsectList, tgtPnt, cp, ref bf, ref xsec) == true)
						{
							// Export XSection element
							writer.WriteStartElement("FormCtrlTargetPnt", nsTSF);

							// Export XSection node's Attribute
							writer.WriteAttributeString("cumulativeDist", XmlWriteHelper.ToString(xsec.CumulativeDist));	// Required
							// xSectChg is written only when both the section and its build form
							// report a section change.
							if (xsec.XSectChg == true)
							{
								if (bf.CheckAttributesXSectChg(dbConnection) == true)
								{
									// Option attribudte
									writer.WriteAttributeString("xSectChg", "true");
								}
							}
							writer.WriteAttributeString("buildFormName", bf.Name);	// Required
							writer.WriteAttributeString("code", cp.CPCode);	// Required

							// Export XSection node
							writer.WriteEndElement();
						}
					}
				}

				return true;
			}

			return false;
		}

		// <summary>Find DbBuildForm and DbXSection collesponded by FormCtrlTargetPnt and ComposedPnt.</summary>
		private static bool FindBuilfForm_XSection(DBConnection dbConnection,
			List<DbBuildForm> bfList, List<DbXSection> xsectList,
			DbFormCtrlTargetPnt tgtPnt, DbComposedPnt cp,
			ref DbBuildForm buildForm, ref DbXSection xsec)
		{
			if (dbConnection != null && tgtPnt != null && xsectList != null && cp != null)
			{
				// A null cached form is replaced by a new DbBuildForm so that its BuildFormID can
				// be compared.
				if (buildForm == null)
				{
					buildForm = new DbBuildForm();
				}

				// Check buildForm
				if (buildForm.BuildFormID != cp.BuildFormID)
				{
					// Find DbBuildForm
					buildForm = XmlExportHelper.FindBuildForm(bfList, cp);

					// Check DbXSection
					if (xsec == null)
					{
						xsec = new DbXSection();
					}
					xsec = XmlExportHelper.FindXSection(xsectList, buildForm, xsec.XSectionID);
				}

				// True only when both lookups succeeded. Otherwise the caller skips this
				// FormCtrlTargetPnt.
				return (buildForm != null && xsec != null) ?
					true : false;
			}

			return false;
		}

		// <summary>
		// Find DbBuildForm that ComposedPnt is made from.
		// </summary>
		private static DbBuildForm FindBuildForm(List<DbBuildForm> bfList, DbComposedPnt cp)
		{
			DbBuildForm buildForm = null;

			if (bfList != null && cp != null)
			{
				buildForm = bfList.Find(
					delegate(DbBuildForm bf)
					{
						return (cp.BuildFormID == bf.BuildFormID) ?
							true : false;
					});
			}

			return buildForm;
		}

		// <summary>
		// Find DbXSection that DbBuildForm is made from.
		// </summary>
		private static DbXSection FindXSection(List<DbXSection> xsectList, DbBuildForm buildForm, int xSectionID)
		{
			DbXSection xsec = null;

			if (xsectList != null && buildForm != null)
			{
				xsec = xsectList.Find(
					delegate(DbXSection xsection)
					{
						return (buildForm.XSectionID == xsection.XSectionID) ?
							true : false;
					});
			}

			return xsec;
		}

		/// <summary>Export ComposedPnts node under BuildForm node</summary>
		private static bool ExportComposedPnt(DBConnection dbConnection, XmlWriter writer, DbBuildForm buildForm, SchemaVersion schemaVersion, string nsTSF)
		{
			// GetComposedPntFromDB returns the center, the left points, the center again, then the
			// right points. The loop writes index 0 and every non-center point, so the second
			// center copy is never written. It does, however, become the previous point of the
			// first right-side point, so both sides start their relative slope data from the
			// center.
			List<DbComposedPnt> cpList = GetComposedPntFromDB(dbConnection, buildForm.BuildFormID);
			if (cpList != null)
			{
				for (int i = 0; i < cpList.Count; i++ )
				{
					// The previous point determines the relative slope data. It is null for the
					// first point, which yields an absolute offset and height.
					DbComposedPnt prevComposedPnt = (i == 0) ? null : cpList[i - 1];
					DbComposedPnt composedPnt = cpList[i];
						
					// Export ComposedPnt node, only when target is right or left location type and the first default data of ComposedPnt
					if ((i == 0) || (composedPnt.LocationType != LocationType.Center))
					{
						writer.WriteStartElement("ComposedPnt", nsTSF);

						// Export ComposedPnt node
						writer.WriteAttributeString("code", composedPnt.CPCode);	// Required
						writer.WriteAttributeString("location", XmlWriteHelper.GetLocationType(composedPnt.LocationType));	// Required
						if (composedPnt.ComponentType.HasValue)
						{
							writer.WriteAttributeString("componentType", XmlWriteHelper.GetComponentType(composedPnt.ComponentType, schemaVersion));
						}
						// seriesPnt is written only when it is false.
						if (composedPnt.SeriesPnt == false)
						{
							writer.WriteAttributeString("seriesPnt", "false");
						}

						// slopeType & location_Type
                        String sloptType = XmlWriteHelper.GetSlopeType(composedPnt.SlopeType, schemaVersion);
                        if (string.IsNullOrEmpty(sloptType) == false)
						{
							// Get name of attribute
							String attrSloptType = XmlExportHelper.GetAttrSloptType(schemaVersion);

							writer.WriteAttributeString(attrSloptType, sloptType);	
						}

						if (composedPnt.Existence.HasValue )
						{
							writer.WriteAttributeString("existence",
							 (composedPnt.Existence.Value)? "true" : "false");
						}

						// SlopeData value
						string slopeDocument = XmlExportHelper.GetSlopeData(composedPnt, prevComposedPnt, schemaVersion);
						if (string.IsNullOrEmpty(slopeDocument) == false)
						{
							writer.WriteString(slopeDocument);
						}

						writer.WriteEndElement();
					}
				}

				return true;
			}

			return false;
		}

		// <summary>Get component points list from BuildForm.</summary>
		private static List<DbComposedPnt> GetComposedPntFromDB(DBConnection dbConnection, int buildFormID)
		{
			List<DbComposedPnt> list = null;

			// If no center point exists, the list starts with the left points, and the first left
			// point is written with absolute values.
			DbComposedPnt composedPnt = DbComposedPnt.GetCenterComposedPntFromDB(dbConnection, buildFormID);
			if (composedPnt != null)
			{
				if (list == null)
				{
					list = new List<DbComposedPnt>();
				}
				list.Add(composedPnt);
			}

			List<DbComposedPnt> leftComposedPntList = DbComposedPnt.GetLeftComposedPntListFromDB(dbConnection, buildFormID);
			if (leftComposedPntList != null)
			{
				if (list == null)
				{
					list = new List<DbComposedPnt>();
				}
				list.AddRange(leftComposedPntList);
			}

			// Re-adding the center after the left side makes it the predecessor of the first right
			// point.
			if (composedPnt != null)
			{
				if (list == null)
				{
					list = new List<DbComposedPnt>();
				}
				list.Add(composedPnt);
			}

			List<DbComposedPnt> rightComposedPntList = DbComposedPnt.GetRightComposedPntListFromDB(dbConnection, buildFormID);
			if (rightComposedPntList != null)
			{
				if (list == null)
				{
					list = new List<DbComposedPnt>();
				}
				list.AddRange(rightComposedPntList);
			}

			return list;
		}

		/// <summary>Get name of "slopeType" or "dataType" attribute.</summary>
		private static string GetAttrSloptType(SchemaVersion schemaVersion)
		{
			string attrSloptType;
			if (schemaVersion == SchemaVersion.Version200)
			{
				// "slopeType" attribute
				attrSloptType = "slopeType";
			}
			else
			{
				// "dataType" attribute				
				attrSloptType = "dataType";
			}

			return attrSloptType;
		}

		// <summary>Get sloptType and SlopeData value.</summary>
		private static string GetSlopeData(DbComposedPnt composedPnt, DbComposedPnt prevPnt, SchemaVersion schemaVersion)
		{
			string slopeData = "";

			// The first point is written as its absolute CLOffset and H. Later points are written
			// as a pair relative to the previous point.
			if (prevPnt == null)
			{
				// 1st data
				return XmlWriteHelper.ToString(composedPnt.CLOffset) + " " + XmlWriteHelper.ToString(composedPnt.H);
			}
			else // 2nd data... end data.
			{
				// Calc width between two dots.
				Distance Width = (composedPnt.LocationType == LocationType.Left) ?
					prevPnt.CLOffset - composedPnt.CLOffset : composedPnt.CLOffset - prevPnt.CLOffset;
				// Width is measured outward from the centerline on each side, and HCHG is the
				// height change from the previous point. For example, on the right side with the
				// previous point at offset 3.0, height 10.0 and the current one at 5.0, 9.9, Width
				// is 2.0 and HCHG is -0.1.
				Distance HCHG = composedPnt.H - prevPnt.H;
				if (XmlExportHelper.GetSloptTypePercent(composedPnt.SlopeType, schemaVersion))
				{
					// Export width and percent
					double percent = (double)((Width == (Distance)0.0) ? (Distance)0.0 : HCHG / (Distance)Math.Abs((double)Width) * (Distance)100.0);
					// The percent is HCHG divided by |Width| times 100, with three decimals, so
					// the example gives "-5.000". A zero width yields 0 instead of dividing by
					// zero.
					slopeData = XmlWriteHelper.ToString(Width) + " " + percent.ToString("f3");
				}
				else if (composedPnt.SlopeType == SlopeType.WidthHeight)
				{
					// The width-height form writes the two raw differences, 2.0 and -0.1 in the
					// example.
					slopeData = XmlWriteHelper.ToString(Width) + " " + XmlWriteHelper.ToString(HCHG);
				}
				else
				{
					// Export 法勾配
					double slope;
					if (schemaVersion == SchemaVersion.Version200)
					{
						// Export sloptType
						double sloptType = (HCHG == (Distance)0.0) ? 0 : Math.Abs((double)(Width / HCHG));
						// Version 2.0 writes HCHG followed by |Width/HCHG| with one decimal, which
						// is 20.0 in the example. A zero height change writes 0.
						slopeData = XmlWriteHelper.ToString(HCHG) + " " + sloptType.ToString("f1");
					}
					else
					{
						// Export slopeData
						slope = (double)((HCHG == (Distance)0.0) ? (Distance)0.0 : Width / (Distance)Math.Abs((double)HCHG));
						// For 4.x this is Width divided by |HCHG|, keeping the sign of Width, with
						// three decimals: 20.000 in the example.
						slopeData = XmlWriteHelper.ToString(HCHG) + " " + slope.ToString("f3");
					}
				}
			}

			return slopeData;
		}

		/// <summary>Judge whether slope data is exported as width and percent</summary>
		private static bool GetSloptTypePercent(SlopeType slopeType, SchemaVersion schemaVersion)
		{
			// In 2.0, every slope type except None and RateHeight uses the width-percent form,
			// including WidthHeight. In 4.x only PercentWidth does, so WidthHeight and RateHeight
			// reach the other branches.
			if (schemaVersion == SchemaVersion.Version200)
			{
				// 200の場合
				// % W：パーセント幅
				// R：レート高
				// None:none
				return (slopeType != SlopeType.None && slopeType != SlopeType.RateHeight);
			}
			else
			{
                // Others
                // PercentWidth
				// WidthHeight
                // RateHeight
                // None
                return (slopeType == SlopeType.PercentWidth);
			}
		}

		/// <summary>Export MeasurePnts nodes and the SurveySets node</summary>
		public static bool ExportMsrPnts(DBConnection dbConnection, XmlWriter writer, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// Filled by ExportMsrPnt across all groups and written once, after every
				// MeasurePnts element.
				List<DbStation> surveySetsList = null;

				// Get DbFormControlMeasurePnts list
				List<List<DbFormControlMeasurePnts>> lstMsrPnts = XmlExportHelper.GetMeasurePntsListFromDB(dbConnection, schemaVersion);
				if (lstMsrPnts != null)
				{
					foreach (List<DbFormControlMeasurePnts> lstMsrPnt in lstMsrPnts)
					{
						// The attributes and the Deliverable flag come from the group's first
						// entry. Groups are never empty, because each is created with one element.
						DbFormControlMeasurePnts msrPnts = lstMsrPnt[0];

						// Get DbFormControlMeasurePnt list
						List<DbFormControlMeasurePnt> listMsrPnt = XmlExportHelper.GetMeasurePntListFromDB(dbConnection, lstMsrPnt);
						// Groups whose first entry is not deliverable, or whose merged point list
						// is empty, write nothing.
						if (msrPnts.Deliverable && listMsrPnt != null && listMsrPnt.Count > 0)
						{
							// Export tagMsrPnts node
							XmlExportHelper.ExportMsrPnts(dbConnection, writer, msrPnts, listMsrPnt, ref surveySetsList, schemaVersion, nsTSF);
						}
					}

					// Export tagSurveySets node
					if (surveySetsList != null && surveySetsList.Count > 0)
					{
						XmlExportHelper.ExportSurveySets(dbConnection, writer, surveySetsList, nsTSF);
					}

					// True whenever grouping produced a list, even if nothing was deliverable.
					return true;
				}
			}

			return false;
		}

		/// <summary>Get list of FCMsrPnts object sorted by specifiyed rule.</summary>
		private static List<List<DbFormControlMeasurePnts>> GetMeasurePntsListFromDB(DBConnection dbConnection, SchemaVersion schemaVersion)
		{
			// An entry joins the first existing group that contains any matching member; otherwise
			// it starts a new group. Returns null when the database returns null or an empty list.
			List<List<DbFormControlMeasurePnts>> lst2DMsrPnts = null;

			List<DbFormControlMeasurePnts> lstMsrPnts = DbFormControlMeasurePnts.GetMeasurePntsListFromDB(dbConnection);
			if (lstMsrPnts != null)
			{
				// Sorting DbFormControlMeasurePnt object about classification, note, alignmentID.
				//	classification (FormControl, QualityInspection, managementCriteria, measurementCriteria, Any)
				foreach (DbFormControlMeasurePnts msrPnts in lstMsrPnts)
				{
					List<DbFormControlMeasurePnts> targetMsrPnts = FindFormControlMeasurePnts(lst2DMsrPnts, msrPnts, schemaVersion);
					if (targetMsrPnts != null)
					{
						targetMsrPnts.Add(msrPnts);
					}
					else
					{
						List<DbFormControlMeasurePnts> list = new List<DbFormControlMeasurePnts>();
						if (list != null)
						{
							list.Add(msrPnts);
							if (lst2DMsrPnts == null)
							{
								lst2DMsrPnts = new List<List<DbFormControlMeasurePnts>>();
							}
							lst2DMsrPnts.Add(list);
						}
					}
				}
				if (lst2DMsrPnts != null)
				{
					// If classification strings are same, the former contained data do not errase, only add.
					lst2DMsrPnts.Sort(CompareMeasurePntsClassification);
				}
			}

			return lst2DMsrPnts;
		}

		/// <summary>Find DbFormControlMeasurePnts in lst2DMsrPnt that has same(not null value) condition.</summary>
		private static List<DbFormControlMeasurePnts> FindFormControlMeasurePnts(List<List<DbFormControlMeasurePnts>> lst2DMsrPnt,
			DbFormControlMeasurePnts msrPnts, SchemaVersion schemaVersion)
		{
			if (lst2DMsrPnt != null && msrPnts != null)
			{
				List<DbFormControlMeasurePnts> ret =
					lst2DMsrPnt.Find(
					delegate(List<DbFormControlMeasurePnts> list)
					{
						return XmlExportHelper.CompareMeasurePnts(list, msrPnts, schemaVersion);
					});

				return ret;
			}

			return null;
		}

		/// <summary>Compare given DbFormControlMeasurePnts object list to compare data.</summary>
		private static bool CompareMeasurePnts(List<DbFormControlMeasurePnts> list, DbFormControlMeasurePnts input, SchemaVersion schemaVersion)
		{
			// True when any one member of the group matches the input. A match against every
			// member is not required.
			DbFormControlMeasurePnts retVal = null;

			// Judge Revision number
			if ((int)schemaVersion >= (int)SchemaVersion.Version400)
			{
				retVal = list.Find(
				delegate(DbFormControlMeasurePnts msrPnts)
				{
					return XmlExportHelper.CompareMeasurePntsV4(msrPnts, input);
				});
			}
			else
			{
				retVal = list.Find(
				delegate(DbFormControlMeasurePnts msrPnts)
				{
					return XmlExportHelper.CompareMeasurePntsV2(msrPnts, input);
				});
			}

			return (retVal != null);
		}

		/// <summary>Compare DbFormControlMeasurePnts. use Revision 4.0.0 or over</summary>
		private static bool CompareMeasurePntsV4(DbFormControlMeasurePnts lhs, DbFormControlMeasurePnts rhs)
		{
			// In 4.x, entries group together when their classification, note and alignment are
			// equal.
			return
				(lhs.Classification == rhs.Classification) &&
				CompareString(lhs.Note, rhs.Note) &&
				(lhs.AlignmentID == rhs.AlignmentID);
		}

		/// <summary>Compare DbFormControlMeasurePnts. use Revision 2.0.0</summary>
		private static bool CompareMeasurePntsV2(DbFormControlMeasurePnts lhs, DbFormControlMeasurePnts rhs)
		{
			// Version 2.0 additionally requires equal work names and observers.
			return
				(lhs.Classification == rhs.Classification) &&
				CompareString(lhs.WorkName, rhs.WorkName) &&
				CompareString(lhs.Observer, rhs.Observer) &&
				CompareString(lhs.Note, rhs.Note) &&
				(lhs.AlignmentID == rhs.AlignmentID);
		}

		/// <summary>Compare DbFormControlMeasurePnts.Note</summary>
		private static bool CompareString(string lhs, string rhs)
		{
			// null and empty are treated as equal. For example, (null, "") returns true, while
			// ("a", "A") returns false because the comparison is ordinal.
			if (lhs == rhs)
			{
				return true;
			}

			if (string.IsNullOrEmpty(lhs) && string.IsNullOrEmpty(rhs))
			{
				return true;
			}

			return false;
		}

		/// <summary>Compare DbFormControlMeasurePnts list for sorting.</summary>
		private static int CompareMeasurePntsClassification(List<DbFormControlMeasurePnts> lhs, List<DbFormControlMeasurePnts> rhs)
		{
			// A group with no entries compares as equal to any other.
			if (lhs.Count == 0 || rhs.Count == 0)
			{
				return 0;
			}

			int v1;
			// Known classifications get ranks 1 to 6 in a fixed order, and any other text gets 7.
			switch (lhs[0].Classification)
			{
				case "FormControl":
					v1 = 1;
					break;

				case "QualityInspection":
					v1 = 2;
					break;

				case "bySupervisor":
					v1 = 3;
					break;

				case "byInspector":
					v1 = 4;
					break;

				case "ExtraFormControl":
					v1 = 5;
					break;

				case "Any":
					v1 = 6;
					break;

				default:
					v1 = 7;
					break;
			}

			int v2;
			switch (rhs[0].Classification)
			{
				case "FormControl":
					v2 = 1;
					break;

				case "QualityInspection":
					v2 = 2;
					break;

                case "bySupervisor":
					v2 = 3;
					break;

				case "byInspector":
					v2 = 4;
					break;

				case "ExtraFormControl":
					v2 = 5;
					break;

				case "Any":
					v2 = 6;
					break;

				default:
					v2 = 7;
					break;
			}

			// Groups are ordered by AlignmentID first, then by rank, then by the FCMsrPntsID of
			// their first entries. For example, an "Any" group on alignment 1 sorts before a
			// "FormControl" group on alignment 2.
			int comp = lhs[0].AlignmentID - rhs[0].AlignmentID;
			if (comp == 0)
			{
				comp = v1 - v2;
				if (comp == 0)
				{
					comp = lhs[0].FCMsrPntsID - rhs[0].FCMsrPntsID;
				}
			}
			return comp;
		}

		/// <summary>Returns DbFormControlMeasurePnt of list contained by lstMsrPnts.</summary>
		private static List<DbFormControlMeasurePnt> GetMeasurePntListFromDB(DBConnection dbConnection, List<DbFormControlMeasurePnts> listMsrPnts)
		{
			List<DbFormControlMeasurePnt> retList = null;

			if (dbConnection != null && listMsrPnts != null)
			{
				// Combine all of lstMsrPnts
				foreach (DbFormControlMeasurePnts msrPnts in listMsrPnts)
				{
					// Get DbFormControlMeasurePnt list
					List<DbFormControlMeasurePnt> listMsrPnt = DbFormControlMeasurePnt.GetMeasurePntListFromDB(dbConnection, msrPnts.FCMsrPntsID);
					if (listMsrPnt != null)
					{
						if (retList == null)
						{
							retList = new List<DbFormControlMeasurePnt>();
						}
						retList.AddRange(listMsrPnt);
					}
				}

				if (retList != null)
				{
					// The merged points are sorted in ascending FCMsrPntID order across all lists
					// of the group.
					retList.Sort(CompareMeasurePntID);
				}
			}

			return retList;
		}

		/// <summary>Compare DbFormControlMeasurePnt in large order of MeasurePnt_ID</summary>
		private static int CompareMeasurePntID(DbFormControlMeasurePnt lhs, DbFormControlMeasurePnt rhs)
		{
			return lhs.FCMsrPntID - rhs.FCMsrPntID;
		}

		/// <summary>Export FCMsrPnts node</summary>
		private static bool ExportMsrPnts(DBConnection dbConnection, XmlWriter writer, DbFormControlMeasurePnts msrPnts,
			List<DbFormControlMeasurePnt> listMsrPnt, ref List<DbStation> surveySetsList, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null && msrPnts != null && listMsrPnt != null)
			{
				// Export FCMsrPnts node
				writer.WriteStartElement("MeasurePnts", nsTSF);

				// Export FCMsrPnts node's Attribute
				writer.WriteAttributeString("classification", msrPnts.Classification);	// Required
				// koujimei is written only for 2.0, because GetWorkName returns an empty string
				// for every other version.
				string workName = XmlExportHelper.GetWorkName(schemaVersion, msrPnts);
				if (string.IsNullOrEmpty(workName) == false)
				{
					writer.WriteAttributeString("koujimei", workName);
				}

				if (string.IsNullOrEmpty(msrPnts.Observer) == false)
				{
					// Get "operator" or "sokuteisha" string
					string attrOperator = XmlExportHelper.GetOperatorAttribute(schemaVersion);
					writer.WriteAttributeString(attrOperator, msrPnts.Observer);
				}
				// refAlign is skipped when the alignment row is missing.
				DbAlignment alignm = DbAlignment.SearchDB(dbConnection, msrPnts.AlignmentID);
				if (alignm != null)
				{
					writer.WriteAttributeString("refAlign", alignm.Name);	// Required
				}
				if (string.IsNullOrEmpty(msrPnts.Note) == false)
				{
					writer.WriteAttributeString("desc", msrPnts.Note);
				}

				// Export MsrPnt node
				XmlExportHelper.ExportMsrPnt(dbConnection, writer, msrPnts, listMsrPnt, ref surveySetsList, schemaVersion, nsTSF);

				// Export MsrPnts node
				writer.WriteEndElement();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Only version 2.0 yields the stored work name. Every other case returns an empty string,
		/// so koujimei is omitted.
		/// </summary>
		private static string GetWorkName(SchemaVersion schemaVersion, DbFormControlMeasurePnts msrPnts)
		{
			if (msrPnts != null && (schemaVersion == SchemaVersion.Version200))
			{
				return msrPnts.WorkName;
            }

			return string.Empty;
		}

		/// <summary>Get "operator" or "sokuteisha" string.</summary>
		private static string GetOperatorAttribute(SchemaVersion schemaVersion)
		{
			// The observer attribute is named sokuteisha in 2.0 and operator in every other
			// version.
			if (schemaVersion == SchemaVersion.Version200)
			{
				return "sokuteisha";
			}

			// 200以外のとき
			return "operator";
		}

		/// <summary>Export MeasurePnt node</summary>
		private static bool ExportMsrPnt(DBConnection dbConnection, XmlWriter writer, DbFormControlMeasurePnts msrPnts,
			List<DbFormControlMeasurePnt> lstMsrPnt, ref List<DbStation> surveySetsList, SchemaVersion schemaVersion, string nsTSF)
		{
			if (dbConnection != null && writer != null)
			{
				// Point names and stations are loaded once per call. A null point-name list writes
				// nothing and returns false.
				List<DbPointNameControl> ptNameList = DbPointNameControl.SearchDB(dbConnection);
				List<DbStation> stList = DbStation.GetStationListFromDB(dbConnection);
				if (ptNameList != null)
				{
					// In 4.x a job with no stations returns false before any MeasurePnt is
					// written, while the caller's MeasurePnts element is already open.
					if ((int)schemaVersion >= (int)SchemaVersion.Version400)
					{
						// Return false becouse of occuring DTD error of xsd.
						if (stList == null || stList.Count == 0)
						{
							return false;
						}
					}

					foreach (DbFormControlMeasurePnt msrPnt in lstMsrPnt)
					{
						// Prepare raw data
						DbTSRawData tsRaw = null;
						DbGPSRawData gpsRaw = null;
						DbImpRawData impRaw = null;
						// Raw data is required. A measure point with no resolvable raw record
						// throws, and earlier MeasurePnt elements stay written.
						IDbRawBaseProp raw = XmlExportHelper.SeachRawData(dbConnection, msrPnt, ref tsRaw, ref gpsRaw, ref impRaw);
						if (raw == null)
						{
							// DTD error
							throw new XmlSchemaException();
						}

						writer.WriteStartElement("MeasurePnt", nsTSF);

						// Set MeasurePnt node's Attributes
						// Point name
						string ptName = XmlExportHelper.FindRawPointName(ptNameList, raw);
						if (string.IsNullOrEmpty(ptName) == false)
						{
							writer.WriteAttributeString("pntName", ptName);
						}

						// Find related XSection
						DbXSection xsect = XmlExportHelper.SearchXSection(dbConnection, msrPnts, msrPnt);
						// controlSect carries the section's cumulative distance as its value, not
						// a boolean.
						if (xsect != null)
						{
							writer.WriteAttributeString("controlSect", XmlWriteHelper.ToString(xsect.CumulativeDist));	// Required
							// Set XSectChg attribute
							if (XmlExportHelper.IsOutputXSectChg(dbConnection, msrPnt, schemaVersion, xsect) == true)
							{
								writer.WriteAttributeString("xSectChg", "true");	// Required
							}
						}

						// targetPnt is omitted when neither a composed-point code nor a user code
						// is available.
						string strTargetPoint = XmlExportHelper.SearchTargetPoint(dbConnection, msrPnt);
						if (string.IsNullOrEmpty(strTargetPoint) == false)
						{
							writer.WriteAttributeString("targetPnt", strTargetPoint);
						}

						writer.WriteAttributeString("cumulativeDist", XmlWriteHelper.ToString(msrPnt.CumulativeDist));	// Required
                        string buildFormName = string.Empty;
                        // In 4.x SearchBuildFormName returns true even when no name was found, so
                        // buildFormName can be written as an empty string. In 2.0 the attribute is
                        // never written.
                        if (XmlExportHelper.SearchBuildFormName(dbConnection, msrPnt, schemaVersion, out buildFormName) == true)
						{
							writer.WriteAttributeString("buildFormName", buildFormName);
						}
						writer.WriteAttributeString("cLOffset", XmlWriteHelper.ToString(msrPnt.CLOffset));	// Required
						// timeStamp comes from the raw record's measurement date.
						writer.WriteAttributeString("timeStamp", XmlWriteHelper.ToLocalTime(raw.MsrDate));	// Required

						if ((int)schemaVersion >= (int)SchemaVersion.Version400)
						{
							// prismMethod comes from the TS raw data, or otherwise from IMP raw
							// data that has a target type.
							string prismMethod = XmlExportHelper.GetMeasureTarget(tsRaw, impRaw);
							if (string.IsNullOrEmpty(prismMethod) == false)
							{
								writer.WriteAttributeString("prismMethod", prismMethod);
							}

							// Get DbStation
							string stationName = string.Empty;
							// stationName is set only when the raw record's StationID matches a
							// loaded station. That station is then queued, once per ID, for the
							// SurveySets output.
							DbStation st = XmlExportHelper.FindStation(raw, stList, out stationName);
							if (string.IsNullOrEmpty(stationName) == false)
							{
								writer.WriteAttributeString("surveySets", stationName);
								XmlExportHelper.AddListStation(st, ref surveySetsList);
							}

							// Attribute of satNum, rms, epocNum
							if (gpsRaw != null)
							{
								// At most one of gpsRaw and impRaw is set, because SeachRawData
								// fills only one source. These two attribute groups therefore
								// never both appear.
								if (gpsRaw.NumSatellite.HasValue)
								{
									// 測位衛星数
									writer.WriteAttributeString("satNum", XmlWriteHelper.ToString(gpsRaw.NumSatellite));
								}
								if (gpsRaw.RMS.HasValue)
								{
									// 測位精度
									writer.WriteAttributeString("rms", XmlWriteHelper.ToString((Distance)(gpsRaw.RMS.Value)));
								}
								if (gpsRaw.EpocNum.HasValue)
								{
									// 観測回数
									writer.WriteAttributeString("epocNum", gpsRaw.EpocNum.ToString());
								}
							}
							else if (impRaw != null)
							{
								if (impRaw.NumSatellite.HasValue)
								{
									// 測位衛星数
									writer.WriteAttributeString("satNum", XmlWriteHelper.ToString(impRaw.NumSatellite));
								}
								if (impRaw.RMS.HasValue)
								{
									// 測位精度
									writer.WriteAttributeString("rms", XmlWriteHelper.ToString((Distance)(impRaw.RMS.Value)));
								}
								if (impRaw.EpocNum.HasValue)
								{
									// 観測回数
									writer.WriteAttributeString("epocNum", XmlWriteHelper.ToString(impRaw.EpocNum));
								}
							}
						}

						if (string.IsNullOrEmpty(msrPnt.Note) == false)
						{
							writer.WriteAttributeString("desc", msrPnt.Note);
						}

						// Coordinate's coord
						Coordinate? coord = XmlExportHelper.SearchCoord(dbConnection, raw.CoordID);
						// The coordinate text is written only when all three components exist.
						if (coord.HasValue)
						{
							writer.WriteString(XmlWriteHelper.ToString(coord.Value));
						}

						// Export MsrPnt node
						writer.WriteEndElement();
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>Search raw data object</summary>
		private static IDbRawBaseProp SeachRawData(DBConnection dbConnection, DbFormControlMeasurePnt msrPnt,
			ref DbTSRawData tsRaw, ref DbGPSRawData gpsRaw, ref DbImpRawData impRaw)
		{
			IDbRawBaseProp raw = null;

			if (dbConnection != null && msrPnt != null)
			{
				// Sources are tried in the order TS, GPS, IMP. Only the first present ID is looked
				// up, and only the matching typed ref parameter is filled.
				if (msrPnt.TSRawID.HasValue == true)
				{
					raw = tsRaw = DbTSRawData.SearchDB(dbConnection, msrPnt.TSRawID.Value);
				}
				else if (msrPnt.GPSRawID.HasValue == true)
				{
					raw = gpsRaw = DbGPSRawData.SearchDB(dbConnection, msrPnt.GPSRawID.Value);
				}
				else if (msrPnt.ImpRawID.HasValue == true)
				{
					raw = impRaw = DbImpRawData.SearchDB(dbConnection, msrPnt.ImpRawID.Value);
				}
			}

			return raw;
		}

		/// <summary>Search DbPointNameControl.DbPointNameControl object.</summary>
		private static string FindRawPointName(List<DbPointNameControl> ptNameList, IDbRawBaseProp raw)
		{
			if (ptNameList != null && raw != null)
			{
				DbPointNameControl ptName = ptNameList.Find(
					delegate(DbPointNameControl ptnctl)
					{
						return (ptnctl.PointID == raw.PointID) ?
							true : false;
					});

				// An unmatched PointID yields an empty name, and the caller then omits pntName.
				return (ptName == null) ? string.Empty : ptName.PointName;
			}

			return string.Empty;
		}

		/// <summary>Find XSection objeheights, return null if not find</summary>
		private static DbXSection SearchXSection(DBConnection dbConnection, DbFormControlMeasurePnts msrPnts, DbFormControlMeasurePnt msrPnt)
		{
			// classification = "ExtraFormControl"が設定されているMeasurePntで、 XSection_IDはNULL
			if (msrPnts.Classification != "ExtraFormControl")
			{
				// ExtraFormControl points never get a section. Other classifications use the
				// stored XSectionID when it is set.
				if (msrPnt.XSectionID != null)
				{
					return DbXSection.SearchDB(dbConnection, msrPnt.XSectionID.Value);
				}
			}

			return null;
		}

		/// <summary>Judge output "XSectChg" attribute value</summary>
		private static bool IsOutputXSectChg(DBConnection dbConnection, DbFormControlMeasurePnt msrPnt, SchemaVersion schemaVersion, DbXSection xSection)
		{
			if (dbConnection != null && msrPnt != null && xSection != null)
			{
				// XSectChgが指定されていたら調べる
				if ((int)schemaVersion >= (int)SchemaVersion.Version400)
				{
					// Only 4.x can produce true here. Version 2.0 always returns false.
					if (msrPnt.BuildFormID.HasValue == true)
					{
						DbBuildForm buildForm = DbBuildForm.SearchDB(dbConnection, msrPnt.BuildFormID.Value);
						if (buildForm != null)
						{
							return (xSection.XSectChg == true) && (buildForm.CheckAttributesXSectChg(dbConnection) == true);
						}
					}
				}
			}

			return false;
		}

		/// <summary>Search DbComposedPnt.CPCode of related targetPoint.</summary>
		private static string SearchTargetPoint(DBConnection dbConnection, DbFormControlMeasurePnt msrPnt)
		{
			if (dbConnection != null && msrPnt != null)
			{
				// With a target composed point, its CPCode is returned, or an empty string if that
				// point is missing. Otherwise the measure point's own UserCode is used.
				if (msrPnt.TargetPointID != null)
				{
					// Search DbComposedPnt
					DbComposedPnt dbComposed = XmlExportHelper.SearchComposedPnt(dbConnection, msrPnt.TargetPointID);
					return (dbComposed == null) ? string.Empty : dbComposed.CPCode;
				}
				else
				{
					return msrPnt.UserCode;
				}
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>Search DbComposedPnt object.</summary>
		private static DbComposedPnt SearchComposedPnt(DBConnection dbConnection, int? targetPointID)
		{
			if (dbConnection != null && targetPointID.HasValue == true)
			{
				return DbComposedPnt.SearchDB(dbConnection, targetPointID.Value);
			}

			return null;
		}

		/// <summary>Search DbBuildForm</summary>
		private static bool SearchBuildFormName(DBConnection dbConnection, DbFormControlMeasurePnt msrPnt, SchemaVersion schemaVersion, out string buildFormName)
		{
			// Lookup order in 4.x: the template name (TemplateID 0 means none), then the stored
			// build form, then the build form of the target composed point.
			if ((int)schemaVersion >= (int)SchemaVersion.Version400)
			{
				DbBuildFormTemplate template = null;
				if (msrPnt.TemplateID != 0)
				{
					template = DbBuildFormTemplate.SearchDB(dbConnection, msrPnt.TemplateID);
				}

				// Set buldFormName data
				if (template != null)
				{
					buildFormName = template.Name;
					return true;
				}
				else
				{
					DbBuildForm bf = null;
					if (msrPnt.BuildFormID != null)
					{
						bf = DbBuildForm.SearchDB(dbConnection, msrPnt.BuildFormID.Value);
					}

					if (bf == null)
					{
						// Search DbComposedPnt
						DbComposedPnt dbComposed = XmlExportHelper.SearchComposedPnt(dbConnection, msrPnt.TargetPointID);
						if (dbComposed != null)
						{
							bf = DbBuildForm.SearchDB(dbConnection, dbComposed.BuildFormID);
						}
					}

					// Set buldFormName data
					if (bf != null)
					{
						buildFormName = bf.Name;
						
						return true;
					}
					else
					{
						// Even with nothing found, 4.x returns true with an empty name.
						buildFormName = string.Empty;
						return true;
					}
				}
			}

			// In 2.0 the method returns false with an empty name.
			buildFormName = string.Empty;
			return false;
		}

		/// <summary>Get TargetType from TPRawData</summary>
		private static string GetMeasureTarget(DbTSRawData tsRaw, DbImpRawData impRaw)
		{
			if (tsRaw != null)
			{
				return XmlWriteHelper.GetMeasureTarget(tsRaw.TargetType);
			}
			else
			{
				// GPS measuring
				if (impRaw != null)
				{
					if (impRaw.TargetType.HasValue)
					{
						return XmlWriteHelper.GetMeasureTarget(impRaw.TargetType.Value);
					}
				}
			}

			// it is GPS ot something
			return string.Empty;
		}

		/// <summary>Find DbStation from raw data(DbTSRawData or IDbRawBaseProp) that has same StationID</summary>
		private static DbStation FindStation(IDbRawBaseProp raw, List<DbStation> stList, out string stationName)
		{
			// StationID 0 means there is no station, so it is never matched.
			if (raw != null && raw.StationID != 0 && stList != null)
			{
				DbStation st = stList.Find(
					delegate(DbStation station)
					{
						return (station.StationID == raw.StationID) ?
							true : false;
					});

				if (st != null)
				{
					stationName = "Stn" + st.StationID.ToString();
					return st;
				}
			}

			// A failed lookup sets stationName to null, which the caller treats as absent.
			stationName = null;
			return null;
		}

		/// <summary>新データの追加</summary>
		private static bool AddListStation(DbStation st, ref List<DbStation> surveySetsList)
		{
			if (st != null)
			{
				if (surveySetsList == null)
				{
					surveySetsList = new List<DbStation>();
				}
				// Duplicates by StationID are ignored, so adding station 5 twice keeps a single
				// entry.
				if (surveySetsList.Find(
					delegate(DbStation station)
					{
						return (station.StationID == st.StationID) ? true : false;
					}) == null)
				{
					surveySetsList.Add(st);
				}

				return true;
			}

			return false;
		}

		/// <summary>座標オブジェクトの探索</summary>
		private static Coordinate? SearchCoord(DBConnection dbConnection, int? coordID)
		{
			if (dbConnection != null && coordID.HasValue == true)
			{
				DbCoordinate dbcoord = DbCoordinate.SearchDB(dbConnection, coordID.Value);
				if (dbcoord != null)
				{
					// N, E and Z must all be present; otherwise null is returned and no coordinate
					// text is written.
					if (dbcoord.CoordValue.N.HasValue && dbcoord.CoordValue.E.HasValue && dbcoord.CoordValue.Z.HasValue)
					{
						return dbcoord.CoordValue;
					}
				}
			}

			return null;
		}

		/// <summary>Export SurveySet node's child that has only XSectionRefPnt data</summary>
		public static void ExportPnt(DBConnection dbConnection, XmlWriter writer, string nsTSF)
		{
			// The connection and writer are not checked for null here. Each point name appears
			// once, after SeachXSectionRefPntList removes duplicates.
			List<DbXSectionRefPnt> refPntList = XmlExportHelper.SeachXSectionRefPntList(dbConnection);
			if (refPntList != null)
			{
				foreach (DbXSectionRefPnt refPnt in refPntList)
				{
					// Export tgPnt
					writer.WriteStartElement("Pnt", nsTSF);

					// Set tgPnt attributes
					if (string.IsNullOrEmpty(refPnt.GroupName) == false)
					{
						writer.WriteAttributeString("group", refPnt.GroupName);
					}
					writer.WriteAttributeString("pntName", refPnt.PointCtrl.PointName);	// Required
					// timeStamp is omitted when the time of day is exactly midnight. For example,
					// 09:00 is written, but 00:00:00.000 is not.
					if (0 != refPnt.MsrDate.Hour ||
						0 != refPnt.MsrDate.Minute ||
						0 != refPnt.MsrDate.Second ||
						0 != refPnt.MsrDate.Millisecond)
					{
						writer.WriteAttributeString("timeStamp", XmlWriteHelper.ToLocalTime(refPnt.MsrDate));
					}
					if (string.IsNullOrEmpty(refPnt.Note) == false)
					{
						writer.WriteAttributeString("desc", refPnt.Note);
					}

					// Set tgPnt string as Coord serialized
					Coordinate? coord = XmlExportHelper.SearchCoord(dbConnection, refPnt.CoordID);
					if (coord.HasValue == true)
					{
						writer.WriteString(XmlWriteHelper.ToString(coord.Value));
					}

					// Export tgPnt
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>Search refPnt element list</summary>
		private static List<DbXSectionRefPnt> SeachXSectionRefPntList(DBConnection dbConnection)
		{
			// "Search all" make DbXSectionRefPnt.xsectionList null.
			List<DbXSectionRefPnt> refList = DbXSectionRefPnt.SearchDB(dbConnection);

			// Delete redundancy child item of DbXSectionRefPnt.
			if (refList != null)
			{
				// For each kept entry, every other entry with the same point name but a different
				// ID is removed, so the earliest entry in list order survives. For example,
				// (1,P1),(2,P1),(3,P2) becomes (1,P1),(3,P2).
				for (int i = 0; i < refList.Count; i++)
				{
					DbXSectionRefPnt refPnt = refList[i];
					refList.RemoveAll(
						delegate(DbXSectionRefPnt pnt)
						{
							if (
								(pnt.PointCtrl.PointName == refPnt.PointCtrl.PointName) &&
								(pnt.XSectionRefPntID != refPnt.XSectionRefPntID))
							{
								return true;
							}
							return false;
						});
				}
			}

			return refList;
		}

    }
}
