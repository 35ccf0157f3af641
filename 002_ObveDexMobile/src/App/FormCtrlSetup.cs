/*
 * Builds the data behind the form-control screens for one cross section. It loads the target
 * records of the section set from the database, keeps those linked to the selected section's build
 * forms, and turns them into tag buttons and point lists. Their icons (FCtrlGreen, FCtrlYellow,
 * FCtrlRed) reflect how many of their composed points count as measured. SetSelectedXSection must
 * run first, because it sets XSection and refreshes each point's MeasuredFormCtrl flag, which most
 * checks read; GetFormCtrlItemTypeList then caches all targets and stores the filtered targets
 * that GetTargetDataList reads. The static members pick default points, fill a FormCtrlData with a
 * chosen point, its partner and their recorded coordinates, and run thickness checks that can show
 * warnings or ask the user.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ResourcesTM = ObveDex.Mobile.App.Properties.Resources;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Keeps the context given to the constructor plus the selected section and the cached target
    /// lists. The instance methods pass these to static helpers, which take every input as a
    /// parameter, so public static members such as SetupData and CheckInputDataThickness work on a
    /// FormCtrlData without an instance.
    /// </summary>
    public class FormCtrlSetup
    {
        /// <summary>
        /// Only stores the four context values; XSection, FormCtrlTargetList and
        /// FormCtrlTargetAllList stay null until SetSelectedXSection and GetFormCtrlItemTypeList
        /// have run.
        /// </summary>
        public FormCtrlSetup(DataCenter dataCenter, FormCtrlControl formCtrlControl, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType)
        {
            DataCenter = dataCenter;
            WorkerType = workerType;
            XSectionType = xSectionType;
            FormCtrlControl = formCtrlControl;
        }
        #region プロパティ
        /// <summary>
        /// Supplies DBConnection for every database read here and XSections, whose XSectionsID keys
        /// the target query.
        /// </summary>
        private DataCenter DataCenter { get; set; }
        /// <summary>
        /// Set by SetSelectedXSection and read by GetFormCtrlItemTypeList and GetTargetDataList. It
        /// is assigned before the point flags are refreshed, so it can hold a section whose flags
        /// were not updated when that refresh fails.
        /// </summary>
        public XSection XSection { get; set; }
        /// <summary>
        /// Decides which record counts as measured: Controled reads the point's MeasuredFormCtrl
        /// flag, and any other value asks FormCtrlControl.
        /// </summary>
        public FormControlMeasurePoint.MeasureSectionType WorkerType { get; set; }
        /// <summary>
        /// Selects the rules for which points qualify and which icon an unmeasured point gets; see
        /// ChkAllPointsState, CheckSelectablePoint and GetNomsrIconIndex.
        /// </summary>
        public FormCtrlXSectionType XSectionType { get; set; }
        private FormCtrlControl FormCtrlControl { get; set; }
        /// <summary>
        /// Targets linked to the current section's build forms, replaced on each
        /// GetFormCtrlItemTypeList call. GetTargetDataList iterates it without a null check for
        /// item types other than the -1 entry and TwoPoint, so that call must come first.
        /// </summary>
        private List<FormCtrlTarget> FormCtrlTargetList { get; set; }
        /// <summary>
        /// Every target of the section set, loaded once and reused across sections; it is reloaded
        /// only when Util.Find yields nothing at index 0, so an empty result is queried again on
        /// the next call.
        /// </summary>
        public List<FormCtrlTarget> FormCtrlTargetAllList { get; set; }
        #endregion

        #region メソッド

        /// <summary>Format.Ctrlの管理名を取得</summary>
        /// <param name="dataCenter">it(DataCenter)</param>
        /// <returns>管理名</returns>
        public static string GetWorkNameFromStructureType(DataCenter dataCenter)
        {
            // Returns string.Empty rather than null when the data center, its connection or the
            // structure record is missing, so callers can use the result directly.
            if (dataCenter != null)
            {
                if (dataCenter.DBConnection != null)
                {
                    DbStructureInfo structureInfo = DbStructureInfo.SearchDB(dataCenter.DBConnection);
                    if (structureInfo != null)
                    {
                        return structureInfo.WorkName;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 指定の測点のデータを取得
        /// </summary>
        /// <param name="xSection"></param>
        /// <returns></returns>
        public bool SetSelectedXSection(ref XSection xSection)
        {
            // Returns false without touching XSection when the argument is null; otherwise
            // XSection is set first, so the property follows the new section even when the flag
            // refresh below fails.
            if (xSection != null)
            {
                this.XSection = xSection;
                if (SetSelectedXSectionMain(FormCtrlControl, ref xSection))
                {
                    // Assigned again after the helper, which receives the section by ref and may
                    // replace the reference.
                    this.XSection = xSection;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Refreshes the measured state of the section: XSectionControlEx receives the recorded
        /// measure points, then each composed point's MeasuredFormCtrl flag is set from
        /// FormCtrlControl. CheckMeasuredByComposedPoint, CheckSelectablePoint, GetNomsrIconIndex
        /// and the FindUnmeasured helpers read that flag, so their results are stale until this
        /// runs. It returns false, leaving every flag as it was, when the control, the section, its
        /// point list or the recorded list is null.
        /// </summary>
        static bool SetSelectedXSectionMain(FormCtrlControl formCtrlControl, ref XSection xSection)
        {
            if (formCtrlControl != null)
            {
                if (xSection != null)
                {
                    if (xSection.ComposedPoints != null)
                    {
                        List<FormControlMeasurePoint> recMsrPnts = formCtrlControl.GetRecordMeasurePointListEx();
                        if (recMsrPnts != null)
                        {
                            XSectionControlEx.SetSelectedXSectionMeasuredEx(recMsrPnts, ref xSection);

                            foreach (ComposedPoint cmp in xSection.ComposedPoints)
                            {
                                cmp.MeasuredFormCtrl = formCtrlControl.CheckMeasurePointControlByComposedPoint(cmp);
                            }

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// タグボタンの作成に必要な情報を取得
        /// </summary>
        /// <param name="formCtrlItemTypeList">フォーマット管理リスト</param>
        /// <returns></returns>
        public bool GetFormCtrlItemTypeList(ref List<ItemTypeData> formCtrlItemTypeList)
        {
            // Loads the target cache from the database only when it has no first element, so
            // repeated calls reuse one query result.
            if (Util.Find(FormCtrlTargetAllList, 0) == null)
            {
                FormCtrlTargetAllList = GetFormCtrlTargetListAllFromDB(DataCenter);
            }
            List<FormCtrlTarget> targetList = new List<FormCtrlTarget>();
            // targetList is replaced inside the helper with the filtered targets, which can be
            // null when the section set or the section is missing.
            if (GetFormCtrlItemTypeListMain(DataCenter, XSection, XSectionType, WorkerType, FormCtrlControl, FormCtrlTargetAllList, ref formCtrlItemTypeList, ref targetList))
            {
                // GetFormCtrlItemTypeListMain returns true on both of its branches, so this
                // assignment happens on every call that does not throw.
                FormCtrlTargetList = targetList;
                return true;
            }
            return false;
        }

        /// <summary>
        /// GetFormCtrlItemTypeListのメイン処理
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="xSectionType"></param>
        /// <param name="measureSectionType"></param>
        /// <param name="formCtrlControl"></param>
        /// <param name="formCtrlTargetAllList"></param>
        /// <param name="formCtrlItemTypeList"></param>
        /// <param name="targetListAll"></param>
        /// <returns></returns>
        static bool GetFormCtrlItemTypeListMain(
            DataCenter dataCenter, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType measureSectionType, FormCtrlControl formCtrlControl, List<FormCtrlTarget> formCtrlTargetAllList,
            ref List<ItemTypeData> formCtrlItemTypeList, ref List<FormCtrlTarget> targetListAll
            )
        {
            // Rebuilds the tag button list: a first entry with item type -1 for the whole section,
            // one entry per item type that has targets with points, and a last TwoPoint entry. The
            // caller's list object is reused and cleared, or created when null.
            if (formCtrlItemTypeList == null)
            {
                formCtrlItemTypeList = new List<ItemTypeData>();
            }
            formCtrlItemTypeList.Clear();

            // targetListAll goes back to the caller by ref and ends up holding the targets of this
            // section only; GetTargetItems accepts it being null.
            targetListAll = GetCtlTarget(dataCenter, formCtrlTargetAllList, xSection);

            bool bMsrd;
            // bMsrd is true only when at least one point qualifies and every qualifying point is
            // measured; the function result says whether any point qualifies at all.
            if (FindAllCtrlPnt(dataCenter, xSection, xSectionType, measureSectionType, formCtrlControl, out bMsrd))
            {
                // The -1 entry is green when bMsrd is true, for example two qualifying points both
                // measured, and red as soon as one of them is not.
                ItemTypeData itemTypeData = new ItemTypeData(bMsrd ? AppResources.GetImage(DrawableType.FCtrlGreen) : AppResources.GetImage(DrawableType.FCtrlRed), (FormCtrlItemType)(-1));
                formCtrlItemTypeList.Add(itemTypeData);

                List<FormCtrlItemType> itemList = GetFormCtrlItemTypeList();
                // Buttons follow the fixed order of GetFormCtrlItemTypeList; an item type without
                // any target that has points gets no button.
                foreach (FormCtrlItemType item in itemList)
                {
                    int itemCount = 0;
                    int msrdCount = 0;

                    GetTargetItems(dataCenter, xSection, xSectionType, measureSectionType, formCtrlControl, item, targetListAll, out itemCount, out msrdCount);
                    // A type is green only when every counted target is fully measured: Width with
                    // three targets, two of them fully measured, gives itemCount 3 and msrdCount
                    // 2, so red.
                    if (itemCount > 0)
                    {
                        ItemTypeData itemListTypeData = new ItemTypeData(itemCount == msrdCount ? AppResources.GetImage(DrawableType.FCtrlGreen) : AppResources.GetImage(DrawableType.FCtrlRed), item);
                        formCtrlItemTypeList.Add(itemListTypeData);
                    }
                }

                // TwoPoint is always last and reuses the icon of the -1 entry;
                // GetTargetDataListMain lists the same qualifying points for both.
                ItemTypeData itemTypeData2 = new ItemTypeData(bMsrd ? AppResources.GetImage(DrawableType.FCtrlGreen) : AppResources.GetImage(DrawableType.FCtrlRed), FormCtrlItemType.TwoPoint);
                formCtrlItemTypeList.Add(itemTypeData2);
                return true;
            }
            else
            {
                // With no qualifying point only a red -1 entry is added, and the method still
                // reports success.
                ItemTypeData itemTypeData = new ItemTypeData(AppResources.GetImage(DrawableType.FCtrlRed), (FormCtrlItemType)(-1));
                formCtrlItemTypeList.Add(itemTypeData);
                return true;
            }
        }

        /// <summary>
        /// 対象となるフォーマット管理表のレコードを取得
        /// </summary>
        /// <param name="dataCenter">工程管理データ</param>
        /// <param name="xSection">選択された測点</param>
        /// <returns>フォーマット管理表の対象レコード</returns>
        private static List<FormCtrlTarget> GetCtlTarget(DataCenter dataCenter, List<FormCtrlTarget> formCtrlTargetAllList, XSection xSection)
        {
            // Filters a given target list to the section; returns null when any input is null,
            // otherwise the list built by GetCtlTargetMain, which may be empty.
            if (dataCenter != null)
            {
                if (xSection != null)
                {
                    if (formCtrlTargetAllList != null)
                    {
                        List<FormCtrlTarget> targetList = null;
                        if (GetCtlTargetMain(dataCenter, xSection, formCtrlTargetAllList, ref targetList))
                        {
                            return targetList;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 対象となるフォーマット管理表のレコードを取得
        /// </summary>
        /// <param name="dataCenter">工程管理データ</param>
        /// <param name="xSection">選択された測点</param>
        /// <returns>フォーマット管理表の対象レコード</returns>
        static List<FormCtrlTarget> GetCtlTarget(DataCenter dataCenter, XSection xSection)
        {
            // Same filtering as the overload above, but it reads the whole target list from the
            // database itself instead of taking a cached one.
            if (dataCenter != null)
            {
                if (xSection != null)
                {
                    List<FormCtrlTarget> formCtrlTargetAllList = GetFormCtrlTargetListAllFromDB(dataCenter);
                    if (formCtrlTargetAllList != null)
                    {
                        List<FormCtrlTarget> targetList = null;
                        if (GetCtlTargetMain(dataCenter, xSection, formCtrlTargetAllList, ref targetList))
                        {
                            return targetList;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 選択された測点で対象となるFormCtrlTargetsレコードを取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        static List<FormCtrlTarget> GetFormCtrlTargetListAllFromDB(DataCenter dataCenter)
        {
            // Returns null when the data center or its XSections is missing. The query is keyed by
            // XSectionsID, so it returns the targets of the whole section set, not of one section.
            if (dataCenter != null)
            {
                XSections xSections = dataCenter.XSections;
                if (xSections != null)
                {
                    return FormCtrlTarget.GetFormCtrlTargetListAllFromDB(dataCenter.DBConnection, xSections.XSectionsID);
                }
            }
            return null;
        }

        static bool GetCtlTargetMain(DataCenter dataCenter, XSection xSection, List<FormCtrlTarget> formCtrlTargetAllList, ref List<FormCtrlTarget> targetList)
        {
            // Keeps each target that has at least one target-point row for one of the section's
            // build forms. For every build form the rows are read from the database and each
            // target is matched by FormCtrlTargetID; the ID check before Add keeps a target that
            // matches several build forms from appearing twice, so target 7 linked to build forms
            // A and B is added while A is scanned and skipped for B. The result is in order of
            // first match.
            if (dataCenter != null)
            {
                if (xSection != null)
                {
                    if (formCtrlTargetAllList != null)
                    {
                        // The caller's list is reused, so it is cleared before filling; true is
                        // returned with an empty list when nothing matches.
                        if (targetList == null)
                        {
                            targetList = new List<FormCtrlTarget>();
                        }
                        targetList.Clear();

                        foreach (DbBuildForm buildForm in xSection.BuildForm)
                        {
                            List<FormCtrlTargetPnt> pntList = FormCtrlTargetPnt.GetFormCtrlTargetPntListBuildFormIDFromDB(dataCenter.DBConnection, buildForm.BuildFormID);
                            if (pntList != null)
                            {
                                foreach (FormCtrlTarget target in formCtrlTargetAllList)
                                {
                                    FormCtrlTargetPnt pntItem = pntList.Find(
                                    delegate (FormCtrlTargetPnt pntListinput)
                                    {
                                        return (pntListinput.FormCtrlTargetID == target.FormCtrlTargetID);
                                    });

                                    if (pntItem != null)
                                    {
                                        if (targetList.Find(delegate (FormCtrlTarget targetListInput) { return (targetListInput.FormCtrlTargetID == pntItem.FormCtrlTargetID); }) == null)
                                        {
                                            targetList.Add(target);
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// FormCtrlPntが測点ごとに存在するかどうか確認
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="formCtrlControl"></param>
        /// <param name="msrd"></param>
        /// <returns></returns>
        static bool FindAllCtrlPnt(DataCenter dataCenter, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, out bool msrd)
        {
            // Walks the section's points in order. Every point that passes ChkAllPointsState makes
            // the result true, and the first such point that is not measured sets msrd false and
            // ends the loop, since nothing later can change either value.
            bool bRet = false;
            // msrd keeps this value when the point list is null or empty, but the result is then
            // false, and callers read msrd only on a true result.
            msrd = true;
            if (xSection != null)
            {
                if (xSection.ComposedPoints != null)
                {
                    if (xSection.ComposedPoints.Count > 0)
                    {
                        foreach (ComposedPoint cmp in xSection.ComposedPoints)
                        {
                            if (ChkAllPointsState(cmp, xSectionType, workerType, formCtrlControl))
                            {
                                bRet = true;
                                if (!CheckMeasuredByComposedPoint(cmp, workerType, formCtrlControl))
                                {
                                    msrd = false;
                                    break;
                                }
                            }
                        }
                        // Ties msrd to bRet: points that all fail ChkAllPointsState give bRet
                        // false and therefore msrd false, even though none was found unmeasured.
                        msrd = bRet & msrd;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 計測状態を確認
        /// </summary>
        /// <param name="composedPoint"></param>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="formCtrlControl"></param>
        /// <returns></returns>
        static bool ChkAllPointsState(ComposedPoint composedPoint, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl)
        {
            // Decides whether a point takes part in the form control. In Inspect mode a point
            // qualifies when it is measured for the worker type or its MeasuredFormCtrl flag is
            // set; in any other mode only the point's Control flag counts. A null point never
            // qualifies.
            if (composedPoint != null)
            {
                if (xSectionType == FormCtrlXSectionType.Inspect)
                {
                    if (!CheckMeasuredByComposedPoint(composedPoint, workerType, formCtrlControl))
                    {
                        if (!CheckSelectablePoint(composedPoint, xSectionType))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (!composedPoint.Control)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// フォーマット管理の種類の一覧
        /// </summary>
        /// <returns></returns>
        private static List<FormCtrlItemType> GetFormCtrlItemTypeList()
        {
            // Fixes the order of the per-type buttons; the -1 entry and TwoPoint are not in this
            // list and are added around these eight.
            return new List<FormCtrlItemType>() { FormCtrlItemType.Height, FormCtrlItemType.Width, FormCtrlItemType.SlopeLength, FormCtrlItemType.Length, FormCtrlItemType.Thickness, FormCtrlItemType.Depth, FormCtrlItemType.XSectArea, FormCtrlItemType.Area };
        }

        /// <summary>
        /// アイテムタイプに紐づく測点データを取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="targetList"></param>
        /// <param name="itemType"></param>
        /// <param name="itemCount"></param>
        /// <param name="msrdCount"></param>
        private static void GetTargetItems(DataCenter dataCenter, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, FormCtrlItemType itemType, List<FormCtrlTarget> targetList, out int itemCount, out int msrdCount)
        {
            // itemCount counts targets of itemType for which GetItemsPnt returns points, and
            // msrdCount those whose points are all measured, so msrdCount never exceeds itemCount;
            // both stay 0 when an input is null.
            itemCount = 0;
            msrdCount = 0;
            if (dataCenter != null)
            {
                if (xSection != null)
                {
                    if (targetList != null)
                    {
                        foreach (FormCtrlTarget target in targetList)
                        {
                            if (target.ControlItem == itemType)
                            {
                                if (ChkMsrFinish(dataCenter, xSection, xSectionType, workerType, formCtrlControl, target, ref msrdCount))
                                {
                                    itemCount++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 計測完了のチェックを行う
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="target"></param>
        /// <returns>対象の測点があればTrue</returns>
        private static bool ChkMsrFinish(DataCenter dataCenter, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, FormCtrlTarget target, ref int msrdCount)
        {
            // Returns whether the target has points in this section and, as a side effect, raises
            // msrdCount by one when all of them are measured. Two points with one measured give
            // msrdCnt 1 of 2, so the count is left alone, but the method still returns true.
            List<ComposedPoint> pntList = GetItemsPnt(dataCenter, xSection, xSectionType, workerType, formCtrlControl, target);
            if (Util.Find(pntList, 0) != null)
            {
                int msrdCnt = 0;
                foreach (ComposedPoint cmp in pntList)
                {
                    if (CheckMeasuredByComposedPoint(cmp, workerType, formCtrlControl))
                    {
                        msrdCnt++;
                    }
                }

                if (msrdCnt == pntList.Count)
                {
                    msrdCount++;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 対象となる測点レコードを取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="formCtrlTarget"></param>
        /// <returns>対象となる測点レコードの一覧</returns>
        private static List<ComposedPoint> GetItemsPnt(DataCenter dataCenter, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, FormCtrlTarget formCtrlTarget)
        {
            // Maps a target's target-point rows to composed points. A row whose point is in the
            // section is added. For Thickness and Depth a missing point is built from database
            // coordinates of another layer and a marker is appended to its Code; for other item
            // types a missing point is skipped. The result is null when nothing was added and
            // empty when the list was cleared.
            List<ComposedPoint> pntList = null;
            if (dataCenter != null)
            {
                if (dataCenter.DBConnection != null)
                {
                    if (formCtrlTarget != null)
                    {
                        if (xSection != null)
                        {
                            if (xSection.ComposedPoints != null)
                            {
                                List<FormCtrlTargetPnt> formCtrlTargetPnts = FormCtrlTargetPnt.GetFormCtrlTargetPntListFromDB(dataCenter.DBConnection, formCtrlTarget.FormCtrlTargetID);
                                if (formCtrlTargetPnts != null)
                                {
                                    foreach (FormCtrlTargetPnt pnt in formCtrlTargetPnts)
                                    {
                                        ComposedPoint composedPoint = ChkXSectionComposedPnt(pnt.ComposedPntID, xSection.ComposedPoints);
                                        if (composedPoint != null)
                                        {
                                            if (pntList == null)
                                            {
                                                pntList = new List<ComposedPoint>();
                                            }
                                            pntList.Add(composedPoint);
                                        }
                                        else
                                        {
                                            // Only Thickness and Depth may take points from
                                            // outside the section.
                                            if ((formCtrlTarget.ControlItem == FormCtrlItemType.Thickness) || (formCtrlTarget.ControlItem == FormCtrlItemType.Depth))
                                            {
                                                composedPoint = GetComposedPointWithCoordinate(dataCenter, xSection, pnt, formCtrlControl);
                                                if (composedPoint != null)
                                                {
                                                    if (pntList == null)
                                                    {
                                                        pntList = new List<ComposedPoint>();
                                                    }
                                                    composedPoint.Code = composedPoint.Code + "(他層)";
                                                    pntList.Add(composedPoint);
                                                }
                                                else
                                                {
                                                    // One unresolvable point makes the whole target
                                                    // unusable: the loop stops and any points already
                                                    // gathered are dropped, so a target of three points
                                                    // whose second cannot be built yields an empty list.
                                                    if (pntList == null)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        pntList.Clear();
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // In Inspect mode the target is dropped entirely when IsUseInspect
                                // rejects its points; a null list stays null.
                                if (xSectionType == FormCtrlXSectionType.Inspect)
                                {
                                    if (!IsUseInspect(xSectionType, workerType, formCtrlControl, formCtrlTarget, pntList))
                                    {
                                        if (pntList != null)
                                        {
                                            pntList.Clear();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return pntList;
        }

        /// <summary>
        /// 他層の場合のDBから計算した座標を測点データとしてセットアップ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="targetPnt"></param>
        /// <returns></returns>
        private static ComposedPoint GetComposedPointWithCoordinate(DataCenter dataCenter, XSection xSection, FormCtrlTargetPnt targetPnt, FormCtrlControl formCtrlControl)
        {
            // Returns null when any input is null. The built point gets its MeasuredFormCtrl flag
            // from FormCtrlControl in the same way SetSelectedXSectionMain sets the section's own
            // points, so later checks treat both kinds alike.
            if (dataCenter != null)
            {
                if (xSection != null)
                {
                    if (targetPnt != null)
                    {
                        if (formCtrlControl != null)
                        {
                            ComposedPoint composedPoint = XSectionControl.GetComposedPointWithCoordinate(dataCenter, xSection, targetPnt.ComposedPntID);
                            if (composedPoint != null)
                            {
                                composedPoint.MeasuredFormCtrl = formCtrlControl.CheckMeasurePointControlByComposedPoint(composedPoint);
                            }
                            return composedPoint;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 検測時の利用可能フラグのチェックを行う
        /// </summary>
        /// <param name="target"></param>
        /// <param name="pntList"></param>
        /// <returns></returns>
        private static bool IsUseInspect(FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, FormCtrlTarget target, List<ComposedPoint> pntList)
        {
            // Returns false for a null target or list. For Thickness and Depth one usable point is
            // enough, so an empty list gives false; for other item types every point must be
            // usable, so an empty list gives true. One point that is neither measured nor
            // selectable makes a Width target fail.
            if (target != null)
            {
                if (pntList != null)
                {
                    if ((target.ControlItem == FormCtrlItemType.Thickness) || (target.ControlItem == FormCtrlItemType.Depth))
                    {
                        bool bCheck = false;
                        foreach (ComposedPoint cmp in pntList)
                        {
                            if (ChkXSectionComposedSelectPnt(xSectionType, workerType, formCtrlControl, cmp))
                            {
                                bCheck = true;
                                break;
                            }
                        }
                        return bCheck;
                    }
                    else
                    {
                        foreach (ComposedPoint cmp in pntList)
                        {
                            if (!ChkXSectionComposedSelectPnt(xSectionType, workerType, formCtrlControl, cmp))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 測点選択
        /// </summary>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="formCtrlControl"></param>
        /// <param name="composedPoint"></param>
        /// <returns></returns>
        private static bool ChkXSectionComposedSelectPnt(FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, ComposedPoint composedPoint)
        {
            // A point is usable when it is measured for the worker type or, failing that,
            // selectable for the section type; this is the same test as the Inspect branch of
            // ChkAllPointsState.
            if (!CheckMeasuredByComposedPoint(composedPoint, workerType, formCtrlControl))
            {
                if (!CheckSelectablePoint(composedPoint, xSectionType))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// FormCtrlPntが測点管理に存在するかどうか確認
        /// </summary>
        /// <param name="composedPntID"></param>
        /// <param name="composedPoints"></param>
        /// <returns></returns>
        private static ComposedPoint ChkXSectionComposedPnt(int composedPntID, List<ComposedPoint> composedPoints)
        {
            // Returns the first point with the given ComposedPntID, or null when there is none or
            // the list is null.
            if (composedPoints != null)
            {
                return composedPoints.Find(
                delegate (ComposedPoint input)
                {
                    return (composedPntID == input.ComposedPntID);
                });
            }
            return null;
        }

        /// <summary>
        /// 空間情報一覧を取得
        /// </summary>
        /// <param name="itemsPntList">現在選択されている管理項目名の情報一覧</param>
        /// <returns>空間情報一覧</returns>
        public bool GetTargetDataList(FormCtrlItemType itemType, ref List<TargetData> itemsPntList)
        {
            // Depends on XSection and FormCtrlTargetList, set by SetSelectedXSection and
            // GetFormCtrlItemTypeList. The list is first built, then given icons, and a false from
            // either step is passed on.
            if (GetTargetDataListMain(DataCenter, XSection, XSectionType, WorkerType, FormCtrlControl, itemType, FormCtrlTargetList, ref itemsPntList))
            {
                if (SetCtlItems(XSectionType, WorkerType, FormCtrlControl, ref itemsPntList))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool GetTargetDataListMain(DataCenter dataCenter, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType,
            FormCtrlControl formCtrlControl, FormCtrlItemType itemType, List<FormCtrlTarget> targetListAll, ref List<TargetData> itemsPntList
            )
        {
            // formCtrlControl is used without a null check, so it must be set;
            // InitListFormCtrlMeasurePnts is called on it before every rebuild of the list.
            if (xSection != null)
            {
                if (xSection.ComposedPoints != null)
                {
                    formCtrlControl.InitListFormCtrlMeasurePnts();

                    if (itemsPntList == null)
                    {
                        itemsPntList = new List<TargetData>();
                    }
                    itemsPntList.Clear();

                    // The -1 entry and TwoPoint list every qualifying point of the section as its
                    // own entry, each with a new target that carries only the item type; the other
                    // types give one entry per target holding all of its points.
                    if ((itemType == (FormCtrlItemType)(-1)) || (itemType == FormCtrlItemType.TwoPoint))
                    {
                        foreach (ComposedPoint composedPoint in xSection.ComposedPoints)
                        {
                            if (ChkAllPointsState(composedPoint, xSectionType, workerType, formCtrlControl))
                            {
                                TargetData targetData = new TargetData(itemType, composedPoint);
                                itemsPntList.Add(targetData);
                            }
                        }
                    }
                    else
                    {
                        foreach (FormCtrlTarget target in targetListAll)
                        {
                            if (target.ControlItem == itemType)
                            {
                                List<ComposedPoint> pntList = GetItemsPnt(dataCenter, xSection, xSectionType, workerType, formCtrlControl, target);
                                // Targets whose points are all missing, or were dropped by
                                // GetItemsPnt, get no entry.
                                if (Util.Find(pntList, 0) != null)
                                {
                                    TargetData targetData = new TargetData(target, pntList);
                                    itemsPntList.Add(targetData);
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }


        private static bool SetCtlItems(FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, ref List<TargetData> itemsPntList)
        {
            // Gives every entry an icon from two counts over its points: measured points, and
            // unmeasured points that GetNomsrIconIndex rates yellow. Entries with a null point
            // list keep their previous ImageID and Image. Returns false only for a null list.
            if (itemsPntList != null)
            {
                foreach (TargetData targetData in itemsPntList)
                {
                    int msrEndCunt = 0;
                    int msrChkCunt = 0;
                    if (targetData.ComposedPointList != null)
                    {
                        foreach (ComposedPoint cmp in targetData.ComposedPointList)
                        {
                            if (CheckMeasuredByComposedPoint(cmp, workerType, formCtrlControl))
                            {
                                msrEndCunt++;
                            }
                            else
                            {
                                if (GetNomsrIconIndex(cmp, xSectionType, workerType) == DrawableType.FCtrlYellow)
                                {
                                    msrChkCunt++;
                                }
                            }
                        }

                        targetData.ImageID = GetImageID(targetData.ComposedPointList, xSectionType, msrEndCunt, msrChkCunt);
                        targetData.Image = AppResources.GetImage(targetData.ImageID);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 未計測の時の表示を取得
        /// </summary>
        /// <param name="composedPoint"></param>
        /// <returns></returns>
        private static DrawableType GetNomsrIconIndex(ComposedPoint composedPoint, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType)
        {
            // Icon of a point that CheckMeasuredByComposedPoint rated unmeasured. In Control mode
            // it is red when the worker type is Controled, because measured then already means the
            // MeasuredFormCtrl flag, and otherwise red unless the flag is set. In Inspect mode a
            // set flag gives yellow, else red. User and Regio fall through to yellow.
            switch(xSectionType)
            {
                case FormCtrlXSectionType.Control:
                    if (workerType == FormControlMeasurePoint.MeasureSectionType.Controled)
                    {
                        return DrawableType.FCtrlRed;
                    }
                    if (!composedPoint.MeasuredFormCtrl)
                    {
                        return DrawableType.FCtrlRed;
                    }
                    return DrawableType.FCtrlYellow;
                case FormCtrlXSectionType.Inspect:
                    if (composedPoint.MeasuredFormCtrl)
                    {
                        return DrawableType.FCtrlYellow;
                    }
                    return DrawableType.FCtrlRed;
            }
            return DrawableType.FCtrlYellow;
        }

        /// <summary>
        /// Image View 用のIDを取得
        /// </summary>
        /// <param name="list"></param>
        /// <param name="msrEndCunt"></param>
        /// <param name="msrChkCunt"></param>
        /// <returns></returns>
        private static DrawableType GetImageID(List<ComposedPoint> list, FormCtrlXSectionType xSectionType, int msrEndCunt, int msrChkCunt)
        {
            // In Inspect mode an entry is green when every point is measured and yellow otherwise,
            // never red. In other modes it is green when all are measured, yellow only when every
            // point is an unmeasured yellow point, and red in every mixed case: one measured and
            // one yellow point give msrEndCunt 1 and msrChkCunt 1 against a count of 2, so red. An
            // empty list counts as fully measured and is green.
            if (xSectionType == FormCtrlXSectionType.Inspect)
            {
                if (msrEndCunt != list.Count)
                {
                    return DrawableType.FCtrlYellow;
                }
                return DrawableType.FCtrlGreen;
            }
            else
            {
                if (msrEndCunt != list.Count)
                {
                    if (msrChkCunt != list.Count)
                    {
                        return DrawableType.FCtrlRed;
                    }
                    return DrawableType.FCtrlYellow;
                }
                return DrawableType.FCtrlGreen;
            }
        }

        /// <summary>
        /// アイテムを選択しタグボタンが押された時の情報一覧を取得
        /// </summary>
        /// <param name="itemsPntList">選択したタグボタンの情報一覧</param>
        /// <param name="itemsPntsList">マルチ起工測量の対象リスト</param>
        /// <returns>アイテムを選択しタグボタンが押された時の情報一覧</returns>
        public bool GetTargetDatasList(List<TargetData> itemsPntList, ref List<List<TargetData>> itemsPntsList)
        {
            // Expands each entry into a list of one-point entries. itemsPntsList is added to
            // without a null check and is not cleared, so it must exist and earlier content stays.
            // Entries without points are skipped, so the outer list can be shorter than
            // itemsPntList and positions need not match.
            if (itemsPntList != null)
            {
                foreach (TargetData targetData in itemsPntList)
                {
                    List<TargetData> list = new List<TargetData>();
                    if (GetTargetDatasListMain(XSectionType, WorkerType, FormCtrlControl, targetData, ref list))
                    {
                        itemsPntsList.Add(list);
                    }
                }
                return true;
            }
            return false;
        }

        private static bool GetTargetDatasListMain(FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, TargetData targetData, ref List<TargetData> list)
        {
            // Splits one entry into one-point entries that keep the same target, each with its own
            // ImageID: green when measured, otherwise yellow or red from GetNomsrIconIndex. Only
            // ImageID is set here, not Image. The list is cleared even when false is returned
            // because the entry has no points.
            if (targetData != null)
            {
                if (list == null)
                {
                    list = new List<TargetData>();
                }
                list.Clear();

                if (Util.Find(targetData.ComposedPointList, 0) != null)
                {
                    foreach (ComposedPoint cmp in targetData.ComposedPointList)
                    {
                        TargetData targetData2 = new TargetData(targetData.FormCtrlTarget, cmp);
                        if (CheckMeasuredByComposedPoint(cmp, workerType, formCtrlControl))
                        {
                            targetData2.ImageID = DrawableType.FCtrlGreen;
                        }
                        else
                        {
                            if (GetNomsrIconIndex(cmp, xSectionType, workerType) == DrawableType.FCtrlYellow)
                            {
                                targetData2.ImageID = DrawableType.FCtrlYellow;
                            }
                            else
                            {
                                targetData2.ImageID = DrawableType.FCtrlRed;
                            }
                        }
                        list.Add(targetData2);
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定したタグボタン情報一覧内の座標情報を取得
        /// </summary>
        /// <param name="itemsPnt">確認する情報</param>
        /// <param name="itemsPntList">基底となるタグボタンの情報一覧</param>
        /// <returns>指定したタグボタン情報一覧内の座標情報</returns>
        public bool GetTargetDataList(TargetData itemsPnt, ref List<TargetData> itemsPntList)
        {
            // Returns true whenever itemsPnt is not null, also when the entry had no points and
            // the list was only cleared.
            if (itemsPnt != null)
            {
                GetTargetDatasListMain(XSectionType, WorkerType, FormCtrlControl, itemsPnt, ref itemsPntList);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 最初に表示された管理項目の時に、必要なデータを取得
        /// </summary>
        /// <param name="itemsPntList">現在選択している管理項目の一覧</param>
        /// <returns>現在選択している管理項目の一覧から最初に計測したものの座標情報</returns>
        public TargetData FindDefaultPoint(FormCtrlItemType itemType, List<TargetData> itemsPntList, XSection xSection)
        {
            // Picks the entry shown first: Height and the -1 entry use the centre-line rule,
            // Thickness prefers a point of this section, every other type takes the first entry
            // that is not green, and when the chosen rule finds nothing the first entry of the
            // list is used.
            return FindDefaultPointMain(itemType, itemsPntList, xSection);
        }

        private static TargetData FindDefaultPointMain(FormCtrlItemType itemType, List<TargetData> itemsPntList, XSection xSection)
        {
            if (itemsPntList != null)
            {
                TargetData targetData = null;
                if ((itemType == FormCtrlItemType.Height) || (itemType == (FormCtrlItemType)(-1)))
                {
                    //高さの場合
                    targetData = FindDefaultPointHeight(itemsPntList);
                }
                else if (itemType == FormCtrlItemType.Thickness)
                {
                    //厚さの場合
                    targetData = FindDefaultPointThickness(itemsPntList, xSection);
                }
                else
                {
                    //上記以外の場合
                    targetData = FindDefaultPointOther(itemsPntList);
                }

                //上記のすべての条件で見つからないときは計測順でのデフォルト
                if (targetData != null)
                {
                    return targetData;
                }
                return Util.Find(itemsPntList, 0);
            }
            return null;
        }

        private static TargetData FindDefaultPointHeight(List<TargetData> itemsPntList)
        {
            // Chooses a Height entry in two steps, skipping green entries and entries whose first
            // point has no Control flag: first the earliest entry whose first point lies at the
            // centre, then, among the candidates from FindCenterNeaerstPoint, the one whose first
            // point has the smallest absolute CLLength. Returns null when nothing qualifies,
            // leaving the fallback to the caller.
            if (itemsPntList != null)
            {
                //参照高さ（左または右で必ず参照高さのあるコード）
                foreach (TargetData itemPnt in itemsPntList)
                {
                    ComposedPoint pt = Util.Find(itemPnt.ComposedPointList, 0);
                    if ((pt != null) && pt.Control && (itemPnt.ImageID != DrawableType.FCtrlGreen))
                    {
                        if (pt.LocationType == LocationType.Center)
                        {
                            return itemPnt;
                        }
                    }
                }

                //中心から距離が近い
                List<TargetData> centerItemsPntList = null;
                centerItemsPntList = FindCenterNeaerstPoint(false, itemsPntList);

                //見つからなかった場合
                if (centerItemsPntList == null)
                {
                    // Retried with flag true when no candidate came before the first centre point;
                    // see FindCenterNeaerstPoint.
                    centerItemsPntList = FindCenterNeaerstPoint(true, itemsPntList);
                }

                // Starts from the largest distance so the first candidate always wins; the strict
                // comparison keeps the earliest of equal distances. CLLength values -3.2, 1.5 and
                // 4.0 give distances 3.2, 1.5 and 4.0, so the 1.5 entry is chosen.
                Distance CLDistanceMax = (Distance)double.MaxValue;
                TargetData EmptyItemsPnt = null;
                if (centerItemsPntList != null)
                {
                    foreach (TargetData itemPnt in centerItemsPntList)
                    {
                        ComposedPoint pt = Util.Find(itemPnt.ComposedPointList, 0);
                        if ((pt != null) && pt.Control && (itemPnt.ImageID != DrawableType.FCtrlGreen))
                        {
                            Distance DistanceX = (Distance)Math.Abs(pt.CLLength);
                            if (CLDistanceMax > DistanceX)
                            {
                                CLDistanceMax = DistanceX;
                                EmptyItemsPnt = itemPnt;
                            }
                        }
                    }
                }
                if (EmptyItemsPnt != null)
                {
                    return EmptyItemsPnt;
                }
            }
            return null;
        }

        private static List<TargetData> FindCenterNeaerstPoint(bool flag, List<TargetData> itemsPntList)
        {
            // Collects candidates among entries whose first point has the Control flag. With flag
            // false it adds each non-green entry and stops at the first centre point, after adding
            // it when non-green. With flag true nothing is added until the first centre point is
            // passed; flag then turns false and the following entries are added up to the next
            // centre point. With all points controlled, [centre green, right 1, right 2] gives
            // null with false, because the centre stops the loop first, and [right 1, right 2]
            // with true.
            List<TargetData> centerItemsPntList = null;
            foreach (TargetData itemPnt in itemsPntList)
            {
                ComposedPoint pt = Util.Find(itemPnt.ComposedPointList, 0);
                if ((pt != null) && pt.Control)
                {
                    if (itemPnt.ImageID != DrawableType.FCtrlGreen)
                    {
                        if (centerItemsPntList == null)
                        {
                            centerItemsPntList = new List<TargetData>();
                        }
                        if (!flag)
                        {
                            centerItemsPntList.Add(itemPnt);
                        }
                    }
                    if (pt.LocationType == LocationType.Center)
                    {
                        if (!flag)
                        {
                            break;
                        }
                        flag = false;
                    }
                }
            }
            return centerItemsPntList;

        }

        /// <summary>
        /// その他の場合のデフォルトの項目
        /// </summary>
        /// <param name="itemsPntList">リスト</param>
        /// <returns>デフォルトの計測項目</returns>
        private static TargetData FindDefaultPointOther(List<TargetData> itemsPntList)
        {
            // Returns the first entry that is not green, and the first entry when every entry is
            // green; an empty list gives whatever Util.Find returns for index 0.
            if (itemsPntList != null)
            {
                int index = itemsPntList.FindIndex(
                delegate (TargetData input)
                {
                    return input.ImageID != DrawableType.FCtrlGreen;
                });

                //計測されていないポイントがなかった場合は最初のポイントをセット
                if (index < 0)
                {
                    index = 0;
                }
                return Util.Find(itemsPntList, index);
            }
            return null;
        }

        /// <summary>
        /// 厚さの場合のデフォルトのポイントを取得
        /// </summary>
        /// <param name="itemsPntList"></param>
        /// <returns></returns>
        private static TargetData FindDefaultPointThickness(List<TargetData> itemsPntList, XSection xSection)
        {
            // Returns the first entry whose first point is found by ID among the section's own
            // points. Points that GetItemsPnt built from another layer were not found in that
            // list, so entries led by them are passed over. Returns null when none matches.
            if (itemsPntList != null)
            {
                if(xSection != null)
                {
                    foreach (TargetData targetData in itemsPntList)
                    {
                        ComposedPoint pt = Util.Find(targetData.ComposedPointList, 0);
                        ComposedPoint composedPoint = xSection.ComposedPoints.Find(
                        delegate (ComposedPoint input)
                        {
                            return (pt.ComposedPntID == input.ComposedPntID);
                        });
                        //同じ測点があった場合はそのポイントをセットする。なければ次のポイントをセットする
                        if(composedPoint != null)
                        {
                            return targetData;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 座標データを取得
        /// </summary>
        /// <param name="point">検査設計データ</param>
        /// <param name="pointRef">検査設計で指定されているデータ</param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SetupData(ComposedPoint point, ComposedPoint pointRef, ref FormCtrlData data)
        {
            // Fills data for a chosen point: its own point and controlled coordinate, then, when
            // pointRef is given, the partner point with its controlled and worker coordinates.
            // data.ComposedPoint and data.ComposedPointRef are emptied first and must therefore be
            // non-null; without pointRef the reference stays empty. Returns false without changes
            // when point or data is null.
            if (point != null)
            {
                if (data != null)
                {
                    //リセット
                    data.ComposedPoint.Empty();
                    data.ComposedPointRef.Empty();

                    //自身の情報をセットアップ
                    SetupToComposedPoint_FromSvy(point, data.XSectionType, data.FormCtrlControl, ref data);

                    //参照先からの情報をセットアップ
                    if (pointRef != null)
                    {
                        // The partner's worker coordinate is read with data.WorkerType, while its
                        // controlled coordinate always comes from Controled records.
                        SetupToComposedPoint_FromRef(pointRef, data.XSectionType, data.WorkerType, data.FormCtrlControl, ref data);
                    }

                    //STのコードで使う座標をセットアップ
                    FindStakeoutCoord(point, data.XSectionType, data.FormCtrlControl);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 計測を行ったポイントをセット
        /// </summary>
        /// <param name="point"></param>
        /// <param name="data"></param>
        /// <param name="xSectionType"></param>
        /// <returns></returns>
        private static bool SetupToComposedPoint_FromSvy(ComposedPoint point, FormCtrlXSectionType xSectionType, FormCtrlControl formCtrlControl, ref FormCtrlData data)
        {
            // Replaces data.ComposedPoint with a new ComposedPointEx holding the point and sets
            // CoordRec to the coordinate recorded for the point under Controled.
            if (point != null)
            {
                if (data != null)
                {
                    data.ComposedPoint = new ComposedPointEx();
                    data.ComposedPoint.SetComposedPoint(point);
                    data.CoordRec = FindMeasurePointControl(point, xSectionType, formCtrlControl);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定した測点に対する参照点を取得
        /// </summary>
        /// <param name="pointRef">参照点</param>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="formCtrlControl"></param>
        /// <param name="formCtrlData"></param>
        /// <returns>参照点があった場合はTrue 無い場合はFalseを返す</returns>
        private static bool SetupToComposedPoint_FromRef(ComposedPoint pointRef, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl, ref FormCtrlData formCtrlData)
        {
            // Same pattern for the partner point, plus CoordWorkerRef from the record of the given
            // worker type; when workerType is Controled both coordinates come from the same kind
            // of record. Returns true whenever both arguments are non-null, whether or not records
            // exist.
            if (pointRef != null)
            {
                if (formCtrlData != null)
                {
                    formCtrlData.ComposedPointRef = new ComposedPointEx();
                    formCtrlData.ComposedPointRef.SetComposedPoint(pointRef);
                    formCtrlData.CoordRecRef = FindMeasurePointControl(pointRef, xSectionType, formCtrlControl);
                    formCtrlData.CoordWorkerRef = FindMeasurePointInspect(pointRef, xSectionType, workerType, formCtrlControl);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 起工測量で計測した座標点を探す
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private static SurveyCoordinate FindMeasurePointControl(ComposedPoint point, FormCtrlXSectionType xSectionType, FormCtrlControl formCtrlControl)
        {
            // Looks up the point's record under Controled for Control and Inspect; other section
            // types skip the lookup and get an emptied coordinate. A found record's coordinate and
            // point name are copied into a new SurveyCoordinate whose height is rounded by
            // RoundSurveyCoordinateHeight; a record without SurveyCoordinate leaves the new,
            // unrounded object. A null point or control gives a new SurveyCoordinate without Empty
            // being called.
            if (point != null)
            {
                if (formCtrlControl != null)
                {
                    FormControlMeasurePoint recFormCtrlMeasurePoint = null;
                    SurveyCoordinate surveyCoordinate = new SurveyCoordinate();
                    switch (xSectionType)
                    {
                        case FormCtrlXSectionType.Control:
                        case FormCtrlXSectionType.Inspect:
                            recFormCtrlMeasurePoint = formCtrlControl.FindMeasurePointByComposedPoint(point, FormControlMeasurePoint.MeasureSectionType.Controled);
                            break;
                    }

                    if (recFormCtrlMeasurePoint != null)
                    {
                        if (recFormCtrlMeasurePoint.SurveyCoordinate != null)
                        {
                            surveyCoordinate.Coordinate = recFormCtrlMeasurePoint.SurveyCoordinate.Coordinate;
                            surveyCoordinate.PointName = recFormCtrlMeasurePoint.SurveyCoordinate.PointName;
                            surveyCoordinate = FormControlMeasurePoint.RoundSurveyCoordinateHeight(surveyCoordinate);
                        }
                    }
                    else
                    {
                        surveyCoordinate.Empty();
                    }
                    return surveyCoordinate;
                }
            }

            return new SurveyCoordinate();
        }

        /// <summary>
        /// 出来形計測で計測した座標点を探す
        /// </summary>
        /// <param name="point"></param>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="formCtrlControl"></param>
        /// <returns></returns>
        private static SurveyCoordinate FindMeasurePointInspect(ComposedPoint point, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl)
        {
            // Same as FindMeasurePointControl except that the record is looked up for the given
            // worker type instead of Controled.
            if (point != null)
            {
                if (formCtrlControl != null)
                {
                    FormControlMeasurePoint recFormCtrlMeasurePoint = null;
                    SurveyCoordinate surveyCoordinate = new SurveyCoordinate();
                    switch (xSectionType)
                    {
                        case FormCtrlXSectionType.Control:
                        case FormCtrlXSectionType.Inspect:
                            recFormCtrlMeasurePoint = formCtrlControl.FindMeasurePointByComposedPoint(point, workerType);
                            break;
                    }

                    if (recFormCtrlMeasurePoint != null)
                    {
                        if (recFormCtrlMeasurePoint.SurveyCoordinate != null)
                        {
                            surveyCoordinate.Coordinate = recFormCtrlMeasurePoint.SurveyCoordinate.Coordinate;
                            surveyCoordinate.PointName = recFormCtrlMeasurePoint.SurveyCoordinate.PointName;
                            surveyCoordinate = FormControlMeasurePoint.RoundSurveyCoordinateHeight(surveyCoordinate);

                        }
                    }
                    else
                    {
                        surveyCoordinate.Empty();
                    }
                    return surveyCoordinate;
                }
            }

            return new SurveyCoordinate() ;
        }

        private static SurveyCoordinate FindStakeoutCoord(ComposedPoint point, FormCtrlXSectionType xSectionType, FormCtrlControl formCtrlControl)
        {
            // Coordinate for staking out: in Control and User mode the point's own design
            // coordinate with its code as the name, in Inspect mode the coordinate recorded under
            // Controled; Regio and null inputs give a new SurveyCoordinate.
            if(point != null)
            {
                if(formCtrlControl != null)
                {
                    SurveyCoordinate surveyCoordinate = new SurveyCoordinate();
                    switch (xSectionType)
                    {
                        case FormCtrlXSectionType.Control:
                        case FormCtrlXSectionType.User:
                            surveyCoordinate.PointName = point.Code;
                            surveyCoordinate.Coordinate = point.Coordinate;
                            return surveyCoordinate;
                        case FormCtrlXSectionType.Inspect:
                            return FindMeasurePointControl(point, xSectionType, formCtrlControl);
                    }
                }
            }
            return new SurveyCoordinate();
        }

        /// <summary>
        /// 任意の座標データを取得
        /// </summary>
        /// <param name="cmp"></param>
        /// <param name="targetData"></param>
        /// <param name="data"></param>
        /// <param name="workerType"></param>
        /// <returns></returns>
        public static bool SetupBothData(ComposedPoint cmp, TargetData targetData, ref FormCtrlData data, FormControlMeasurePoint.MeasureSectionType workerType)
        {
            // Returns false when data, cmp or targetData is null. Unlike SetupData,
            // ComposedPointRef is not cleared, so for item types without a partner any reference
            // already on data remains. data.FormControlMeasurePoint must be non-null; its
            // coordinate is looked up with section type Control, so the lookup happens whatever
            // data.XSectionType is.
            if ((data != null)&&(cmp != null)&&(targetData != null))
            {
                //自分自身のポイントを取得
                SetupToComposedPoint_FromSvy(cmp, data.XSectionType, data.FormCtrlControl, ref data);

                //参照高さ計算用のポイント
                data.FormControlMeasurePoint.SurveyCoordinate = FindMeasurePointInspect(cmp, FormCtrlXSectionType.Control, workerType, data.FormCtrlControl);

                // Width, SlopeLength and Depth are measured between two points, so the partner is
                // set up; every other type returns true with only the own point.
                switch(data.ItemType)
                {
                    case FormCtrlItemType.Width:
                    case FormCtrlItemType.SlopeLength:
                    case FormCtrlItemType.Depth:
                        if (targetData.ComposedPointList != null)
                        {
                            int index = targetData.ComposedPointList.FindIndex(
                            delegate (ComposedPoint input)
                            {
                                return (input.ComposedPntID == cmp.ComposedPntID);
                            });

                            if (index >= 0)
                            {
                                // The partner is the second point when cmp is first and the first
                                // point otherwise: with [A, B, C] and cmp C at index 2 the partner
                                // is A. cmp missing from the list, or no partner, leads to the
                                // break and false.
                                int refIndex = (index == 0) ? 1 : 0;
                                ComposedPoint pntRef = Util.Find(targetData.ComposedPointList, refIndex);
                                if (pntRef != null)
                                {
                                    return SetupToComposedPoint_FromRef(pntRef, data.XSectionType, data.WorkerType, data.FormCtrlControl, ref data);
                                }
                            }
                        }
                        break;
                    default:
                        return true;

                }
            }
            return false;
        }


        /// <summary>
        /// セットした厚さの計測点の確認
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pntList"></param>
        /// <returns>計測OKならTrue</returns>
        public async static Task<AsyncData> CheckInputDataThickness(FormCtrlData data, List<ComposedPoint> pntList, bool isMeasurePtCheck = false)
        {
            // Result starts true, so any item type other than Thickness passes unchanged; data
            // must be non-null because ItemType is read first. For Thickness the point must belong
            // to the section and be usable, which can show a warning, and then the partner is set
            // up, which can ask the user a question.
            AsyncData asyncData = new AsyncData(data);

            if (data.ItemType == FormCtrlItemType.Thickness)
            {
                //厚さの場合は検測計測の場合（同じ断面）のみ計測可
                if (!CheckThickness(data.ComposedPoint.GetComposedPoint(), data.XSection, data.XSectionType, data.WorkerType, data.FormCtrlControl))
                {
                    asyncData.Result = false;
                    return asyncData;
                }

                //参照高さ計算用のポイント
                FormCtrlData randomDtata = await CheckThicknessRefComposedPoint(data, pntList, isMeasurePtCheck);
                // The returned FormCtrlData replaces the one in the result;
                // CheckThicknessRefComposedPoint returns the data it received.
                if (randomDtata != null)
                {
                    asyncData.FormCtrlData = randomDtata;
                }
                else
                {
                    asyncData.Result = false;
                    return asyncData;
                }
            }
            return asyncData;
        }

        /// <summary>
        /// 厚さの対応するコードのチェック
        /// </summary>
        /// <param name="point"></param>
        /// <param name="xSection"></param>
        /// <param name="xSectionType"></param>
        /// <param name="workerType"></param>
        /// <param name="formCtrlControl"></param>
        /// <returns></returns>
        private static bool CheckThickness(ComposedPoint point, XSection xSection, FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl)
        {
            // The point chosen for Thickness must be one of the section's own points by ID,
            // otherwise the different-section warning is shown; in Inspect mode it must also pass
            // ChkXSectionComposedSelectPnt, otherwise the no-measure-data warning is shown. The
            // message boxes are shown here, so a false result has already informed the user. Null
            // inputs give false without a message.
            if (point != null)
            {
                if (xSection != null)
                {
                    if (formCtrlControl != null)
                    {
                        ComposedPoint composedPoint = ChkXSectionComposedPnt(point.ComposedPntID, xSection.ComposedPoints);
                        if (composedPoint == null)
                        {
                            MesBox.ShowWarning(ResourcesTM.SurveyFormCtrlMessage_DifferentXSectType);
                            return false;
                        }
                        else
                        {
                            if (xSectionType == FormCtrlXSectionType.Inspect)
                            {
                                if (!ChkXSectionComposedSelectPnt(xSectionType, workerType, formCtrlControl, composedPoint))
                                {
                                    MesBox.ShowWarning(ResourcesTM.SurveyFormCtrlMessage_NoMeasureData);
                                    return false;
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 厚さ計算に必要な参照先の座標を取得
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pntList"></param>
        private async static Task<FormCtrlData> CheckThicknessRefComposedPoint(FormCtrlData data, List<ComposedPoint> pntList, bool isMeasurePtCheck = false)
        {
            // Sets up the thickness partner and, in one case, lets the user switch its worker
            // coordinate to the controlled record: the question is asked only when
            // IsMeasuredCoordWorkerRefBySupervisor rejects the worker coordinate, the partner has
            // a controlled 2D coordinate and the chosen point lies above the partner. A yes runs
            // the setup again with Controled, so CoordWorkerRef then holds the controlled
            // coordinate.
            if (data != null)
            {
                if (pntList != null)
                {
                    ComposedPoint pnt = data.ComposedPoint.GetComposedPoint();
                    ComposedPoint pntRef = null;
                    // bValid is true when the chosen point is higher than its partner; pntRef is
                    // filled even when it is false.
                    bool bValid = GetThicknessRefComposedPoint(pntList, pnt, ref pntRef);
                    // pntRef stays null when no partner point is found, so the reference data is
                    // only set up when a real partner exists.
                    if (pntRef != null)
                    {
                        SetupToComposedPoint_FromRef(pntRef, data.XSectionType, data.WorkerType, data.FormCtrlControl, ref data);

                        if (!IsMeasuredCoordWorkerRefBySupervisor(data.XSectionType, data.ItemType, data.CoordWorkerRef))
                        {
                            // 計測変更の場合は正しいかどうかのチェックをしなくていい
                            if (isMeasurePtCheck && data.FormControlMeasurePoint.SurveyCoordinate.IsEmpty())
                            {
                                //コードからの高さ取得に失敗した場合（編点の可能性がある場合）、管理点から取得した計測値を採用
                                return data;
                            }

                            // Chosen point Z 10.30 and partner Z 10.05 give bValid true, so with a
                            // controlled 2D partner coordinate the question is asked; with the
                            // heights swapped it is not.
                            if ((data.CoordRecRef.IsExist2D()) && (bValid))
                            {
                                if (await MesBox.ShowQuestionAsync(ResourcesTM.SurveyFormCtrlMessage_SelectControledData))
                                {
                                    SetupToComposedPoint_FromRef(pntRef, data.XSectionType, FormControlMeasurePoint.MeasureSectionType.Controled, data.FormCtrlControl, ref data);
                                }
                            }
                        }
                    }
                }
            }

            // The same object that came in, whether or not a partner was set.
            return data;
        }

        /// <summary>
        /// 厚さ計算する時の参照先の測点を取得
        /// </summary>
        /// <param name="pntList"></param>
        /// <param name="cmp"></param>
        /// <param name="pntRef"></param>
        /// <returns></returns>
        private static bool GetThicknessRefComposedPoint(List<ComposedPoint> pntList, ComposedPoint cmp, ref ComposedPoint pntRef)
        {
            //厚さを計測中２点以上ある時は、参照先ポイントは決める
            if (pntList != null)
            {
                // Needs at least two points and cmp in the list; index 0 pairs with index 1 and
                // any other index with index 0, as in SetupBothData. True only when cmp lies
                // higher than the partner: Z 5.00 against 5.40 gives -0.40 and false, with pntRef
                // still set, and equal heights also give false. pntRef is left untouched when
                // there are fewer than two points or cmp is missing.
                if (pntList.Count >= 2)
                {
                    int index = pntList.FindIndex(
                    delegate (ComposedPoint input)
                    {
                        return (input.ComposedPntID == cmp.ComposedPntID);
                    });
                    if (index >= 0)
                    {
                        int refIndex = (index == 0) ? 1 : 0;
                        pntRef = Util.Find(pntList, refIndex);

                        if (pntRef != null)
                        {
                            Distance DistanceZ = cmp.Coordinate.Z - pntRef.Coordinate.Z;
                            //下線
                            if (DistanceZ > 0)
                            {
                                return true;
                            }
                            //上線
                            else
                            {
                                return false;
                            }

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 出来形計測から参照出来形情報を取得
        /// 注）計測OK前に判定すること
        /// </summary>
        /// <param name="xSectionType"></param>
        /// <param name="itemType"></param>
        /// <param name="coordWorkerRef"></param>
        /// <returns></returns>
        public static bool IsMeasuredCoordWorkerRefBySupervisor(FormCtrlXSectionType xSectionType, FormCtrlItemType itemType, SurveyCoordinate coordWorkerRef)
        {
            // 「出来形計測の参照情報から取得する」かつ、「厚さの場合」 かつ、「情報がない場合」
            if(xSectionType == FormCtrlXSectionType.Inspect && itemType == FormCtrlItemType.Thickness && coordWorkerRef != null && coordWorkerRef.IsEmpty())
            {
                // False only in this one case; a null coordinate, any other item type or any other
                // section type gives true.
                return false;
            }

            return true;
        }

        /// <summary>
        /// タイトルを取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns>タイトル</returns>
        public static string GetViewTitle(FormCtrlXSectionType type)
        {
            // The alias members share values with Control, Inspect and User and get their titles;
            // Regio falls to the default, the same title as Control.
            switch(type)
            {
                case FormCtrlXSectionType.Control:
                    return ResourcesTM.MainMenu_Survey_FormCtrl;
                case FormCtrlXSectionType.Inspect:
                    return ResourcesTM.SurveyFormCtrl_InspectorCheck;
                case FormCtrlXSectionType.User:
                    return ResourcesTM.SurveyFormCtrl_User;
                default:
                    return ResourcesTM.MainMenu_Survey_FormCtrl;
            }
        }

        /// <summary>
        /// 最初に選択されたタグボタンに表示される座標情報を取得
        /// </summary>
        /// <param name="ctrlItem">選択された項目名</param>
        /// <param name="itemsPntList">選択された測点情報</param>
        /// <returns></returns>
        public FindData FindDefaultData(FormCtrlItemType itemType, TargetData ctrlItem, List<TargetData> itemsPntList)
        {
            // Width and SlopeLength use variant A, which can point to a further entry through
            // CtrlItem; every other type uses variant B with CtrlItem null. Returns null only when
            // ctrlItem or itemsPntList is null.
            if (itemsPntList != null)
            {
                if (ctrlItem != null)
                {
                    if (itemsPntList != null)
                    {
                        TargetData svyPoint = null;
                        TargetData nextCtrlItem = null;
                        switch(itemType)
                        {
                            case FormCtrlItemType.Width:
                            case FormCtrlItemType.SlopeLength:
                                return new FindData(FindDefaultPointA(ctrlItem, itemsPntList, ref svyPoint, ref nextCtrlItem), svyPoint, nextCtrlItem);
                            default:
                                return new FindData(FindDefaultPointB(ctrlItem, itemsPntList, ref svyPoint), svyPoint, null);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 最初に選択されたタグボタンに表示される座標情報を取得
        /// </summary>
        /// <param name="ctrlItem">選択された項目名</param>
        /// <param name="itemsPntList">選択された測点情報</param>
        /// <param name="svyPoint">選択された座標</param>
        /// <returns>結果</returns>
        private static bool FindDefaultPointA(TargetData ctrlItem, List<TargetData> itemsPntList, ref TargetData svyPoint, ref TargetData nextCtrlItem)
        {
            // Looks for an unmeasured point in the entry with the same target ID as ctrlItem; when
            // it has one, svyPoint becomes a one-point entry for its first point whose
            // MeasuredFormCtrl flag is clear. Otherwise the first entry in the list with such a
            // point is returned through nextCtrlItem and svyPoint stays as passed in. False means
            // no entry has an unmeasured point.
            TargetData targetData = FindUnmeasuredTargetDataA(ctrlItem, itemsPntList);
            if (targetData == null)
            {
                TargetData nextctrlItem = FindUnmeasuredCtrlItem(itemsPntList);
                if (nextctrlItem != null)
                {
                    nextCtrlItem = nextctrlItem;
                    return true;
                }
            }
            else
            {
                ComposedPoint pnt = targetData.ComposedPointList.Find(
                delegate (ComposedPoint input)
                {
                    return (input.MeasuredFormCtrl == false);
                });

                svyPoint = new TargetData(targetData.FormCtrlTarget, pnt);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 最初に選択されたタグボタンに表示される座標情報を取得
        /// </summary>
        /// <param name="ctrlItem">選択された項目名</param>
        /// <param name="itemsPntList">選択された測点情報</param>
        /// <param name="svyPoint">選択された座標</param>
        /// <returns>結果</returns>
        private static bool FindDefaultPointB(TargetData ctrlItem, List<TargetData> itemsPntList, ref TargetData svyPoint)
        {
            // Matches ctrlItem by the ID of its first point rather than by target, then falls back
            // to the first entry with an unmeasured point and then to the first entry at all, so
            // false only when the list yields no first element.
            TargetData target = FindUnmeasuredTargetDataB(ctrlItem, itemsPntList);
            if (target == null)
            {
                TargetData ctrlItem2 = FindUnmeasuredCtrlItem(itemsPntList);
                if (ctrlItem2 != null)
                {
                    svyPoint = ctrlItem2;
                    return true;
                }

                TargetData svyPnt = Util.Find(itemsPntList, 0);
                if (svyPnt != null)
                {
                    svyPoint = svyPnt;
                    return true;
                }
            }
            else
            {
                svyPoint = target;
                return true;
            }
            return false;
        }

        private static TargetData FindUnmeasuredTargetDataA(TargetData ctrlItem, List<TargetData> itemsPntList)
        {
            // The lambda reads FormCtrlTarget of every entry and of ctrlItem, so those must be
            // non-null; no match gives null through FindUnmeasuredTargetData.
            if (itemsPntList != null)
            {
                if (ctrlItem != null)
                {
                    TargetData targetList = itemsPntList.Find(
                    delegate (TargetData input)
                    {
                        return (input.FormCtrlTarget.FormCtrlTargetID == ctrlItem.FormCtrlTarget.FormCtrlTargetID);
                    });
                    return FindUnmeasuredTargetData(targetList);
                }
            }
            return null;
        }

        private static TargetData FindUnmeasuredTargetDataB(TargetData ctrlItem, List<TargetData> itemsPntList)
        {
            // Compares first points by index, so ctrlItem and every entry checked need at least
            // one point.
            if (itemsPntList != null)
            {
                TargetData targetListCtrlItem = itemsPntList.Find(
                delegate (TargetData input)
                {
                    return (input.ComposedPointList[0].ComposedPntID == ctrlItem.ComposedPointList[0].ComposedPntID);
                });

                if (targetListCtrlItem != null)
                {
                    return FindUnmeasuredTargetData(targetListCtrlItem);
                }
            }
            return null;
        }

        private static TargetData FindUnmeasuredCtrlItem(List<TargetData> itemsPntList)
        {
            // First entry in list order that still has an unmeasured point, or null.
            if (itemsPntList != null)
            {
                foreach (TargetData cmp in itemsPntList)
                {
                    TargetData targetData = FindUnmeasuredTargetData(cmp);
                    if (targetData != null)
                    {
                        return targetData;
                    }
                }
            }
            return null;
        }

        private static TargetData FindUnmeasuredTargetData(TargetData item)
        {
            // Unmeasured here means the MeasuredFormCtrl flag is clear, whatever the worker type,
            // unlike CheckMeasuredByComposedPoint. Returns the entry itself, not a copy.
            if (item != null)
            {
                if (item.ComposedPointList.Find(
                delegate (ComposedPoint input)
                {
                    return (input.MeasuredFormCtrl == false);
                }) != null)
                {
                    //　計測するコードが見つかった時。計測するコードが リスト内に見つから無いならば次に移る。
                    return item;
                }
            }
            return null;
        }


        #region 測点管理のデータ
        /// <summary>
        /// 計測したかどうか
        /// </summary>
        /// <param name="composedPoint">cmp</param>
        /// <param name="workerType">計測中かどうかの情報（起工測量か出来形計測）</param>
        /// <param name="formCtrlControl">formCtrlControl</param>
        /// <returns>計測したのならTrue  計測していなかったならFalse</returns>
        private static bool CheckMeasuredByComposedPoint(ComposedPoint composedPoint, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlControl formCtrlControl)
        {
            // For Controled the flag set in SetSelectedXSectionMain is the answer; for every other
            // worker type FormCtrlControl decides, and a missing control or point gives false.
            if (composedPoint != null)
            {
                if (workerType == FormControlMeasurePoint.MeasureSectionType.Controled)
                {
                    return composedPoint.MeasuredFormCtrl;
                }
                else
                {
                    if (formCtrlControl != null)
                    {
                        return formCtrlControl.CheckMeasuredByComposedPoint(composedPoint, workerType);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ポイントが選択できるか
        /// </summary>
        /// <param name="composedPoint"></param>
        /// <returns></returns>
        private static bool CheckSelectablePoint(ComposedPoint composedPoint, FormCtrlXSectionType xSectionType)
        {
            // Control mode needs the point's Control flag, User mode accepts every point, Inspect
            // mode needs the MeasuredFormCtrl flag; Regio and a null point give false.
            if (composedPoint != null)
            {
                switch(xSectionType)
                {
                    case FormCtrlXSectionType.Control:
                        if(composedPoint.Control)
                        {
                            return true;
                        }
                        break;
                    case FormCtrlXSectionType.User:
                        return true;
                    case FormCtrlXSectionType.Inspect:
                        if(composedPoint.MeasuredFormCtrl)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }
        #endregion
        #endregion
        #region クラス
        /// <summary>
        /// Result of FindDefaultData: the helper's success flag, the point to show and, for Width
        /// and SlopeLength only, the next entry to move to.
        /// </summary>
        public class FindData
        {
            public FindData(bool result, TargetData svyPoint, TargetData ctrlItem)
            {
                Result = result;
                SvyPoint = svyPoint;
                CtrlItem = ctrlItem;
            }
            public bool Result { get; private set; }
            public TargetData SvyPoint { get; private set; }
            public TargetData CtrlItem { get; private set; }
        }
        /// <summary>
        /// Result of CheckInputDataThickness; the public constructor starts Result as true, so
        /// callers set it false only on a failing check.
        /// </summary>
        public class AsyncData
        {
            AsyncData()
            {
            }
            public AsyncData(FormCtrlData formCtrlData)
            {
                FormCtrlData = formCtrlData;
                Result = true;
            }
            public FormCtrlData FormCtrlData { get; set; }
            public bool Result { get; set; }
        }

        /// <summary>
        /// One tag button: the icon and the item type, where -1 marks the whole-section entry.
        /// </summary>
        public class ItemTypeData
        {
            public ItemTypeData(BitmapFrame image, FormCtrlItemType itemType)
            {
                Image = image;
                FormCtrlItemType = itemType;
            }
            public BitmapFrame Image { get; private set; }
            public FormCtrlItemType FormCtrlItemType { get; private set; }
        }

        /// <summary>
        /// A target with its composed points, plus the icon fields set by SetCtlItems and
        /// GetTargetDatasListMain.
        /// </summary>
        public class TargetData
        {
            public TargetData(FormCtrlTarget target, ComposedPoint composedPoint)
            {
                FormCtrlTarget = target;

                ComposedPointList = new List<ComposedPoint>();
                ComposedPointList.Add(composedPoint);
            }
            /// <summary>
            /// Used for the -1 and TwoPoint entries: a new FormCtrlTarget on which only ControlItem
            /// is set here.
            /// </summary>
            public TargetData(FormCtrlItemType itemType, ComposedPoint composedPoint)
            {
                FormCtrlTarget = new FormCtrlTarget();
                FormCtrlTarget.ControlItem = itemType;

                ComposedPointList = new List<ComposedPoint>();
                ComposedPointList.Add(composedPoint);
            }
            /// <summary>
            /// Keeps the given list object itself rather than a copy.
            /// </summary>
            public TargetData(FormCtrlTarget target, List<ComposedPoint> pntList)
            {
                FormCtrlTarget = target;

                ComposedPointList = pntList;
            }

            /// <summary>
            /// ImageChangeSetNum
            /// </summary>
            public BitmapFrame Image { get; set; }

            /// <summary>
            /// ImageChangeSetNum
            /// </summary>
            public DrawableType ImageID { get; set; }

            /// <summary>
            /// レコード
            /// </summary>
            public FormCtrlTarget FormCtrlTarget { get; private set; }

            /// <summary>
            /// 对应点情报一覧
            /// </summary>
            public List<ComposedPoint> ComposedPointList { get; private set; }
        }

        /// <summary>
        /// RoadPlan, CrossSection and None reuse the values of Control, Inspect and User, so at run
        /// time they cannot be told apart from those members and every switch in this class treats
        /// them the same; Regio has its own value and falls to the default branches.
        /// </summary>
        public enum FormCtrlXSectionType
        {
            Control,
            User,
            Inspect,
            Regio,
            RoadPlan = Control,
            CrossSection = Inspect,
            None = User,
        }
        #endregion

    }
}
