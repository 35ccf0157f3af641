/*
 * Provides the shared base for coordinate entry screens. The constructor builds the input rows:
 * point name, three axes, an optional attribute row, a note and a class row. Derived views then
 * use the protected helpers to fill these rows from a SurveyCoordinate, read them back as a
 * Coordinate, and validate before saving. Each validation helper shows a message box and returns
 * false on the first failure, so a caller can chain them and stop at the first false. Several
 * helpers read parameter files when they are called (name increment, attribute display, axis label
 * order), so their results follow the current settings. CheckSameNameOverWrite is the async step
 * that asks whether to overwrite a same-named point and returns the answer through AsyncData.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public abstract class BaseCoordInputView : BaseView
    {
        /// <summary>
        /// DataCenter must be assigned before Initialize runs, because the attribute and note stack
        /// paths and the class row's visibility read it.
        /// </summary>
        public BaseCoordInputView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            Initialize();
        }

        public ViewString ViewPointName { get; set; }
        public ViewDistance ViewCoordN { get; set; }
        public ViewDistance ViewCoordE { get; set; }
        public ViewDistance ViewCoordZ { get; set; }
        public ViewString ViewPointCode { get; set; }
        public ViewString ViewNote { get; set; }
        public View_Class ViewClass { get; set; }
        protected DataCenter DataCenter { get; set; }
        /// <summary>
        /// Read by OnInitialzeView to decide whether to hide the class row; while it is null, the
        /// class row keeps the visibility chosen in Initialize.
        /// </summary>
        protected SurveyCoordinate CoordInput { get; set; }

        /// <summary>
        /// Outcome reported by CheckSameNameOverWrite in AsyncData.Result.
        /// </summary>
        public enum PointNameStatus
        {
            UniquePointName = 0,
            ExsitSamePointName = 1,
            OverWrite = 2,
            UnknownError = 3
        }

        /// <summary>
        /// Carries the coordinate and a status out of the async check together, since an async
        /// method cannot return values through out parameters.
        /// </summary>
        public class AsyncData
        {
            /// <summary>
            /// Kept private so an instance can only be created with a coordinate.
            /// </summary>
            private AsyncData()
            {
            }

            public AsyncData(SurveyCoordinate coordinate)
            {
                Coordinate = coordinate;
                // Starts as the blocking status; every return path in CheckSameNameOverWrite sets
                // Result explicitly as well.
                Result = PointNameStatus.ExsitSamePointName;
            }

            public SurveyCoordinate Coordinate { get; set; }
            public PointNameStatus Result { get; set; }
        }

        /// <summary>
        /// Builds the rows in display order. Each row is added to ViewList right after it is
        /// configured, so the order of the blocks below is the order shown on screen.
        /// </summary>
        private void Initialize()
        {
            CoordinateResources coordResource = new CoordinateResources();
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.DataExchangeType_Coordinate;
            LayoutType = LayoutType.Normal;
            // The hook runs before any row is created, so an override sees ViewPointName and the
            // other row properties as null and ViewList as empty. Because it is called from the
            // base constructor, the derived constructor body has not run yet either.
            OnInitialize();

            //Point Name
            ViewPointName = new ViewString(StackDataType.PointName);
            {
                ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
                ViewList.Add(ViewPointName);
            }
            //Coordinate +N
            ViewCoordN = new ViewDistance();
            {
                ViewCoordN.TextMain = coordResource.GetLabelFirstAxis();
                ViewCoordN.Item = Distance.DataEmpty;
                ViewList.Add(ViewCoordN);
            }
            //Coordinate +E
            ViewCoordE = new ViewDistance();
            {
                ViewCoordE.TextMain = coordResource.GetLabelSecondAxis();
                ViewCoordE.Item = Distance.DataEmpty;
                ViewList.Add(ViewCoordE);
            }
            //Coordinate +Z
            ViewCoordZ = new ViewDistance();
            {
                ViewCoordZ.TextMain = coordResource.GetLabelThird();
                ViewCoordZ.Item = Distance.DataEmpty;
                // These Z limits bound what the row accepts while typing.
                // CheckCoordOverRangeModule separately checks Z against -999.99 to 9999.99.
                ViewCoordZ.Max = 9999.99;
                ViewCoordZ.Min = -9999.99;
                // The Z row is the only axis row that sets AcceptEmpty here.
                ViewCoordZ.AcceptEmpty = true;
                ViewCoordZ.IsClickOK = true;
                ViewList.Add(ViewCoordZ);
            }
            //Attribute
            ViewPointCode = new ViewString();
            // ViewPointCode is always created, but it is added to ViewList only when the
            // import/export setting DspCode is true. The object therefore still exists for
            // InitializeControls and WriteStack when the row is not listed.
            InportExportPrmIO readprm = new InportExportPrmIO();
            readprm.Read();
            if (readprm.DspCode)
            {
                ViewPointCode.TextMain = Properties.Resources.CommonDetail_Attribute;
                ViewPointCode.Item = string.Empty;
                ViewPointCode.AcceptEmpty = true;
                ViewPointCode.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                ViewPointCode.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewPointCode.StackPath = StackTool.GetStackPath(DataCenter, "CoordInput\\PointCode");
                ViewList.Add(ViewPointCode);
            }
            //Note
            ViewNote = new ViewString();
            {
                ViewNote.TextMain = Properties.Resources.CommonDetail_Note;
                ViewNote.Item = string.Empty;
                ViewNote.AcceptEmpty = true;
                ViewNote.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewNote.StackPath = StackTool.GetStackPath(DataCenter, "CoordInput\\PointNote");
                ViewList.Add(ViewNote);
            }
            //Class
            ViewClass = new View_Class();
            {
                // The class row is added in every case but is visible only when a DataCenter is
                // present and the job type is Muramasa.
                bool ParamIo1Mode = DataCenter != null && DataCenter.JobInfo.JobType == JobType.Muramasa;
                ViewClass.TextMain = Properties.Resources.Commondetail_Class;
                ViewClass.Item = Class_Type.None;
                ViewList.Add(ViewClass);
                ViewClass.Visible = ParamIo1Mode;
            }
        }

        /// <summary>
        /// The declaration order differs from the order of the selection list built in View_Class.
        /// ToString and ToClassType map each value to and from its localized label.
        /// </summary>
        public enum Class_Type
        {
            None,
            Class1ControlPoint,
            Class2ControlPoint,
            Class3ControlPoint,
            Class4ControlPoint,
            Class1BenchMark,
            Class2BenchMark,
            Class3BenchMark,
            Class4BenchMark,
            ClassSimplifiedBenchmark,
            Grade1Trypod,
            Grade2Trypod,
            Grade3Trypod,
            Grade4Trypod,
            Grade1BenchMark,
            Grade2BenchMark,
            Grade3BenchMark,
        }

        /// <summary>
        /// A selection row whose chosen value is a Class_Type. The displayed text comes from the
        /// localized label of that value.
        /// </summary>
        public class View_Class : ViewObject
        {
            /// <summary>
            /// Fills the selection list in display order: none; control points from 4 down to 1;
            /// benchmarks, simplified first and then 4 down to 1; trypod grades from 4 down to 1;
            /// then benchmark grades from 3 down to 1.
            /// </summary>
            public View_Class()
            {
                StackList.Add(GetSelectItemData(Class_Type.None));
                StackList.Add(GetSelectItemData(Class_Type.Class4ControlPoint));
                StackList.Add(GetSelectItemData(Class_Type.Class3ControlPoint));
                StackList.Add(GetSelectItemData(Class_Type.Class2ControlPoint));
                StackList.Add(GetSelectItemData(Class_Type.Class1ControlPoint));

                StackList.Add(GetSelectItemData(Class_Type.ClassSimplifiedBenchmark));
                StackList.Add(GetSelectItemData(Class_Type.Class4BenchMark));
                StackList.Add(GetSelectItemData(Class_Type.Class3BenchMark));
                StackList.Add(GetSelectItemData(Class_Type.Class2BenchMark));
                StackList.Add(GetSelectItemData(Class_Type.Class1BenchMark));

                StackList.Add(GetSelectItemData(Class_Type.Grade4Trypod));
                StackList.Add(GetSelectItemData(Class_Type.Grade3Trypod));
                StackList.Add(GetSelectItemData(Class_Type.Grade2Trypod));
                StackList.Add(GetSelectItemData(Class_Type.Grade1Trypod));

                StackList.Add(GetSelectItemData(Class_Type.Grade4Trypod));
                StackList.Add(GetSelectItemData(Class_Type.Grade3Trypod));
                StackList.Add(GetSelectItemData(Class_Type.Grade2Trypod));
                StackList.Add(GetSelectItemData(Class_Type.Grade1Trypod));

                StackList.Add(GetSelectItemData(Class_Type.Grade3BenchMark));
                StackList.Add(GetSelectItemData(Class_Type.Grade2BenchMark));
                StackList.Add(GetSelectItemData(Class_Type.Grade1BenchMark));

                ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(Class_Type classType)
            {
                return new SelectItemData(classType, ToString(classType));
            }

            /// <summary>
            /// The getter casts the stored Data back to Class_Type. The setter stores the value
            /// together with its label, so ToString stays in step with the value.
            /// </summary>
            public Class_Type Item
            {
                get { return (Class_Type)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            /// <summary>
            /// Returns the label of the current selection; CoordinateLog writes this text.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Values not listed, such as the (Class_Type)(-1) returned by ToClassType, map to an
            /// empty string.
            /// </summary>
            public static string ToString(Class_Type classType)
            {
                switch (classType)
                {
                    case Class_Type.None: return Properties.Resources.DataOperationCoordinate_ClassNone;

                    case Class_Type.Class1BenchMark: return Properties.Resources.DataOperationCoordinate_Class1BenchMark;
                    case Class_Type.Class2BenchMark: return Properties.Resources.DataOperationCoordinate_Class2BenchMark;
                    case Class_Type.Class3BenchMark: return Properties.Resources.DataOperationCoordinate_Class3BenchMark;
                    case Class_Type.Class4BenchMark: return Properties.Resources.DataOperationCoordinate_Class4BenchMark;
                    case Class_Type.Class1ControlPoint: return Properties.Resources.DataOperationCoordinate_Class1ControlPoint;
                    case Class_Type.Class2ControlPoint: return Properties.Resources.DataOperationCoordinate_Class2ControlPoint;
                    case Class_Type.Class3ControlPoint: return Properties.Resources.DataOperationCoordinate_Class3ControlPoint;
                    case Class_Type.Class4ControlPoint: return Properties.Resources.DataOperationCoordinate_Class4ControlPoint;
                    case Class_Type.ClassSimplifiedBenchmark: return Properties.Resources.DataOperationCoordinate_ClassSimplifiedBenchmark;

                    case Class_Type.Grade1BenchMark: return Properties.Resources.DataOperationCoordinate_Grade1BenchMark;
                    case Class_Type.Grade2BenchMark: return Properties.Resources.DataOperationCoordinate_Grade2BenchMark;
                    case Class_Type.Grade3BenchMark: return Properties.Resources.DataOperationCoordinate_Grade3BenchMark;

                    case Class_Type.Grade1Trypod: return Properties.Resources.DataOperationCoordinate_Grade1Trypod;
                    case Class_Type.Grade2Trypod:return Properties.Resources.DataOperationCoordinate_Grade2Trypod;
                    case Class_Type.Grade3Trypod:return Properties.Resources.DataOperationCoordinate_Grade3Trypod;
                    case Class_Type.Grade4Trypod:return Properties.Resources.DataOperationCoordinate_Grade4Trypod;

                    default: return string.Empty;
                }
            }

            /// <summary>
            /// Reverse of ToString, using exact, case-sensitive comparison against the current
            /// localized labels. Text that matches no label yields (Class_Type)(-1); GetPointType
            /// treats that value as None, and ToString turns it into an empty string.
            /// </summary>
            public static Class_Type ToClassType(string input)
            {
                if (Properties.Resources.DataOperationCoordinate_ClassNone == input) return Class_Type.None;
                if (Properties.Resources.DataOperationCoordinate_Class1BenchMark == input) return Class_Type.Class1BenchMark;
                if (Properties.Resources.DataOperationCoordinate_Class2BenchMark == input) return Class_Type.Class2BenchMark;
                if (Properties.Resources.DataOperationCoordinate_Class3BenchMark == input) return Class_Type.Class3BenchMark;
                if (Properties.Resources.DataOperationCoordinate_Class4BenchMark == input) return Class_Type.Class4BenchMark;
                if (Properties.Resources.DataOperationCoordinate_Class1ControlPoint == input) return Class_Type.Class1ControlPoint;
                if (Properties.Resources.DataOperationCoordinate_Class2ControlPoint == input) return Class_Type.Class2ControlPoint;
                if (Properties.Resources.DataOperationCoordinate_Class3ControlPoint == input) return Class_Type.Class3ControlPoint;
                if (Properties.Resources.DataOperationCoordinate_Class4ControlPoint == input) return Class_Type.Class4ControlPoint;
                if (Properties.Resources.DataOperationCoordinate_ClassSimplifiedBenchmark == input) return Class_Type.ClassSimplifiedBenchmark;

                if (Properties.Resources.DataOperationCoordinate_Grade1BenchMark == input) return Class_Type.Grade1BenchMark;
                if (Properties.Resources.DataOperationCoordinate_Grade2BenchMark == input) return Class_Type.Grade2BenchMark;
                if (Properties.Resources.DataOperationCoordinate_Grade3BenchMark == input) return Class_Type.Grade3BenchMark;

                if (Properties.Resources.DataOperationCoordinate_Grade1Trypod == input) return Class_Type.Grade1Trypod;
                if (Properties.Resources.DataOperationCoordinate_Grade2Trypod == input) return Class_Type.Grade2Trypod;
                if (Properties.Resources.DataOperationCoordinate_Grade3Trypod == input) return Class_Type.Grade3Trypod;
                if (Properties.Resources.DataOperationCoordinate_Grade4Trypod == input) return Class_Type.Grade4Trypod;

                return (Class_Type)(-1);
            }
        }

        /// <summary>
        /// Groups the class values into the two kinds that validation treats differently, plus
        /// None.
        /// </summary>
        protected enum PointType
        {
            None,
            BenchMark,
            Control
        }

        /// <summary>
        /// Public wrapper that shows the out-of-range error and returns false when any axis is
        /// outside its limit.
        /// </summary>
        public static bool CheckCoordOverRange(Coordinate coord)
        {
            if (!CheckCoordOverRangeModule(coord))
            {
                MesBox.ShowError(Properties.Resources.DataOperationMessage_CoordOverRange);
                return false;
            }
            return true;
        }

        private static bool CheckCoordOverRangeModule(Coordinate coord)
        {
            // N and E share the symmetric limit of ±9999999.99. Z uses the asymmetric range
            // -999.99 to 9999.99, so a Z of -1000.00 fails while -999.99 passes.
            if (!CheckCoordOverRange(coord.N, 9999999.99, -9999999.99)) return false;
            if (!CheckCoordOverRange(coord.E, 9999999.99, -9999999.99)) return false;
            if (!CheckCoordOverRange(coord.Z, 9999.99, -999.99)) return false;
            return true;
        }

        private static bool CheckCoordOverRange(Distance input, double max, double min)
        {
            // An empty distance always passes, so an unset axis is never reported as out of range.
            if (input == Distance.DataEmpty) return true;
            // When the configured unit is international or US feet, the value is converted to that
            // unit first, so the limits apply to the number in that unit. With any other unit, the
            // value is compared unchanged.
            switch (ConstantData.DistanceUnit)
            {
                case DistanceUnit.IFeet:
                    input = input.ToIFeet();
                    break;

                case DistanceUnit.UFeet:
                    input = input.ToUFeet();
                    break;
            }
            if ((double)input > max || (double)input < min)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows or hides the Z row for 2D or 3D entry. Any other Dimention value leaves the rows
        /// untouched.
        /// </summary>
        public void SetDimention(Dimention dimention)
        {
            switch (dimention)
            {
                case Dimention.Dimention_3D:
                    ViewCoordZ.Visible = true;
                    ViewCoordZ.IsClickOK = true;
                    break;

                case Dimention.Dimention_2D:
                    ViewCoordZ.Visible = false;
                    // In 2D mode, the E row is given IsClickOK, which the hidden Z row gives up.
                    ViewCoordE.IsClickOK = true;
                    ViewCoordZ.IsClickOK = false;
                    break;
            }
        }

        protected bool CheckInputCoordData(Coordinate coord)
        {
            return CheckInputCoordDataMain(ViewPointName, coord);
        }

        /// <summary>
        /// The name check is skipped when the row is null or hidden, so only a visible, empty name
        /// is rejected. The coordinate values themselves are then checked by
        /// CoordinateControl.CheckCoordinate.
        /// </summary>
        private static bool CheckInputCoordDataMain(ViewString viewPointName, Coordinate coord)
        {
            if (viewPointName != null && viewPointName.Visible && string.IsNullOrEmpty(viewPointName.Item))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }

            if (!CoordinateControl.CheckCoordinate(coord))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }
            return true;
        }

        protected bool CheckInputCoordDataWithPointType(Coordinate coord)
        {
            // This wrapper always passes true for both enable flags, so it shows the messages used
            // for the enabled case.
            return CheckInputCoordDataWithPointTypeMain(coord, ViewClass.Item, true, true);
        }

        private static bool CheckInputCoordDataWithPointTypeMain(Coordinate coord, Class_Type classType, bool enabledXY, bool enabledZ)
        {
            // A class of None, or an unrecognised value mapped to None, reaches neither case and
            // passes.
            switch (GetPointType(classType))
            {
                case PointType.Control:
                    {
                        int coordDimention = CoordinateControl.CheckCoordinateDimension(coord);
                        // For control-point classes, only a dimension result of 1 is rejected. The
                        // message depends on enabledXY, and every other dimension result passes.
                        if (coordDimention == 1)
                        {
                            if (enabledXY)
                            {
                                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_InputCoordWhenControlPt);
                                return false;
                            }
                            else
                            {
                                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NoChangeControl);
                                return false;
                            }
                        }
                    }
                    break;
                case PointType.BenchMark:
                    {
                        int coordDimention = CoordinateControl.CheckCoordinateDimension(coord);
                        // For benchmark classes, dimension results 3 and 1 pass. Anything else is
                        // rejected, with the message chosen by enabledZ.
                        if (coordDimention == 3 || coordDimention == 1)
                        {
                            return true;
                        }
                        else
                        {
                            if (enabledZ)
                            {
                                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NoRecordNoHeight);
                                return false;
                            }
                            else
                            {
                                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NoChangeBM);
                                return false;
                            }
                        }
                    }
            }
            return true;
        }

        protected bool CheckSameNameNotExist(SurveyCoordinate coordinate)
        {
            return CheckSameNameNotExistMain(DataCenter, coordinate);
        }

        /// <summary>
        /// 点名で設定したコードが重複しているかどうか確認します。
        /// </summary>
        /// <returns>ture 重複しない。false 重複する。</returns>
        private static bool CheckSameNameNotExistMain(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            // A null dataCenter or coordinate returns false, so missing input counts as a clash
            // here.
            if (dataCenter != null && coordinate != null)
            {
                SurveyCoordinate coordDb = new SurveyCoordinate();
                if (CoordinateControl.CheckExistSameNameCoordinateByInput(dataCenter, coordinate, out coordDb))
                {
                    // If the names match when both are upper-cased, including an exact match, the
                    // warning names both spellings. For example, "p1" against "P1" shows both
                    // names. Otherwise the generic same-name warning is shown.
                    if (coordinate.PointName.ToUpper() == coordDb.PointName.ToUpper())
                    {
                        MesBox.ShowWarning(string.Format(Properties.Resources.DataOperationMessage_FailRecordSameNameUpperLower, coordinate.PointName, coordDb.PointName));
                    }
                    else
                    {
                        MesBox.ShowWarning(Properties.Resources.DataOperationMessage_FailRecordSameName);
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        protected bool CheckSameNameNotExistBM_CP(SurveyCoordinate coord)
        {
            return CheckSameNameNotExistBM_CPMain(DataCenter, coord, ViewClass.Item);
        }

        /// <summary>
        /// Unlike CheckSameNameNotExistMain, this returns true when dataCenter or coord is null. A
        /// class of None also passes without any database search.
        /// </summary>
        private static bool CheckSameNameNotExistBM_CPMain(DataCenter dataCenter, SurveyCoordinate coord, Class_Type classType)
        {
            if (dataCenter != null && coord != null)
            {
                switch (GetPointType(classType))
                {
                    case PointType.BenchMark:
                        {
                            // Benchmark classes search the stored coordinates with type 2, and
                            // control classes with type 1, so the name only has to be unique among
                            // points of the same kind.
                            if (CheckSamenameFromDBMain(dataCenter, coord, 2))
                            {
                                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_FailRecordSameName);
                                return false;
                            }
                        }
                        break;
                    case PointType.Control:
                        {
                            if (CheckSamenameFromDBMain(dataCenter, coord, 1))
                            {
                                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_FailRecordSameName);
                                return false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        private static bool CheckSamenameFromDBMain(DataCenter dataCenter, SurveyCoordinate coord, int pointType)
        {
            if(dataCenter != null && coord != null)
            {
                List<SurveyCoordinate> coordList = CoordinateControl.SearchCoordinateByType(dataCenter,pointType);
                if (coordList != null)
                {
                    foreach (var itemCoord in coordList)
                    {
                        // The name comparison is exact and case-sensitive. The record with the
                        // same CoordID is the coordinate itself, so it is skipped; otherwise
                        // re-saving an edited point would clash with its own row.
                        if (itemCoord.PointName == coord.PointName && itemCoord.CoordID != coord.CoordID)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The sets are checked in order: None, then benchmark, then control. Trypod grades count
        /// as control points, and any value in neither set is None.
        /// </summary>
        protected static PointType GetPointType(Class_Type classType)
        {
            if (CheckClassNone(classType)) return PointType.None;

            if (CheckClassBenchmark(classType)) return PointType.BenchMark;

            if (CheckClassControlPoint(classType)) return PointType.Control;

            return PointType.None;
        }

        private static bool CheckClassNone(Class_Type classType)
        {
            return classType == Class_Type.None;
        }

        private static bool CheckClassControlPoint(Class_Type classType)
        {
            foreach (Class_Type pointType in new Class_Type[] {
                Class_Type.Class4ControlPoint,
                Class_Type.Class3ControlPoint,
                Class_Type.Class2ControlPoint,
                Class_Type.Class1ControlPoint,
                Class_Type.Grade4Trypod,
                Class_Type.Grade3Trypod,
                Class_Type.Grade2Trypod,
                Class_Type.Grade1Trypod,
            })
            {
                if (pointType == classType) return true;
            }
            return false;
        }

        private static bool CheckClassBenchmark(Class_Type classType)
        {
            foreach (Class_Type pointType in new Class_Type[] {
                Class_Type.ClassSimplifiedBenchmark,
                Class_Type.Class4BenchMark,
                Class_Type.Class3BenchMark,
                Class_Type.Class2BenchMark,
                Class_Type.Class1BenchMark,
                Class_Type.Grade3BenchMark,
                Class_Type.Grade2BenchMark,
                Class_Type.Grade1BenchMark,
            })
            {
                if (pointType == classType) return true;
            }
            return false;
        }

        protected bool InitializeControls(SurveyCoordinate coordInput)
        {
            // The properties are copied into locals because C# cannot pass properties by ref. The
            // helper sets Item and ReadOnly on these row objects, and those settings show through
            // the properties as well.
            ViewString viewPointName = ViewPointName;
            ViewDistance viewCoordN = ViewCoordN;
            ViewDistance viewCoordE = ViewCoordE;
            ViewDistance viewCoordZ = ViewCoordZ;
            ViewString viewPointCode = ViewPointCode;
            ViewString viewPointNote = ViewNote;

            return InitializeComboBoxInputDataMain(coordInput, ref viewPointName, ref viewCoordN, ref viewCoordE, ref viewCoordZ, ref viewPointCode,ref viewPointNote);
        }

        private static bool InitializeComboBoxInputDataMain(SurveyCoordinate coordInput
            , ref ViewString viewPointName
            , ref ViewDistance viewCoordN
            , ref ViewDistance viewCoordE
            , ref ViewDistance viewCoordZ
            , ref ViewString viewPointCode
            , ref ViewString viewPointNote)
        {
            // If the coordinate or any row is null, nothing is changed and the method returns
            // false.
            if (coordInput != null
                && viewPointName != null
                && viewCoordN != null
                && viewCoordE != null
                && viewCoordZ != null && viewPointCode != null&&viewPointNote!=null)
            {
                // When the stored coordinate has no name, the row's current name is incremented by
                // the configured step. A new entry therefore continues from the previously entered
                // name.
                if (!string.IsNullOrEmpty(coordInput.PointName))
                {
                    viewPointName.Item = coordInput.PointName;
                }
                else
                {
                    NamePrmIO prmIO = new NamePrmIO();
                    prmIO.Read();
                    viewPointName.Item = PointNameUtility.IncrementPointName(viewPointName.Item, prmIO.Increment);
                }
                CoordinateResources coordResource = new CoordinateResources();
                viewCoordN.Item = coordResource.GetCoordinateFirst(coordInput.Coordinate);
                viewCoordE.Item = coordResource.GetCoordinateSecond(coordInput.Coordinate);
                // Z is taken straight from the coordinate, while N and E go through the resource
                // mapping used for the axis labels.
                viewCoordZ.Item = coordInput.Coordinate.Z;

                // When the Type check with 352 succeeds, N and E are locked. Z is locked too
                // unless the further check with 256 also succeeds.
                if (CoordinateControl.CheckPointTypeT(coordInput.Type, 352))
                {
                    viewCoordN.ReadOnly = true;
                    viewCoordE.ReadOnly = true;
                    if (!CoordinateControl.CheckPointTypeT(coordInput.Type, 256))
                    {
                        viewCoordZ.ReadOnly = true;
                    }
                }

                viewPointCode.Item = coordInput.PointCode;
                viewPointNote.Item = coordInput.Note;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike InitializeControls, all three axes go through CoordinateResources, and they share
        /// a single readOnly flag.
        /// </summary>
        protected void SetCoordinateControls(SurveyCoordinate coordinate, bool readOnly)
        {
            CoordinateResources coordResource = new CoordinateResources();
            ViewCoordN.Item = coordResource.GetCoordinateFirst(coordinate);
            ViewCoordE.Item = coordResource.GetCoordinateSecond(coordinate);
            ViewCoordZ.Item = coordResource.GetCoordinateThird(coordinate);
            ViewCoordN.ReadOnly = readOnly;
            ViewCoordE.ReadOnly = readOnly;
            ViewCoordZ.ReadOnly = readOnly;
        }

        protected Coordinate GetCoordinate()
        {
            // The values are first read exactly as entered in the N, E and Z rows.
            Coordinate input = new Coordinate(ViewCoordN.Item, ViewCoordE.Item, ViewCoordZ.Item);
            Coordinate output = new Coordinate(input.N, input.E, input.Z);
            CoordinatePrmIO prmCoord = new CoordinatePrmIO();
            prmCoord.Read();
            // With the YXZ label order, the first two rows are swapped back. For example, rows
            // showing 100 and 200 give N = 200 and E = 100; with any other order the values pass
            // through unchanged.
            if (prmCoord.DspLabel == CoordinatePrmIO.TypeLabel.YXZ)
            {
                output = new Coordinate(input.E,input.N, input.Z);
            }
            return output;
        }

        protected string GetDefualtMeasurePointName(RecordedFunction recordFunc)
        {
            // Returns an empty string when no earlier point exists for the recorded function.
            // Otherwise it returns the last name advanced by the configured increment.
            string ptName = CoordinateControl.GetLastMeasurePointNameByRecordedFunction(DataCenter, recordFunc);
            if (!string.IsNullOrEmpty(ptName))
            {
                NamePrmIO parameter = new NamePrmIO();
                parameter.Read();
                return PointNameUtility.IncrementPointName(ptName, parameter.Increment);
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up a stored coordinate with the same name. If none exists, the result is
        /// UniquePointName. If one exists, it may be overwritten only when both its
        /// RecordedFunction and its DataSource match the input. In that case the user is asked, and
        /// a yes returns OverWrite. Every other path ends with ExsitSamePointName, after a warning
        /// when the sources differ.
        /// </summary>
        public static async Task<AsyncData> CheckSameNameOverWrite(DataCenter instance, SurveyCoordinate coordinate)
        {
            AsyncData ret = new AsyncData(coordinate);
            //Check same name overwrite
            SurveyCoordinate exsitCoordIfSamePointName = new SurveyCoordinate();
            //Check same name overwrite
            if (CoordinateControl.CheckExistSameNameCoordinateByInput(instance, coordinate, out exsitCoordIfSamePointName))
            {
                if (coordinate.RecordedFunction == exsitCoordIfSamePointName.RecordedFunction)
                {
                    if (coordinate.DataSource == exsitCoordIfSamePointName.DataSource)
                    {
                        if (await MesBox.ShowQuestionAsync(Properties.Resources.DataOperationMessage_OverWriteSameCoordinate))
                        {
                            // The existing record's CoordID is copied onto the returned
                            // coordinate, so the caller saves it under that record's id.
                            ret.Coordinate.CoordID = exsitCoordIfSamePointName.CoordID;
                            ret.Result = PointNameStatus.OverWrite;
                            return ret;
                        }
                        else
                        {
                            // Declining keeps the blocking status, and the caller must not save.
                            ret.Result = PointNameStatus.ExsitSamePointName;
                        }
                        return ret;
                    }
                    else
                    {
                        MesBox.ShowWarning(Properties.Resources.DataOperationMessage_UseInOtherMeasure);
                        ret.Result = PointNameStatus.ExsitSamePointName;
                        return ret;
                    }
                }
                else
                {
                    MesBox.ShowWarning(Properties.Resources.DataOperationMessage_UseInOtherMeasure);
                    ret.Result = PointNameStatus.ExsitSamePointName;
                    return ret;
                }
            }
            else //Unique point name
            {
                ret.Result = PointNameStatus.UniquePointName;
                return ret;
            }
        }

        protected void CoordinateLog(SurveyCoordinate coord)
        {
            // The class text comes from the selected item's label, not from the enum value.
            LogRecord.CoordinateLog(DataCenter, coord,ViewClass.ToString());
        }

        /// <summary>
        /// Hook for derived views, called from Initialize before any row exists.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        public override void OnInitialzeView()
        {
            // Coordinates whose DataSource is Measure or Gnss hide the class row. Other sources,
            // or no CoordInput, keep the visibility set in Initialize.
            if (CoordInput != null)
            {
                if (CoordInput.DataSource == SurveyCoordinate.DataSourceT.Measure
                    || CoordInput.DataSource == SurveyCoordinate.DataSourceT.Gnss)
                {
                    ViewClass.Visible = false;
                }
            }
        }

        public async override Task OnSetStackItems(SelectItemData item)
        {
            // SelItem identifies the row whose stack list was opened. Only the name, attribute and
            // note rows are handled, and picks for any other row are ignored.
            if (SelItem == ViewPointName)
            {
                await ViewPointName.SetStackItem(item);
                NamePrmIO parameter = new NamePrmIO();
                parameter.Read();
                // The picked name is replaced at once by its incremented form, so choosing an
                // earlier name proposes the next one instead of reusing it.
                ViewPointName.Item = PointNameUtility.IncrementPointName(item.Text, parameter.Increment);
            }
            else if (SelItem == ViewPointCode)
            {
                await ViewPointCode.SetStackItem(item);
            }
            else if(SelItem == ViewNote)
            {
                await ViewNote.SetStackItem(item);
            }
        }

        /// <summary>
        /// Each stack is written first and then read back, so the stack lists reflect the entries
        /// just saved.
        /// </summary>
        protected void WriteStack()
        {
            ViewPointName.WriteStack();
            ViewPointCode.WriteStack();
            ViewNote.WriteStack();
            ViewPointName.ReadStack();
            ViewPointCode.ReadStack();
            ViewNote.ReadStack();
        }
    }
}
