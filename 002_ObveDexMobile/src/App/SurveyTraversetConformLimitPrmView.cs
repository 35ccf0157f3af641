/*
 * Presents a settings tab of six optional integer limit fields and one boolean toggle, loaded and
 * saved through TraverseConformPrmIO and mirrored into TraverseData.CurrentTraverseConformPrm.
 * OnInitialzeView reads the stored limits and toggle, locks the limits when the stored level is
 * Class1 to Class4, and copies the values into the data without saving. DoWork copies and saves
 * them. Toggling the boolean runs the Invalidate callback when the new selection is not the same
 * as before. ViewIntNull shows a missing limit as a placeholder and makes that field read-only.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Collections.Generic;
    using ObveDex.Mobile.App.Properties;
    using ObveDex.Mobile.Common;
    using static ObveDex.Mobile.Communications.TSControl;
    using ObveDex.Mobile.DBManager;

    public class SurveyTraversetConformLimitPrmView : BaseView
    {
        /// <summary>
        /// Public field the owner sets; it may be null and runs only from the toggle handler.
        /// </summary>
        public Action Invalidate;
        public SurveyTraversetConformLimitPrmView(TraverseData data)
        {
            this.Data = data;
            this.Initalize();
        }

        public ViewBool ViewJosusaOver60 {get;private set;}
        private TraverseData Data { get; set; }
        public ViewIntNull ViewLimitDiffBaikaku { get; private set; }
        public ViewIntNull ViewLimitDiffHKakusa { get; private set; }
        public ViewIntNull ViewLimitDiffJosuu { get; private set; }
        public ViewIntNull ViewLimitDiffKansoku { get; private set; }
        public ViewIntNull ViewLimitDiffSetkanKakusa { get; private set; }
        public ViewIntNull ViewLimitDiffSetnaiKakusa { get; private set; }
        public static string TabName => Resources.SurveyTraverseDetail_Limit;

        private void Initalize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = ObveDex.Mobile.Common.LayoutType.Setting;
            this.ViewTitle = Resources.SurveyTraverseTitle_Settings;

            this.ViewLimitDiffBaikaku = new ViewIntNull();
            this.ViewLimitDiffBaikaku.TextMain = Resources.SurveyTraverseDetail_Baikakusa;
            // Every limit field uses the range 0 to 999.
            this.ViewLimitDiffBaikaku.Min = 0;
            this.ViewLimitDiffBaikaku.Max = 999;
            // The first four limits use a double-quote unit and the last two use mm; ViewIntNull
            // appends the unit after a space.
            this.ViewLimitDiffBaikaku.UnitString = "\"";
            this.ViewList.Add(this.ViewLimitDiffBaikaku);

            this.ViewLimitDiffKansoku = new ViewIntNull();
            this.ViewLimitDiffKansoku.TextMain = Resources.SurveyTraverseDetail_Kansokusa;
            this.ViewLimitDiffKansoku.Min = 0;
            this.ViewLimitDiffKansoku.Max = 999;
            this.ViewLimitDiffKansoku.UnitString = "\"";
            this.ViewList.Add(this.ViewLimitDiffKansoku);

            this.ViewLimitDiffJosuu = new ViewIntNull();
            this.ViewLimitDiffJosuu.TextMain = Resources.SurveyTraverseDetail_KoudoJosusa;
            this.ViewLimitDiffJosuu.Min = 0;
            this.ViewLimitDiffJosuu.Max = 999;
            this.ViewLimitDiffJosuu.UnitString = "\"";
            this.ViewList.Add(this.ViewLimitDiffJosuu);

            this.ViewLimitDiffHKakusa = new ViewIntNull();
            this.ViewLimitDiffHKakusa.TextMain = Resources.SurveyTraverseDetail_HKakusa;
            this.ViewLimitDiffHKakusa.Min = 0;
            this.ViewLimitDiffHKakusa.Max = 999;
            this.ViewLimitDiffHKakusa.UnitString = "\"";
            this.ViewList.Add(this.ViewLimitDiffHKakusa);

            this.ViewLimitDiffSetnaiKakusa = new ViewIntNull();
            this.ViewLimitDiffSetnaiKakusa.TextMain = Resources.SurveyTraverseDetail_SetnaiKakusa;
            this.ViewLimitDiffSetnaiKakusa.Min = 0;
            this.ViewLimitDiffSetnaiKakusa.Max = 999;
            this.ViewLimitDiffSetnaiKakusa.UnitString = "mm";
            this.ViewList.Add(this.ViewLimitDiffSetnaiKakusa);

            this.ViewLimitDiffSetkanKakusa = new ViewIntNull();
            this.ViewLimitDiffSetkanKakusa.TextMain = Resources.SurveyTraverseDetail_SetkanKakusa;
            this.ViewLimitDiffSetkanKakusa.Min = 0;
            this.ViewLimitDiffSetkanKakusa.Max = 999;
            this.ViewLimitDiffSetkanKakusa.UnitString = "mm";
            this.ViewList.Add(this.ViewLimitDiffSetkanKakusa);

            ViewJosusaOver60 = new ViewBool();
            ViewJosusaOver60.TextMain = Resources.SurveyTraverseDetail_CheckKodoJosu60;
            ViewJosusaOver60.SelectedChanged += ViewJosusaOver60_SelectedChanged;
            this.ViewList.Add(ViewJosusaOver60);
        }

        private void ViewJosusaOver60_SelectedChanged(object sender, EventArgs e)
        {
            // Invalidate runs only when the toggle's SelectItemData reports IsSame as false.
            if(ViewJosusaOver60.SelectItemData.IsSame == false)
            {
                Invalidate?.Invoke();
            }
        }

        public override void OnInitialzeView()
        {
            TraverseData traverseData = this.Data;
            if (traverseData != null)
            {
                TraverseConformPrmIO tcpIO = new TraverseConformPrmIO(this.Data.JPGrade);
                // The level passed to SetReadOnlyCtrl below is taken from this same IO object
                // after ReadDiff.
                tcpIO.ReadDiff();
                this.ViewLimitDiffBaikaku.Item = tcpIO.LimitDiffBaikaku;
                this.ViewLimitDiffKansoku.Item = tcpIO.LimitDiffKansoku;
                this.ViewLimitDiffJosuu.Item = tcpIO.LimitDiffJosuu;
                this.ViewLimitDiffHKakusa.Item = tcpIO.LimitDiffHKakusa;
                this.ViewLimitDiffSetnaiKakusa.Item = tcpIO.LimitDiffSetnaiKakusa;
                this.ViewLimitDiffSetkanKakusa.Item = tcpIO.LimitDiffSetkanKakusa;

                // This must follow the Item assignments above. Those setters make a field
                // read-only only when its value is null, and this call then locks every field for
                // Class1 to Class4. For other levels nothing is changed here, so editability
                // follows whether each value is null.
                this.SetReadOnlyCtrl(tcpIO.LevelSurvey);

                tcpIO.ReadJosusaOver60();
                ViewJosusaOver60.Item = tcpIO.JosusaOver60;

                // With isWrite false, Data is updated in memory only.
                this.GetViewData(false, ref traverseData);
            }
        }

        /// <summary>
        /// Only ever sets ReadOnly to true; it never unlocks a field.
        /// </summary>
        private void SetReadOnlyCtrl(TraverseConformPrm.Level levelSurvey)
        {
            if (levelSurvey == TraverseConformPrm.Level.Class1
             || levelSurvey == TraverseConformPrm.Level.Class2
             || levelSurvey == TraverseConformPrm.Level.Class3
             || levelSurvey == TraverseConformPrm.Level.Class4)
            {
                bool readOnly = true;
                this.ViewLimitDiffBaikaku.ReadOnly = readOnly;
                this.ViewLimitDiffKansoku.ReadOnly = readOnly;
                this.ViewLimitDiffJosuu.ReadOnly = readOnly;
                this.ViewLimitDiffHKakusa.ReadOnly = readOnly;
                this.ViewLimitDiffSetnaiKakusa.ReadOnly = readOnly;
                this.ViewLimitDiffSetkanKakusa.ReadOnly = readOnly;
            }
        }

        /// <summary>
        /// Saves without any range or consistency check; returns false only when Data is null.
        /// </summary>
        public bool DoWork()
        {
            TraverseData traverseData = this.Data;
            if (traverseData != null)
            {
                this.GetViewData(true, ref traverseData);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the six limits into both the IO object and CurrentTraverseConformPrm. When
        /// isWrite is true, WriteDiff persists them before the toggle is copied and written by its
        /// own call.
        /// </summary>
        private void GetViewData(bool isWrite, ref TraverseData data)
        {
            if (data != null)
            {
                TraverseConformPrmIO tcpIO = new TraverseConformPrmIO(data.JPGrade);

                tcpIO.LimitDiffBaikaku = data.CurrentTraverseConformPrm.LimitDiffBaikaku = this.ViewLimitDiffBaikaku.Item;
                tcpIO.LimitDiffKansoku = data.CurrentTraverseConformPrm.LimitDiffKansoku = this.ViewLimitDiffKansoku.Item;
                tcpIO.LimitDiffJosuu = data.CurrentTraverseConformPrm.LimitDiffJosuu = this.ViewLimitDiffJosuu.Item;
                tcpIO.LimitDiffHKakusa = data.CurrentTraverseConformPrm.LimitDiffHKakusa = this.ViewLimitDiffHKakusa.Item;
                tcpIO.LimitDiffSetnaiKakusa = data.CurrentTraverseConformPrm.LimitDiffSetnaiKakusa = this.ViewLimitDiffSetnaiKakusa.Item;
                tcpIO.LimitDiffSetkanKakusa = data.CurrentTraverseConformPrm.LimitDiffSetkanKakusa = this.ViewLimitDiffSetkanKakusa.Item;

                if (isWrite)
                {
                    tcpIO.WriteDiff();
                }

                tcpIO.JosusaOver60 = data.CurrentTraverseConformPrm.JosusaOver60 = ViewJosusaOver60.Item;
                if (isWrite)
                {
                    tcpIO.WriteJosusaOver60();
                }
            }
        }

        /// <summary>
        /// Integer field whose value may be null. A null value is shown as a placeholder and the
        /// field is made read-only.
        /// </summary>
        public class ViewIntNull : ViewInt
        {
            public ViewIntNull()
            {
            }

            public int? Item
            {
                get
                {
                    // A null Data yields null instead of throwing, because the cast is to int?.
                    return (int?)base.SelectItemData.Data;
                }
                set
                {
                    base.SetData(value, ToString(value, this.UnitString));
                    // Assigning any non-null value makes the field editable again.
                    this.ReadOnly = value == null;
                }
            }

            public override string ToString()
            {
                return base.SelectItemData.Text;
            }

            /// <summary>
            /// Examples: null gives "----", 15 with unit mm gives "15 mm", and 15 with an empty
            /// unit gives "15".
            /// </summary>
            private static string ToString(int? type, string unitString)
            {
                if (type == null)
                {
                    return "----";
                }

                string str = type.ToString();
                if (!string.IsNullOrEmpty(unitString))
                {
                    str = $"{str} {unitString}";
                }

                return str;
            }
        }
    }
}
