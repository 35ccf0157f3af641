/*
 * Shows every coordinate point in a selectable list and marks the ones chosen for stakeout. It
 * reads the stakeout records and the display mode when the view starts, then uses them to set each
 * row's icon and text and to choose which rows show and in what order. A row's icon depends on
 * whether its point has been measured. For a measured point, it also depends on whether the
 * measured position is within the stored XY tolerance of its design point. The static helpers are
 * `internal`, and the map view reuses them so both views judge points the same way.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class StakeoutCoordPointSelectListView : CoordSelectListAllView
    {
        /// <summary>
        /// `StakeoutCoordList` is an alias with the same value as `StakeoutList`, so either name
        /// matches the same menu selection.
        /// </summary>
        public enum OptionMenuItem { StakeoutList = 10, StakeoutCoordList = StakeoutList }
        /// <summary>
        /// Holds the stakeout settings; the tolerance used by `CaldStakeoutError` is read from here
        /// after `Read()` runs in `OnInitialzeView`.
        /// </summary>
        private StakeoutPrmIO StakeoutPrmIO { get; set; } = new StakeoutPrmIO();

        public StakeoutCoordPointSelectListView(DataCenter dataCenter) : base(dataCenter)
        {
        }
        /// <summary>
        /// Stakeout records loaded from the database, matched to list rows by `CoordID`; it stays
        /// null until `OnInitialzeView` runs, and the `?.` lookups below then treat every row as
        /// having no record.
        /// </summary>
        List<DbSoCoordItemInfo> SoCoordItemInfoList { get; set; }
        Use_StakeoutType UseStakeoutType { get; set; }

        /// <summary>
        /// オプションメニューに器械点設定を出すか（TS のとき）
        /// </summary>
        public bool UseStationSetupOptionMenu { get; set; }

        /// <summary>
        /// The base menu entries come first, then the station setup entry when enabled, then the
        /// stakeout list entry, so the menu order follows the order of these calls.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var datas = base.OptionMenuDatas;
                if (UseStationSetupOptionMenu)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.MainMenu_StationSetup, BaseCoordSelectListView.OptionMenuItem.StnSetup, ref datas);
                }
                SelectItemData.AddMenuItem(Properties.Resources.StakeoutCoordListMenuItem_StakeoutList, OptionMenuItem.StakeoutList, ref datas);
                return datas;
            }
        }

        /// <summary>
        /// The records, the display mode and the settings are loaded before the base call, because
        /// the overrides below read these members once the base class starts building rows.
        /// </summary>
        public override void OnInitialzeView()
        {
            SoCoordItemInfoList = DbSoCoordItemInfo.SearchDB(DataCenter.DBConnection);
            UseStakeoutType = GetUseStakeoutType();
            StakeoutPrmIO.Read();
            base.OnInitialzeView();
        }

        /// <summary>
        /// Builds the row from the base class, then looks up the row's stakeout record; a row with
        /// no matching record keeps the base image unchanged.
        /// </summary>
        protected override ViewObject CoordinateListAllToViewObject(
            CoordinateAllList coordData, CoordinateResources prm, CoordinateControlList listAll)
        {
            var vo = base.CoordinateListAllToViewObject(coordData, prm, listAll);
            if (vo != null)
            {
                var item = SoCoordItemInfoList?.Find((input) => input.CoordID == coordData.CoordBase.CoordID);
                var soCoordInfo = new CoordSOInfo(item);

                if (item != null)
                {
                    ChangeCheckedStateMain(UseStakeoutType, soCoordInfo, listAll, StakeoutPrmIO, ref vo);
                }
            }
            return vo;
        }

        /// <summary>
        /// The image is replaced only for checked points whose measured state matches the display
        /// mode. In every other case the row keeps the image the base class already gave it.
        /// </summary>
        private static void ChangeCheckedStateMain(Use_StakeoutType type, CoordSOInfo coordSOInfo, CoordinateControlList listAll, StakeoutPrmIO stakeoutPrmIO, ref ViewObject data)
        {
            if (coordSOInfo != null)
            {
                var icon = DrawableType.PointRed;
                if (coordSOInfo.Measured)
                {
                    switch (type)
                    {
                        case Use_StakeoutType.All:
                        case Use_StakeoutType.StakeoutPointAll:
                        case Use_StakeoutType.StakeoutPointMeasured:
                            if (coordSOInfo.Checked)
                            {
                                // `null` (a point is missing, or there are no settings), `true`
                                // (within tolerance) or `false` is passed through to `GetIconOn`,
                                // which chooses the icon for that result.
                                var mm = CaldStakeoutError(coordSOInfo, listAll, stakeoutPrmIO);
                                icon = StakeoutTools.GetIconOn(mm);
                                data.Image = AppResources.GetImage(icon);
                            }
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    switch (type)
                    {
                        case Use_StakeoutType.All:
                        case Use_StakeoutType.StakeoutPointAll:
                        case Use_StakeoutType.StakeoutPointNotMeasured:
                            if (coordSOInfo.Checked)
                            {
                                // Checked points that are not yet measured all get the same icon;
                                // no tolerance check is done because there is no measured position
                                // to compare.
                                icon = StakeoutTools.GetIconOff();
                                data.Image = AppResources.GetImage(icon);
                            }
                            break;

                        case Use_StakeoutType.StakeoutPointMeasured:
                            break;
                    }
                }
            }
        }

        protected override string ToStringCoordinate(CoordinateAllList coordData, CoordinateResources prm)
        {
            return ToStringCoordinate(SoCoordItemInfoList, coordData, prm);
        }

        protected override List<CoordinateAllList> OnSortDBCoordinateAllList(SortItemData sortItem, CoordSelectModule.Type searchPointType,
            List<CoordinateAllList> list)
        {
            return SortDBCoordinateAllList(sortItem, UseStakeoutType, SoCoordItemInfoList, list);
        }

        /// <summary>
        /// Appends a completed or not-completed line only for checked points; `flag` adds the
        /// point-type line after it. A point without a record gets only the base text.
        /// </summary>
        internal static string ToStringCoordinate(
            List<DbSoCoordItemInfo> soCoordItemInfoList, CoordinateAllList coordData, CoordinateResources prm,
            bool flag = false)
        {
            string stakeout = BaseCoordSelectListView.GetStringCoordinate(coordData, prm);
            var item = soCoordItemInfoList?.Find((input) => input.CoordID == coordData.CoordBase.CoordID);
            if (item != null && item.Checked)
            {
                var usMessage = item.Measured ? Properties.Resources.CommonDetail_StakeoutCompleted : Properties.Resources.CommonDetail_StakeoutUnComplet;
                stakeout += string.Format("{0}{1}", System.Environment.NewLine, usMessage);
            }
            if (flag)
            {
                stakeout += string.Format("{0}{1}", System.Environment.NewLine, BaseCoordSelectListView.GetStringPointType(coordData.CoordBase));
            }
            return stakeout;
        }

        /// <summary>
        /// Puts the stakeout points in front of the rest. For example, with input [A, B, C], where
        /// A and C are checked and only C is measured, mode `All` gives [A, C, B].
        /// `StakeoutPointAll` gives [A, C]. `StakeoutPointMeasured` gives [C], and
        /// `StakeoutPointNotMeasured` gives [A]. Any other mode adds nothing and returns an empty
        /// list. A null record list returns the input unchanged.
        /// </summary>
        internal static List<CoordinateAllList> SortDBCoordinateAllList(SortItemData sortItem, Use_StakeoutType type, List<DbSoCoordItemInfo> soCoordItemInfoList,
            List<CoordinateAllList> list)
        {
            if (soCoordItemInfoList != null)
            {
                var stakeFindList = new List<CoordinateAllList>();
                var stakeList = new List<CoordinateAllList>();
                var targetList = new List<CoordinateAllList>();

                foreach (var item in list)
                {
                    switch (type)
                    {
                        case Use_StakeoutType.All:
                        case Use_StakeoutType.StakeoutPointAll:
                            if (soCoordItemInfoList.Find((input) => input.CoordID == item.CoordBase.CoordID && input.Checked) != null)
                            {
                                stakeFindList.Add(item);
                            }
                            break;
                        case Use_StakeoutType.StakeoutPointMeasured:
                            if (soCoordItemInfoList.Find((input) => input.CoordID == item.CoordBase.CoordID && input.Checked && input.Measured) != null)
                            {
                                stakeFindList.Add(item);
                            }
                            break;
                        case Use_StakeoutType.StakeoutPointNotMeasured:
                            if (soCoordItemInfoList.Find((input) => input.CoordID == item.CoordBase.CoordID && input.Checked && !input.Measured) != null)
                            {
                                stakeFindList.Add(item);
                            }
                            break;
                    }
                }
                stakeList.AddRange(stakeFindList);
                SortCoodinateAllList(sortItem, soCoordItemInfoList, ref stakeList);
                targetList.AddRange(stakeList);
                // Only the `All` mode appends the unchecked or non-matching points, in their
                // original order, after the sorted stakeout points.
                if (type == Use_StakeoutType.All)
                {
                    foreach (var item in list)
                    {
                        if (stakeList.Find((input) => input.CoordBase.CoordID == item.CoordBase.CoordID) == null)
                        {
                            targetList.Add(item);
                        }
                    }
                }
                return targetList;
            }
            else
            {
                return list;
            }
        }

        /// <summary>
        /// Rebuilds `stakeList` with unmeasured points first and measured points second. An entry
        /// without a stakeout record is dropped. Within each group, the order is either by stakeout
        /// ID or as given.
        /// </summary>
        private static void SortCoodinateAllList(SortItemData sortItem, List<DbSoCoordItemInfo> soCoordItemInfoList, ref List<CoordinateAllList> stakeList)
        {
            List<CoordinateAllList> tempList = new List<CoordinateAllList>();

            if (sortItem.SortType == Sort_Type.Asc_Desc)
            {
                // This sorts the caller's record list in place. When it is called from the list
                // view, that is the shared `SoCoordItemInfoList`, so later lookups see the new
                // order. For example, B (SO 1, unmeasured), A (SO 3, measured) and C (no SO,
                // unmeasured) in ascending order give [B, C, A].
                soCoordItemInfoList.Sort((input_a, input_b) => SortDbSoCoordItemInfo(input_a, input_b, sortItem.SortOrder));
                foreach (var item in soCoordItemInfoList)
                {
                    var coordItem = stakeList.Find((input) => input.CoordBase.CoordID == item.CoordID);
                    if (coordItem != null)
                    {
                        if (!item.Measured)
                        {
                            tempList.Add(coordItem);
                        }
                    }
                }
                foreach (var item in soCoordItemInfoList)
                {
                    var coordItem = stakeList.Find((input) => input.CoordBase.CoordID == item.CoordID);
                    if (coordItem != null)
                    {
                        if (item.Measured)
                        {
                            tempList.Add(coordItem);
                        }
                    }
                }
            }
            else
            {
                // Other sort types keep the order `stakeList` already has and only split it into
                // the unmeasured group followed by the measured group.
                foreach (var item in stakeList)
                {
                    var soCoordItem = soCoordItemInfoList.Find((input) => input.CoordID == item.CoordBase.CoordID);
                    if (soCoordItem != null)
                    {
                        if (!soCoordItem.Measured)
                        {
                            tempList.Add(item);
                        }
                    }
                }
                foreach (var item in stakeList)
                {
                    var soCoordItem = soCoordItemInfoList.Find((input) => input.CoordID == item.CoordBase.CoordID);
                    if (soCoordItem != null)
                    {
                        if (soCoordItem.Measured)
                        {
                            tempList.Add(item);
                        }
                    }
                }
            }

            stakeList.Clear();
            stakeList.AddRange(tempList);
        }

        /// <summary>
        /// A missing `SO_ID` counts as 1,000,000, so records without one go last in ascending order
        /// and first in descending order; only the sign of the difference is used.
        /// </summary>
        private static int SortDbSoCoordItemInfo(DbSoCoordItemInfo a, DbSoCoordItemInfo b, Sort_Order sort_Order)
        {
            var ap = a.SO_ID ?? 1000_000;
            var ap1 = b.SO_ID ?? 1000_000;
            if (sort_Order == Sort_Order.Asc)
            {
                return ap - ap1;
            }
            else
            {
                return ap1 - ap;
            }
        }

        /// <summary>
        /// Reads the mode saved with the all-point sort settings, so both the list and the map
        /// follow the same stored choice.
        /// </summary>
        internal static Use_StakeoutType GetUseStakeoutType()
        {
            var sortItemData = new SortItemData();
            sortItemData.ReadSortAttribute(CoordSelectModule.Type.AllPoint);
            return sortItemData.UseStakeoutType;
        }

        /// <summary>
        /// Compares the measured point (`CoordID`) with its design point (`SO_ID`). Each axis is
        /// checked against `ToleranceXY` on its own; the planar distance is not used. For example,
        /// N off by 0.004 and E by 0.006 with a tolerance of 0.005 gives `false`.
        /// </summary>
        internal static bool? CaldStakeoutError(CoordSOInfo coordSOInfo, CoordinateControlList listAll, StakeoutPrmIO stakeoutPrmIO)
        {
            if (coordSOInfo != null && listAll != null)
            {
                var ent2 = Find(listAll, coordSOInfo.CoordID);
                // `SO_ID.Value` requires a record that has an SO ID; on a null `SO_ID` it throws
                // `InvalidOperationException` rather than returning null.
                var ent1 = Find(listAll, coordSOInfo.SO_ID.Value);
                if (ent1 != null && ent2 != null && stakeoutPrmIO != null)
                {
                    var nOffset = System.Math.Abs(ent1.CoordValue.N - ent2.CoordValue.N);
                    var eOffset = System.Math.Abs(ent1.CoordValue.E - ent2.CoordValue.E);
                    return nOffset <= stakeoutPrmIO.ToleranceXY && eOffset <= stakeoutPrmIO.ToleranceXY;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the point lists in a fixed order and returns the first entry with that ID, or
        /// null when no list has it.
        /// </summary>
        private static DbCoordBase Find(CoordinateControlList listAll, int id)
        {
            var itemBM = listAll.ListBM.Find((input) => input.CoordID == id);
            if (itemBM != null)
            {
                return itemBM;
            }
            var itemCC = listAll.ListCC.Find((input) => input.CoordID == id);
            if (itemCC != null)
            {
                return itemCC;
            }
            var itemCP = listAll.ListCP.Find((input) => input.CoordID == id);
            if (itemCP != null)
            {
                return itemCP;
            }
            var itemEM = listAll.ListEM.Find((input) => input.CoordID == id);
            if (itemEM != null)
            {
                return itemEM;
            }
            var itemIP = listAll.ListIP.Find((input) => input.CoordID == id);
            if (itemIP != null)
            {
                return itemIP;
            }
            var itemMid = listAll.ListMid.Find((input) => input.CoordID == id);
            if (itemMid != null)
            {
                return itemMid;
            }
            var itemSS = listAll.ListSS.Find((input) => input.CoordID == id);
            if (itemSS != null)
            {
                return itemSS;
            }
            var itemUDF = listAll.ListUDF.Find((input) => input.CoordID == id);
            if (itemUDF != null)
            {
                return itemUDF;
            }
            var itemUVSS = listAll.ListUVSS.Find((input) => input.CoordID == id);
            if (itemUVSS != null)
            {
                return itemUVSS;
            }
            return null;
        }
    }
}
