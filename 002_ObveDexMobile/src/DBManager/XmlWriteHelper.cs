/*
 * Turns job data into the text forms written to form-control XML: rounded distances and
 * coordinates, degree-minute-second angles, local timestamps, and the labels used for enum values.
 * Several label methods depend on SchemaVersion. Older schemas map newer values to older labels or
 * drop them. WriteCoord writes a coordinate as x, y and E attributes on the element the XmlWriter
 * currently has open.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
    internal class XmlWriteHelper
    {
        public enum RoundType
        {
            CoordXY,
            CoordZ,
            Normal
        }

        /// <summary>
        /// A null value gives an empty string rather than a missing attribute value.
        /// </summary>
        public static string ToString(int? input)
        {
            if (input.HasValue)
            {
                return input.ToString();
            }

            return string.Empty;
        }

        public static string ToString(int input)
        {
            return input.ToString();
        }

        /// <summary>
        /// Rounds to 0.000001 m for plan coordinates and to 0.0001 m for heights and all other
        /// distances.
        /// </summary>
        public static string ToString(Distance input, RoundType roundType)
        {
            var prmUnit = 0.000001;
            switch (roundType)
            {
                case RoundType.CoordXY:
                    prmUnit = 0.000001;
                    break;
                case RoundType.CoordZ:
                    prmUnit = 0.0001;
                    break;

                case RoundType.Normal:
                default:
                    prmUnit = 0.0001;
                    break;
            }

            return RoundEx.ToString(input, DistanceUnit.Meter, prmUnit, false);
        }

        public static string ToString(Distance input)
        {
            return ToString(input, RoundType.Normal);
        }

        /// <summary>
        /// Rounds to one unit of the DMS precision and formats as degrees-minutes-seconds separated
        /// by hyphens.
        /// </summary>
        public static string ToString(Angle input)
        {
            var value = RoundEx.Round(input, AngleUnit.DMS, 1);
            return value.ToString("%d-%m-%s.%u");
        }

        /// <summary>
        /// keta sets the rounding precision of the seconds. The degree and minute part comes from
        /// the rounded value's "%d-%m" format, and the seconds are rebuilt from the fractional
        /// minutes.
        /// </summary>
        public static string ToString(Angle input, double keta)
        {
            var value = RoundEx.Round(input, AngleUnit.DMS, keta);
            var direction = value.ToString("%d-%m");
            // value_deg_min is the total in minutes, and value_min on the next line holds the
            // seconds part. For example, 12°30'15.25" gives 750.254... minutes, so the fraction
            // times 60 is 15.25.
            var value_deg_min = value.ToDegree() * 60.0;
            var value_min = (value_deg_min - (int)value_deg_min) * 60.0;
            // Rounding to the same number of decimals as the output makes the integer seconds and
            // the digits written below agree.
            value_min = double.Parse(value_min.ToString("F" + RoundEx.GetRountPrmKeta(keta), System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
            // Seconds that round up to 60 belong to the next minute, which direction already shows.
            if (value_min >= 60.0)
            {
                value_min -= 60.0;
            }

            var value_min_int = (int)value_min;
            var value_sec = value_min - value_min_int;
            var prm = "F";
            prm += RoundEx.GetRountPrmKeta(keta);
            var value_sec_str = value_sec.ToString(prm);
            var indexSrc = value_sec_str.IndexOf(".");
            // Takes only the digits after the decimal point. With two decimals, 15.25 gives whole
            // seconds 15 and digits "25", and the result is "12-30-15.25".
            var seconds = value_sec_str.Substring(indexSrc + 1, value_sec_str.Length - (indexSrc + 1));
            return string.Format("{0}-{1:d2}.{2}", direction, value_min_int, seconds);
        }

        /// <summary>
        /// Writes N, E and then Z when present, separated by spaces. N and E use the 0.000001 m
        /// step and Z uses the 0.0001 m step.
        /// </summary>
        public static string ToString(Coordinate input)
        {
            if (input.Z.HasValue)
            {
                return string.Format("{0} {1} {2}",
                                          ToString(input.N, RoundType.CoordXY),
                                          ToString(input.E, RoundType.CoordXY),
                                          ToString(input.Z, RoundType.CoordZ));
            }
            return string.Format("{0} {1}",
                                      ToString(input.N, RoundType.CoordXY),
                                      ToString(input.E, RoundType.CoordXY));
        }

        public static string ToLocalTime(System.DateTime input)
        {
            // Converts to local time and writes year-month-day, T, then hours, minutes and
            // seconds, with no offset.
            return input.ToLocalTime().ToString(@"yyyy\-MM\-dd\THH:mm:ss");
        }

        public static string GetStationType(StationType stationType)
        {
            switch (stationType)
            {
                case StationType.NO:
                    return "NO";
                case StationType.SP:
                    return "SP";
                case StationType.STA:
                    return "STA";
                case StationType.Cumulative:
                    return "距離標";
                default:
                    return string.Empty;
            }
        }

        public static string GetVerticalPviType(VerticalPviType verticalPviType)
        {
            switch (verticalPviType)
            {
                case VerticalPviType.EndPoint:
                    return "終点";
                case VerticalPviType.IntermediatePoint:
                    return "中間点";
                case VerticalPviType.StartPoint:
                    return "始点";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only 1 means non-prism; every other value is written as Prism.
        /// </summary>
        public static string GetMeasureTarget(int measureTarget)
        {
            if (measureTarget == 1)
            {
                return "NonPrism";
            }

            return "Prism";
        }

        public static string GetHorizontalMethod(HorizontalMethod method, SchemaVersion schemaVersion)
        {
            switch (method)
            {
                case HorizontalMethod.IPCoord:
                    // Only versions above Version400 use the label without a space; Version400
                    // itself and older get the spaced form.
                    return (schemaVersion > SchemaVersion.Version400) ? "IP法" : "IP 法";
                case HorizontalMethod.Element:
                    return "要素法";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps the equipment classes to the two total-station class labels, with several enum
        /// values sharing one label. Null or unlisted values give an empty string.
        /// </summary>
        public static string GetEquipmentType(EquipmentType? equipmentType)
        {
            if (equipmentType.HasValue && equipmentType.HasValue)
            {
                switch (equipmentType.Value)
                {
                    case EquipmentType.None:
                        return "3級TS";
                    case EquipmentType.Class1:
                        return "2級TS";
                    case EquipmentType.Class2:
                        return "2級TS";
                    case EquipmentType.Class3:
                        return "3級TS";
                    case EquipmentType.Class4:
                        return "3級TS";
                    case EquipmentType.RTK_GNSS:
                        return "RTK_GNSS";
                }
            }

            return string.Empty;
        }

        public static string GetSetupWay(SetupWay? setupWay)
        {
            if (setupWay.HasValue && setupWay.HasValue)
            {
                switch (setupWay.Value)
                {
                    case SetupWay.Known:
                        return "既知点設置";
                    case SetupWay.Resection:
                        return "後方交会法";
                    case SetupWay.Localized:
                        return "ローカライゼーションあり";
                    case SetupWay.Unlocalized:
                        return "ローカライゼーションなし";
                }
            }

            return string.Empty;
        }

        public static string GetRefType(RefType refType)
        {
            switch (refType)
            {
                case RefType.Ref_2D:
                    return "2D";
                case RefType.Ref_BM:
                    return "BM";
                case RefType.Ref_3D:
                    return "3D";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// SlopeLength, Width and Height are written for every schema. The other five item types
        /// are written by name from Version400 onward, and as "Height" for older schemas.
        /// </summary>
        public static string GetFormCtrlItemType(FormCtrlItemType formCtrlItemType, SchemaVersion schemaVersion)
        {
            switch (formCtrlItemType)
            {
                case FormCtrlItemType.SlopeLength:
                    return "SlopeLength";
                case FormCtrlItemType.Width:
                    return "Width";
                case FormCtrlItemType.Height:
                    return "Height";
                default:
                    break;
            }

            if (schemaVersion >= SchemaVersion.Version400)
            {
                switch (formCtrlItemType)
                {
                    case FormCtrlItemType.Length:
                        return "Length";
                    case FormCtrlItemType.Thickness:
                        return "Thickness";
                    case FormCtrlItemType.Depth:
                        return "Depth";
                    case FormCtrlItemType.XSectArea:
                        return "XSectArea";
                    case FormCtrlItemType.Area:
                        return "Area";
                    default:
                        break;
                }
            }
            else
            {
                switch (formCtrlItemType)
                {
                    case FormCtrlItemType.Length:
                    case FormCtrlItemType.Thickness:
                    case FormCtrlItemType.Depth:
                    case FormCtrlItemType.XSectArea:
                    case FormCtrlItemType.Area:
                        return "Height";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// For schemas before Version400, UpperLower, LowerUpper and None are written as
        /// "ShoulderToe" without a space. From Version400 on, None gives an empty string.
        /// </summary>
        public static string GetFormCtrlPntType(FormCtrlPntType formCtrlPntType, SchemaVersion schemaVersion)
        {
            switch (formCtrlPntType)
            {
                case FormCtrlPntType.ShoulderToe:
                    return "Shoulder Toe";
                case FormCtrlPntType.ToeShoulder:
                    return "Toe Shoulder";
                case FormCtrlPntType.InnerOuter:
                    return "Inner Outer";
                case FormCtrlPntType.LeftRight:
                    return "Left Right";
                case FormCtrlPntType.TargetPnt:
                    return "TargetPnt";
                default:
                    break;
            }

            if (schemaVersion >= SchemaVersion.Version400)
            {
                switch (formCtrlPntType)
                {
                    case FormCtrlPntType.UpperLower:
                        return "Upper Lower";
                    case FormCtrlPntType.LowerUpper:
                        return "Lower Upper";
                    default:
                        break;
                }
            }
            else
            {
                switch (formCtrlPntType)
                {
                    case FormCtrlPntType.UpperLower:
                    case FormCtrlPntType.LowerUpper:
                    case FormCtrlPntType.None:
                        return "ShoulderToe";
                }
            }

            return string.Empty;
        }

        public static string GetFormCtrlWorkType(FormCtrlWorkType formCtrlWorkType)
        {
            switch (formCtrlWorkType)
            {
                case FormCtrlWorkType.RE_CutWork:
                    return "RE_CutWork";
                case FormCtrlWorkType.RE_FillWork:
                    return "RE_FillWork";
                default:
                    break;
            }

            return string.Empty;
        }

        public static string GetLocationType(LocationType locationType)
        {
            switch (locationType)
            {
                case LocationType.Center:
                    return "Center";
                case LocationType.Left:
                    return "Left";
                case LocationType.Right:
                    return "Right";
                default:
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Version200 keeps the fill/cut distinction, and the generic Roadbed, Slope and Berm
        /// values are written as their fill forms. Every other version writes only the base name.
        /// </summary>
        public static string GetComponentType(ComponentType? componentType, SchemaVersion schemaVersion)
        {
            if (componentType.HasValue)
            {
                if (schemaVersion == SchemaVersion.Version200)
                {
                    switch (componentType.Value)
                    {
                        case ComponentType.RoadbedFill:
                            return "Roadbed(Fill)";
                        case ComponentType.RoadbedCut:
                            return "Roadbed(Cut)";
                        case ComponentType.SlopeFill:
                            return "Slope(Fill)";
                        case ComponentType.SlopeCut:
                            return "Slope(Cut)";
                        case ComponentType.BermFill:
                            return "Berm(Fill)";
                        case ComponentType.BermCut:
                            return "Berm(Cut)";
                        case ComponentType.Other:
                            return "Other";

                        // BellerioDomDeserializeオブジェクトへのコンバート時に、返還されたComponentコード -- ここから
                        case ComponentType.Roadbed:
                            return "Roadbed(Fill)";

                        case ComponentType.Slope:
                            return "Slope(Fill)";

                        case ComponentType.Berm:
                            return "Berm(Fill)";

                        default:
                            return string.Empty;
                        // -- ここまで
                    }
                }
                else
                {
                    switch (componentType.Value)
                    {
                        case ComponentType.RoadbedFill:
                        case ComponentType.RoadbedCut:
                        case ComponentType.Roadbed:
                            return "Roadbed";
                        case ComponentType.SlopeFill:
                        case ComponentType.SlopeCut:
                        case ComponentType.Slope:
                            return "Slope";
                        case ComponentType.BermFill:
                        case ComponentType.BermCut:
                        case ComponentType.Berm:
                            return "Berm";
                        case ComponentType.Other:
                            return "Other";
                        default:
                            break;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Before Version400, WidthHeight has no label of its own and is written as "Percent".
        /// </summary>
        public static string GetSlopeType(SlopeType slopeType, SchemaVersion schemaVersion)
        {
            if (schemaVersion >= SchemaVersion.Version400)
            {
                switch (slopeType)
                {
                    case SlopeType.WidthHeight:
                        return "WidthHeight";
                    case SlopeType.PercentWidth:
                        return "Percent";
                    case SlopeType.RateHeight:
                        return "Rate";
                    default:
                        break;
                }
            }
            else
            {
                switch (slopeType)
                {
                    case SlopeType.PercentWidth:
                    case SlopeType.WidthHeight:
                        return "Percent";
                    case SlopeType.RateHeight:
                        return "Rate";
                    default:
                        break;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Any value other than CCW, including unset values, is written as "cw".
        /// </summary>
        public static string GetDirectionType(DirectionType directionType)
        {
            if (directionType == DirectionType.CCW)
            {
                return "ccw";
            }
            return "cw";
        }

        public static Distance Round(Distance input)
        {
            // Uses the same 0.0001 m step as ToString with RoundType.Normal.
            return RoundEx.Round(input, DistanceUnit.Meter, 0.0001);
        }

        public static bool WriteCoord(System.Xml.XmlWriter writer, Coordinate coord)
        {
            return WriteCoord(writer, coord, true);
        }

        /// <summary>
        /// Writes N as attribute "x", E as "y" and Z as "E". Each is written only when it has a
        /// value, and Z only when mode is true. Because these are attributes, this must be called
        /// right after the element is started, before any content. Returns false only when writer
        /// is null.
        /// </summary>
        public static bool WriteCoord(System.Xml.XmlWriter writer, Coordinate coord, bool mode)
        {
            if (writer != null)
            {
                if (coord.N.HasValue)
                {
                    writer.WriteAttributeString("x", XmlWriteHelper.ToString(coord.N, XmlWriteHelper.RoundType.CoordXY));
                }
                if (coord.E.HasValue)
                {
                    writer.WriteAttributeString("y", XmlWriteHelper.ToString(coord.E, XmlWriteHelper.RoundType.CoordXY));
                }
                if (coord.Z.HasValue && mode)
                {
                    writer.WriteAttributeString("E", XmlWriteHelper.ToString(coord.Z, XmlWriteHelper.RoundType.CoordZ));
                }
                return true;
            }
            return false;
        }
    }
}
