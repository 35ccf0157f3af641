/*
 * Builds the sub-menu listing the data-edit categories. The constructor makes an empty ViewList,
 * sets the sub-menu layout and sets the title. OnInitialzeView then clears the list and refills
 * it. Which entries appear depends on whether the connected instrument is GNSS and which app
 * packages are enabled. Each entry carries a MenuItem value that identifies it.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

using App = ObveDex.Mobile.App;
using Console = System.Diagnostics.Debug;

namespace ObveDex.Mobile.App
{
    public class DataEditSubMenuView : BaseView
    {
        /// <summary>
        /// Two members are aliases. Scan equals Scanner (4) and Point equals BasicMeasure (0), so
        /// checks against either name of a pair match the same entry. Surface follows Scanner and
        /// gets 5.
        /// </summary>
        public enum MenuItem
        {
            BasicMeasure,
            XSection,
            FormControl,
            Traverse,
            Scanner,
            Scan = Scanner,
            Surface,
            Point = BasicMeasure,
        };

        #region Constructor

        public DataEditSubMenuView()
        {
            // ViewList must exist before OnInitialzeView runs, because AddMenuItem adds nothing
            // when the list is null.
            this.Initialize();
        }

        #endregion Constructor

        #region Initialize

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Job_ObservationData;    // 観測データ
        }

        #endregion Initialize

        #region AddView

        public override void OnInitialzeView()
        {
            // A property cannot be passed by ref, so it is copied into a local first. Items added
            // to this same list object show up in ViewList. A different list assigned through the
            // ref would not be stored back.
            var list = this.ViewList;

            AddMenuItem(ref list);
        }        

        #endregion AddView

        #region Private Static

        /// <summary>
        /// Does nothing for a null list. Clear comes first, so rebuilding the menu does not
        /// duplicate entries.
        /// </summary>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                list.Clear();

                // The instrument type is read once per rebuild, so switching instruments takes
                // effect the next time the view initializes.
                bool isGNSS = ConnectInstrumnetStylePrmIO.IsGNSS;

                // Non-GNSS: Basic Measure always comes first, then the package-dependent entries
                // in the order appended here. The GNSS branch has no package checks and always
                // adds exactly two entries, Basic Measure and XSection, with GNSS drawables.
                if (!isGNSS)
                {
                    // 基本計測
                    ListTool.AddMenuItem<MenuItem>(
                        DrawableType.SurveyBasicMeasure,
                        Properties.Resources.DataEditSubMenu_BasicMeasure, // 基本計測
                        MenuItem.BasicMeasure,
                        ref list);

                    // 出来形管理
                    if (AppPackageTool.CheckPackage(AppPackage.FormControl))
                    {
                        ListTool.AddMenuItem<MenuItem>(
                            DrawableType.ObservationFormControl,
                            App.Properties.Resources.DataEditSubMenu_FormControl,
                            MenuItem.FormControl,
                            ref list);
                    }

                    // 断面管理
                    if (!AppPackageTool.CheckPackage(AppPackage.Limited))
                    {
                        // Unlike the other checks this one is negated: XSection is hidden when the
                        // Limited package is enabled.
                        ListTool.AddMenuItem<MenuItem>(
                            DrawableType.SurveyXSection,
                            App.Properties.Resources.DataEditSubMenu_XSection,
                            MenuItem.XSection,
                            ref list);
                    }

                    // 追加計測／交点
                    if (AppPackageTool.CheckPackage(AppPackage.Tsuikai))
                    {
                        // The Tsuikai package adds an entry whose MenuItem value is Traverse.
                        ListTool.AddMenuItem<MenuItem>(
                            DrawableType.SurveyTsuikai,
                            App.Properties.Resources.DataEditSubMenu_Tsuikai,
                            MenuItem.Traverse,
                            ref list);
                    }

                    // スキャナー
                    if (AppPackageTool.CheckPackage(AppPackage.Scanner))
                    {
                        // Uses MenuItem.Scanner, which is the same value as the Scan alias.
                        ListTool.AddMenuItem<MenuItem>(
                            DrawableType.Survey_Scan,
                            App.Properties.Resources.DataEditSubMenu_Scanner,
                            MenuItem.Scanner,
                            ref list);
                    }


                    // サーフェイス
                    if (AppPackageTool.CheckPackage(AppPackage.Surface))
                    {
                        ListTool.AddMenuItem<MenuItem>(
                            DrawableType.SurveySurface,
                            App.Properties.Resources.DataEditSubMenu_Surface,
                            MenuItem.Surface,
                            ref list);
                    }
                }
                else
                {
                    // 基本計測
                    ListTool.AddMenuItem<MenuItem>(
                        DrawableType.SurveyBasicMeasureGNSS,
                        App.Properties.Resources.DataEditSubMenu_BasicMeasure, // 基本計測
                        MenuItem.BasicMeasure,
                        ref list);

                    // 断面管理
                    ListTool.AddMenuItem<MenuItem>(
                        DrawableType.SurveyXSectionGNSS,
                        App.Properties.Resources.DataEditSubMenu_XSection,
                        MenuItem.XSection,
                        ref list);
                }
            }
        }

        #endregion Private Static
    }
}
