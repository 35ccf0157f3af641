/*
 * Presents a settings tab of six selector views whose values are loaded and saved through
 * TraverseConformPrmIO and mirrored into the shared TraverseData.CurrentTraverseConformPrm.
 * Choosing a survey type reads the stored level for that type. Choosing a level reads the
 * parameter set for that type and level into the count selectors, and locks them for Class1 to
 * Class4. Changing the horizontal count saves every value at once and then runs the callback
 * passed to the constructor. OnInitialzeView loads the stored survey type and start values, DoWork
 * validates and saves, and DoInitialize resets stored parameters after confirmation and reloads.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using ObveDex.Mobile.App.Properties;
    using ObveDex.Mobile.Common;
    using static ObveDex.Mobile.Communications.TSControl;
    using ObveDex.Mobile.DBManager;

    public class SurveyTraverseConformPrmView : BaseView
    {
        /// <summary>
        /// Owner-supplied callback run after a horizontal-count change has been saved, unless
        /// IsSameTraverseNumH is true at that moment; it may be null.
        /// </summary>
        private Action _function;
        /// <summary>
        /// data is dereferenced immediately for JPGrade, so a null data throws here even though
        /// later methods check Data for null.
        /// </summary>
        public SurveyTraverseConformPrmView(TraverseData data, Action function)
        {
            this.Data = data;
            // The level choices come from this grade once, when View_Level is built, so they stay
            // fixed for the life of this view.
            this.Initalize(data.JPGrade);
            this._function = function;
        }

        /// <summary>
        /// True only between the check and the reset inside SetParamControl, and only when the
        /// loaded horizontal count equals the shown one and the level is unchanged.
        /// </summary>
        private bool IsSameTraverseNumH { get; set; }
        public View_Level ViewLevelSurvey { get; private set; }
        public View_SdDokuteiNum ViewSdDokuteiNum { get; private set; }
        public View_SdSetNum ViewSdSetNum { get; private set; }
        public View_TkSurveyType ViewTkSurveyType { get; private set; }
        public View_TraverseNum ViewTraverseNumH { get; private set; }
        public View_TraverseNum ViewTraverseNumV { get; private set; }
        private TraverseData Data { get; set; }
        /// <summary>
        /// Last level seen by CheckIsSameTraverseNumH; starts at the enum's default value and is
        /// replaced on every check that finds a horizontal selection.
        /// </summary>
        private TraverseConformPrm.Level _LevelSurvey;

        public static string TabName => Resources.SurveyTraverseDetail_TkSurveyType;

        private void Initalize(ObveDex.Mobile.Communications.TSControl.JPGradeType jpGrade)
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = ObveDex.Mobile.Common.LayoutType.Setting;
            this.ViewTitle = Resources.SurveyTraverseTitle_Settings;

            this.ViewTkSurveyType = new View_TkSurveyType();
            this.ViewTkSurveyType.TextMain = Resources.SurveyTraverseDetail_TkSurveyType;
            this.ViewTkSurveyType.SelectedChanged += ViewTkSurveyType_SelectedChanged;
            this.ViewList.Add(this.ViewTkSurveyType);

            this.ViewLevelSurvey = new View_Level(jpGrade);
            this.ViewLevelSurvey.TextMain = Resources.SurveyTraverseDetail_LevelSurvey;
            this.ViewLevelSurvey.SelectedChanged += ViewLevel_SelectedChanged;
            this.ViewList.Add(this.ViewLevelSurvey);

            //トラバース数（水平）
            this.ViewTraverseNumH = new View_TraverseNum(true);
            // Gives the horizontal selector a value before any parameters are loaded; the other
            // selectors get no initial value here and are filled by SetParamControl.
            this.ViewTraverseNumH.Item = 0;
            this.ViewTraverseNumH.TextMain = Resources.SurveyTraverseDetail_TraverseNumH;
            // Only the survey type, level and horizontal selectors subscribe to SelectedChanged;
            // edits to the vertical and the two Sd selectors are picked up later, when GetViewData
            // reads every view.
            this.ViewTraverseNumH.SelectedChanged += ViewTraverseNumH_SelectedChange;
            this.ViewList.Add(this.ViewTraverseNumH);

            //トラバース数（鉛直）
            this.ViewTraverseNumV = new View_TraverseNum(false);
            this.ViewTraverseNumV.TextMain = Resources.SurveyTraverseDetail_TraverseNumV;
            this.ViewList.Add(this.ViewTraverseNumV);

            //倍角差読定数
            this.ViewSdDokuteiNum = new View_SdDokuteiNum();
            this.ViewSdDokuteiNum.TextMain = Resources.SurveyTraverseDetail_SdDokuteiNum;
            this.ViewList.Add(this.ViewSdDokuteiNum);

            //倍角差セット数
            this.ViewSdSetNum = new View_SdSetNum();
            this.ViewSdSetNum.TextMain = Resources.SurveyTraverseDetail_SdSetNum;
            this.ViewList.Add(this.ViewSdSetNum);
        }

        private void ViewTkSurveyType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // A new IO object is created for each event, keyed by grade, so nothing read
                // earlier is reused.
                TraverseConformPrmIO tcpIO = new TraverseConformPrmIO(this.Data.JPGrade);
                tcpIO.ReadLevelSurvey(ViewTkSurveyType.Item);
                // Shows the level stored for the newly chosen survey type.
                ViewLevelSurvey.Item = tcpIO.LevelSurvey;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ViewLevel_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender is expected to be ViewLevelSurvey; any other sender makes the cast
                // null, and the resulting exception reaches the catch below.
                View_Level viewLevel = sender as View_Level;

                TraverseConformPrmIO tcpIO = new TraverseConformPrmIO(this.Data.JPGrade);
                // Reads the parameter set for the pair of current survey type and chosen level.
                tcpIO.ReadParam(ViewTkSurveyType.Item, viewLevel.Item);
                this.SetParamControl(tcpIO);

                // Locking runs after the values are filled, so locked selectors still show the
                // loaded set.
                this.SetReadOnlyCtrl(viewLevel.Item);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Copies the vertical and both Sd counts unconditionally. The horizontal count is
        /// reassigned only when CheckIsSameTraverseNumH reports a change.
        /// </summary>
        private void SetParamControl(TraverseConformPrmIO prm)
        {
            this.ViewTraverseNumV.Item = prm.TraverseNumV;
            this.ViewSdSetNum.Item = prm.SdSetNum;
            this.ViewSdDokuteiNum.Item = prm.SdDokuteiNum;

            // Example: horizontal shows 2, the loaded set also has 2 and the level is still Class3
            // as at the last check, so the result is true and the horizontal selector is left as
            // it is.
            this.IsSameTraverseNumH = CheckIsSameTraverseNumH(prm);
            if(IsSameTraverseNumH == false)
            {
                this.ViewTraverseNumH.Item = prm.TraverseNumH;
            }
            // Cleared before returning, so the flag never stays true outside this method.
            this.IsSameTraverseNumH = false;
        }

        /// <summary>
        /// Returns true only when a horizontal value is selected, it equals prm.TraverseNumH, and
        /// the level matches the one recorded at the previous check. Example: shown 1, loaded 1,
        /// level moved from Class2 to User1, so the result is false and the horizontal value is
        /// rewritten. Each path that gets past the null check records the current level for the
        /// next call.
        /// </summary>
        private bool CheckIsSameTraverseNumH(TraverseConformPrmIO prm)
        {
            // With no horizontal selection the result is false, so SetParamControl assigns the
            // loaded value.
            if (ViewTraverseNumH.SelectItemData != null)
            {
                try
                {
                    if (this.ViewTraverseNumH.Item != prm.TraverseNumH)
                    {
                        _LevelSurvey = this.ViewLevelSurvey.Item;
                        return false;
                    }
                    bool ret = _LevelSurvey == this.ViewLevelSurvey.Item;
                    _LevelSurvey = this.ViewLevelSurvey.Item;
                    return ret;
                } catch { }
            }
            return false;
        }

        /// <summary>
        /// Class1 to Class4 lock all four count selectors. User1, User2 and any other level leave
        /// them editable.
        /// </summary>
        private void SetReadOnlyCtrl(TraverseConformPrm.Level levelSurvey)
        {
            // This initial value is overwritten in both branches below.
            bool readOnly = true;
            if (levelSurvey == TraverseConformPrm.Level.Class1
             || levelSurvey == TraverseConformPrm.Level.Class2
             || levelSurvey == TraverseConformPrm.Level.Class3
             || levelSurvey == TraverseConformPrm.Level.Class4)
            {
                readOnly = true;
            }
            else
            {
                readOnly = false;
            }

            this.ViewTraverseNumH.ReadOnly = readOnly;
            this.ViewTraverseNumV.ReadOnly = readOnly;
            this.ViewSdSetNum.ReadOnly = readOnly;
            this.ViewSdDokuteiNum.ReadOnly = readOnly;
        }

        private void ViewTraverseNumH_SelectedChange(object sender, EventArgs e)
        {
            try
            {
                // Saves every current value without running CheckInputData before the callback
                // runs.
                this.DoWork(false);
                if (IsSameTraverseNumH == false)
                {
                    _function?.Invoke();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Does nothing when Data is null. Otherwise it loads the stored survey type and start
        /// values, then copies the view values into Data without writing them.
        /// </summary>
        public override void OnInitialzeView()
        {
            TraverseData traverseData = this.Data;
            if ((traverseData) != null)
            {
                TraverseConformPrmIO tcpIO = new TraverseConformPrmIO(this.Data.JPGrade);
                tcpIO.ReadTkSurveyType();
                tcpIO.ReadStartHA();
                // The three start values go straight into the data; GetViewData does not copy
                // them.
                traverseData.CurrentTraverseConformPrm.Start2HAfor2H = tcpIO.Start2HAfor2H;
                traverseData.CurrentTraverseConformPrm.Start2HAfor3H = tcpIO.Start2HAfor3H;
                traverseData.CurrentTraverseConformPrm.Start3HAfor3H = tcpIO.Start3HAfor3H;

                // Assigning the survey type here is the only point where a stored type enters the
                // view during initialisation.
                ViewTkSurveyType.Item = tcpIO.TkSurveyType;

                // With isWrite false, the view values update Data in memory only and nothing is
                // persisted.
                this.GetViewData(false, ref traverseData);
            }
        }

        /// <summary>
        /// Extends the base option menu with one Initialize entry each time the property is read.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var datas = base.OptionMenuDatas;
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonDetail_Initialze, OptionMenuItem.Initialize, ref datas);
                return datas;
            }
        }

        /// <summary>
        /// InitTSSetting is an alias with the same value as Initialize, so both names select the
        /// same menu entry.
        /// </summary>
        public enum OptionMenuItem
        {
            Initialize,
            InitTSSetting = Initialize,
        }

        /// <summary>
        /// Returns false when Data is null, or when isCheckData is true and validation fails.
        /// Otherwise it copies every view value into Data, writes the parameters and returns true.
        /// </summary>
        public bool DoWork(bool isCheckData)
        {
            TraverseData traverseData = this.Data;
            if (traverseData != null)
            {
                // Validation runs only when requested; the horizontal-count handler calls this
                // with false.
                if (isCheckData && !CheckInputData())
                    return false;

                this.GetViewData(true, ref traverseData);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rejects pairs where exactly one of the horizontal and vertical counts is zero. Examples:
        /// h=2, v=0 gives the numH warning; h=0, v=1 gives the numV warning; 0/0 and 1/1 pass.
        /// </summary>
        private bool CheckInputData()
        {

            // Missing views fail without showing any message.
            if (ViewTraverseNumH == null || ViewTraverseNumV == null)
                return false;
            int h = ViewTraverseNumH.Item;
            int v = ViewTraverseNumV.Item;
            if (h >= 1 && v == 0)
            {
                MesBox.ShowWarning(Resources.SurveyTraverseMessage_numHError);
                return false;
            }
            else if (h == 0 && v >= 1)
            {
                MesBox.ShowWarning(Resources.SurveyTraverseMessage_numVError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each view value is assigned in one chained statement to both the IO object and
        /// CurrentTraverseConformPrm, so the two always match. WriteParam persists only when
        /// isWrite is true.
        /// </summary>
        private void GetViewData(bool isWrite, ref TraverseData traverseData)
        {
            if (traverseData != null)
            {
                TraverseConformPrmIO tcpIO = new TraverseConformPrmIO(traverseData.JPGrade);

                traverseData.CurrentTkSurveyType = this.ViewTkSurveyType.Item;   //設定ファイルに格納されるコードを格納
                tcpIO.TkSurveyType = traverseData.CurrentTraverseConformPrm.TkSurveyType = this.ViewTkSurveyType.Item;
                tcpIO.LevelSurvey = traverseData.CurrentTraverseConformPrm.LevelSurvey = this.ViewLevelSurvey.Item;
                tcpIO.TraverseNumH = traverseData.CurrentTraverseConformPrm.TraverseNumH = this.ViewTraverseNumH.Item;
                tcpIO.TraverseNumV = traverseData.CurrentTraverseConformPrm.TraverseNumV = this.ViewTraverseNumV.Item;
                tcpIO.SdDokuteiNum = traverseData.CurrentTraverseConformPrm.SdDokuteiNum = this.ViewSdDokuteiNum.Item;
                tcpIO.SdSetNum = traverseData.CurrentTraverseConformPrm.SdSetNum = this.ViewSdSetNum.Item;

                if (isWrite)
                {
                    tcpIO.WriteParam();
                }
            }
        }

        /// <summary>
        /// Resets only after the user confirms the question. It then reloads the view from the
        /// reset storage through OnInitialzeView.
        /// </summary>
        public async Task DoInitialize()
        {
            if (await MesBox.ShowQuestionAsync(Resources.BaseMeasureItem_InitializeParameter))
            {
                // A static call, so it does not depend on this view's Data or grade.
                TraverseConformPrmIO.Initalize();
                OnInitialzeView();
            }
        }

        /// <summary>
        /// Level selector whose choices narrow with grade. Class1 offers Class1 to Class4, Class2
        /// offers Class2 to Class4, and any other grade offers only Class4.
        /// </summary>
        public class View_Level : ViewObject
        {
            public View_Level(JPGradeType jPGrade)
            {
                switch (jPGrade)
                {
                    case JPGradeType.Class1:
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class1));
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class2));
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class3));
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class4));
                        break;

                    case JPGradeType.Class2:
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class2));
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class3));
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class4));
                        break;

                    default:
                        this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.Class4));
                        break;
                }

                // User1 and User2 are appended for every grade, after the class levels.
                this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.User1));
                this.StackList.Add(GetSelectItemData(TraverseConformPrm.Level.User2));

                this.ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(TraverseConformPrm.Level type)
            {
                return new SelectItemData(type, ToString(type));
            }
            /// <summary>
            /// The getter unboxes the selected data, so it throws when nothing is selected. The
            /// setter stores the value with its resource label.
            /// </summary>
            public TraverseConformPrm.Level Item
            {
                get
                {
                    return (TraverseConformPrm.Level)this.SelectItemData.Data;
                }
                set
                {
                    this.SetData(value, ToString(value));
                }
            }
            public override string ToString()
            {
                return this.SelectItemData.Text;
            }

            private static string ToString(TraverseConformPrm.Level type)
            {
                switch (type)
                {
                    case TraverseConformPrm.Level.Class1:
                        return Resources.UtilityInitSettModel_JPGradeClass1;

                    case TraverseConformPrm.Level.Class2:
                        return Resources.UtilityInitSettModel_JPGradeClass2;

                    case TraverseConformPrm.Level.Class3:
                        return Resources.UtilityInitSettModel_JPGradeClass3;

                    case TraverseConformPrm.Level.Class4:
                        return Resources.UtilityInitSettModel_JPGradeClass4;

                    case TraverseConformPrm.Level.User1:
                        return Resources.SurveyTraverseSettModel_User1;

                    case TraverseConformPrm.Level.User2:
                        return Resources.SurveyTraverseSettModel_User2;
                }

                // A level with no case gets an empty label.
                return string.Empty;
            }
        }

        /// <summary>
        /// Selector limited to the values 1 and 2; any other value set through Item gets an empty
        /// label.
        /// </summary>
        public class View_SdDokuteiNum : ViewObject
        {
            public View_SdDokuteiNum()
            {
                this.StackList.Add(GetSelectItemData(1));
                this.StackList.Add(GetSelectItemData(2));

                this.ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(int type)
            {
                return new SelectItemData(type, ToString(type));
            }
            public int Item
            {
                get
                {
                    return (int)this.SelectItemData.Data;
                }
                set
                {
                    this.SetData(value, ToString(value));
                }
            }
            public override string ToString()
            {
                return this.SelectItemData.Text;
            }

            private static string ToString(int type)
            {
                switch (type)
                {
                    case 1:
                        return Resources.SurveyTraverseSdDokuteiNum_1;

                    case 2:
                        return Resources.SurveyTraverseSdDokuteiNum_2;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Selector limited to the values 1 and 2, labelled from its own resources; any other value
        /// gets an empty label.
        /// </summary>
        public class View_SdSetNum : ViewObject
        {
            public View_SdSetNum()
            {
                this.StackList.Add(GetSelectItemData(1));
                this.StackList.Add(GetSelectItemData(2));

                this.ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(int type)
            {
                return new SelectItemData(type, ToString(type));
            }
            public int Item
            {
                get
                {
                    return (int)this.SelectItemData.Data;
                }
                set
                {
                    this.SetData(value, ToString(value));
                }
            }
            public override string ToString()
            {
                return this.SelectItemData.Text;
            }

            private static string ToString(int type)
            {
                switch (type)
                {
                    case 1:
                        return Resources.SurveyTraverseSdSetNum_1;

                    case 2:
                        return Resources.SurveyTraverseSdSetNum_2;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Survey type selector offering Traverse, Brder and Radial in that order.
        /// </summary>
        public class View_TkSurveyType : ViewObject
        {
            public View_TkSurveyType()
            {
                this.StackList.Add(GetSelectItemData(TkSurveyType.Traverse));
                this.StackList.Add(GetSelectItemData(TkSurveyType.Brder));
                this.StackList.Add(GetSelectItemData(TkSurveyType.Radial));

                this.ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(TkSurveyType type)
            {
                return new SelectItemData(type, ToString(type));
            }
            public TkSurveyType Item
            {
                get
                {
                    return (TkSurveyType)this.SelectItemData.Data;
                }
                set
                {
                    this.SetData(value, ToString(value));
                }
            }
            public override string ToString()
            {
                return this.SelectItemData.Text;
            }

            public static string ToString(TkSurveyType type)
            {
                switch (type)
                {
                    case TkSurveyType.Traverse:
                        return Resources.SurveyTraverseTkSurveyType_Traverse;

                    case TkSurveyType.Brder:
                        return Resources.SurveyTraverseTkSurveyType_Brder;

                    case TkSurveyType.Radial:
                        return Resources.SurveyTraverseTkSurveyType_Radial;
                }

                // Unlike the other selectors, an unmatched type falls back to the Traverse label
                // rather than to an empty string.
                return Resources.SurveyTraverseTkSurveyType_Traverse;
            }
        }

        /// <summary>
        /// The horizontal variant offers 0 to 3 and the vertical variant offers 0 and 1. Setting a
        /// value outside those ranges through Item gets an empty label.
        /// </summary>
        public class View_TraverseNum : ViewObject
        {
            public View_TraverseNum(bool isHorizontal)
            {
                if (isHorizontal)
                {

                    this.StackList.Add(GetSelectItemData(0));
                    this.StackList.Add(GetSelectItemData(1));
                    this.StackList.Add(GetSelectItemData(2));
                    this.StackList.Add(GetSelectItemData(3));
                }
                else
                {
                    this.StackList.Add(GetSelectItemData(0));
                    this.StackList.Add(GetSelectItemData(1));
                }

                this.ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(int type)
            {
                return new SelectItemData(type, ToString(type));
            }
            public int Item
            {
                get
                {
                    return (int)this.SelectItemData.Data;
                }
                set
                {
                    this.SetData(value, ToString(value));
                }
            }
            public override string ToString()
            {
                return this.SelectItemData.Text;
            }

            private static string ToString(int type)
            {
                switch (type)
                {
                    // Zero has its own resource label rather than a numeric one.
                    case 0:
                        return Resources.SurveyTraverseTraverseNum_Half;

                    case 1:
                        return Resources.SurveyTraverseTraverseNum_1;

                    case 2:
                        return Resources.SurveyTraverseTraverseNum_2;

                    case 3:
                        return Resources.SurveyTraverseTraverseNum_3;
                }

                return string.Empty;
            }
        }
    }
}
