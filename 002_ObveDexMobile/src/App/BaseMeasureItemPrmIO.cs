/*
 * Stores the layout of the measurement display for each mode as pages of four item slots. Each
 * slot is saved as an integer code under a settings key for its mode and page, and each page also
 * has a visibility flag. Reads use ReadItems to fetch every slot of the requested pages into one
 * flat list in page-then-slot order. GetItemPage then slices that list back into MeasureItemPrm
 * pages, and GetRegVisible attaches each page's flag. Writes flatten the pages back into a flat
 * list, store visibility first and then every slot code through WriteMain, and defaults come from
 * per-mode tables written through the same path.
 */
using System;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.MeasureDataTool;
using System.Collections.Generic;
using System.Linq;

namespace ObveDex.Mobile.App
{
    public abstract class BaseMeasureItemPrmIO
    {
        /// <summary>
        /// Slots per page. A slot's index in the flat list is page * MaxPageItems + slot, so page 1
        /// slot 2 is index 6. Reading, slicing and writing all rely on this stride.
        /// </summary>
        private static int MaxPageItems = 4;

        /// <summary>
        /// Selects both the settings key prefix (GetRegKeyDiff) and the default table
        /// (GetDefaultValue). TSMode has its own defaults, Stakeout shares the Normal defaults, and
        /// StakeoutGNSS shares the NormalGNSS defaults, while each mode still has its own key.
        /// </summary>
        public enum ModeType
        {
            Normal = 0,
            TSMode,
            Stakeout,

            NormalGNSS,
            StakeoutGNSS,
        }

        /// <summary>
        /// Number of pages the subclass handles; the parameterless SetDefaultPrm uses it as the
        /// page count.
        /// </summary>
        protected abstract int TotalItems { get; }

        /// <summary>
        /// Subclass entry points; the GNSS subclass builds them on the ReadPrm, ReadPrmSingle and
        /// WritePrm helpers below.
        /// </summary>
        public abstract bool Read(ModeType typeVisible);
        public abstract bool Write();
        public abstract MeasureItemPrm ReadPrm(int page, ModeType typeVisible);

        public BaseMeasureItemPrmIO()
        {
            this.MeasureItems = new List<MeasureItemPrm>();
        }

        /// <summary>
        /// Pages held in memory between Read and Write. It starts empty, and a successful Read in
        /// the GNSS subclass replaces it rather than merging into it.
        /// </summary>
        public List<MeasureItemPrm> MeasureItems { get; protected set; }

        /// <summary>
        /// Passed to the default tables as their flag. In the GNSS tables it switches the third
        /// slot between GeoidH and WgsHgt on page 0 and between H and h on page 1; the other tables
        /// ignore it.
        /// </summary>
        protected bool IsGNSSGeoidHeight { get; set; }


        /// <summary>
        /// Returns up to totalNum pages starting at startIndex, skipping indices outside the list
        /// and null entries. Nothing is taken unless the list holds at least totalNum items, and
        /// the result is null rather than empty when nothing is taken. Example: with Count 5,
        /// startIndex 3 and totalNum 4, indices 3 to 6 are tried and the items at 3 and 4 are
        /// returned.
        /// </summary>
        protected static List<MeasureItemPrm> GetMeasureItemPrmList(int startIndex, int totalNum, List<MeasureItemPrm> measureItems)
        {
            List<MeasureItemPrm> data = null;
            if (measureItems != null)
            {
                if (measureItems.Count >= totalNum)
                {
                    for (int i = 0; i < totalNum; i++)
                    {
                        int index = i + startIndex;
                        MeasureItemPrm item = GetMeasureItemPrm(measureItems, index);
                        if (item != null)
                        {
                            if (data == null)
                            {
                                data = new List<MeasureItemPrm>();
                            }
                            
                            data.Add(item);
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// A null list or an index outside 0..Count-1 yields null instead of throwing.
        /// </summary>
        private static MeasureItemPrm GetMeasureItemPrm(List<MeasureItemPrm> list, int index)
        {
            if (list != null)
            {
                if (0 <= index && index < list.Count)
                {
                    return list[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Resets the Normal mode keys for TotalItems pages, whatever mode the subclass reads and
        /// writes.
        /// </summary>
        public bool SetDefaultPrm()
        {
            return SetDefaultPrm(this.TotalItems, BaseMeasureItemPrmIO.ModeType.Normal);
        }
        
        /// <summary>
        /// One display page: its item types in slot order and whether the page is shown.
        /// </summary>
        public class MeasureItemPrm
        {
            public MeasureItemPrm()
            {
                this.ListItem = new List<MeasureViewItemsType>();
            }

            public List<MeasureViewItemsType> ListItem { get; set; }
            public bool Visible { get; set; }
        }

        /// <summary>
        /// These four public members forward to the static workers, adding the instance's
        /// IsGNSSGeoidHeight so that GNSS defaults follow the height setting.
        /// </summary>
        public List<MeasureItemPrm> ReadPrm(int totalPage, ModeType type, ModeType typeVisible)
        {
            return ReadPrmMain(totalPage, type, IsGNSSGeoidHeight, typeVisible);
        }

        public MeasureItemPrm ReadPrmSingle(int page, ModeType type, ModeType typeVisible)
        {
            return ReadPrmSingle(page, type, IsGNSSGeoidHeight, typeVisible);
        }

        public bool SetDefaultPrm(int totalPage, ModeType type)
        {
            return SetDefaultPrm(totalPage, type, IsGNSSGeoidHeight);
        }

        public bool WritePrm(int totalPage, ModeType type, ModeType typeVisible, List<MeasureItemPrm> list)
        {
            return WritePrm(totalPage, type, IsGNSSGeoidHeight, typeVisible, list);
        }

        /// <summary>
        /// Reads only the given page. ReadItems runs over the range [page, page + 1), so the flat
        /// list holds just that page's four slots and is sliced as page 0. Returns null when no
        /// slots were read.
        /// </summary>
        private static MeasureItemPrm ReadPrmSingle(int page, ModeType type, bool isGNSSGeoidHeight, ModeType typeVisible)
        {
            List<MeasureViewItemsType> listItem = new List<MeasureViewItemsType>();
            if (ReadItems(page, page + 1, type, isGNSSGeoidHeight, ref listItem))
            {
                List<MeasureViewItemsType> itemPage = GetItemPage(listItem, 0);
                if (itemPage != null)
                {
                    MeasureItemPrm item = new MeasureItemPrm();
                    {
                        item.ListItem = itemPage;
                        item.Visible = GetRegVisible(page, type, typeVisible);
                    }

                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads every page in one pass, then slices the flat list four slots at a time and pairs
        /// each slice with that page's stored visibility. Returns null, not an empty list, when
        /// totalPage is 0.
        /// </summary>
        private static List<MeasureItemPrm> ReadPrmMain(int totalPage, ModeType type, bool isGNSSGeoidHeight, ModeType typeVisible)
        {
            List<MeasureItemPrm> data = null;

            List<MeasureViewItemsType> listItem = new List<MeasureViewItemsType>();
            if (ReadItems(0, totalPage, type, isGNSSGeoidHeight, ref listItem))
            {
                for (int page = 0; page < totalPage; page++)
                {
                    List<MeasureViewItemsType> itemPage = GetItemPage(listItem, page);
                    if (itemPage != null)
                    {
                        MeasureItemPrm item = new MeasureItemPrm();
                        {
                            item.ListItem = itemPage;
                            item.Visible = GetRegVisible(page, type, typeVisible);
                        }

                        if (data == null)
                        {
                            data = new List<MeasureItemPrm>();
                        }
                        data.Add(item);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Appends each slot's stored code for pages startPage to totalPage - 1 and converts it
        /// back through IntToItemsType, so a stored code that matches no type comes back as None.
        /// Always returns true.
        /// </summary>
        private static bool ReadItems(int startPage, int totalPage, ModeType type, bool flag, ref List<MeasureViewItemsType> listItem)
        {
            for (int page = startPage; page < totalPage; page++)
            {
                string regKey = GetRegKey(page, type);

                for (int index = 0; index < BaseMeasureItemPrmIO.MaxPageItems; index++)
                {
                    string regEnt = GetRegEnt(index);

                    // The default is worked out per slot because it depends on page, slot, mode
                    // and flag. Its code is handed to RegistryMgr.GetValue along with the key and
                    // entry.
                    int _defVal = ItemsTypeToInt(GetDefaultValue(page, index, type, flag));
                    int _val = RegistryMgr.GetValue<int>(regKey, regEnt, _defVal);
                    MeasureViewItemsType _item = IntToItemsType(_val);

                    if (listItem == null)
                    {
                        listItem = new List<MeasureViewItemsType>();
                    }
                    // Appending in page-then-slot order is what lets GetItemPage find page p's
                    // slots from index p*4 onward.
                    listItem.Add(_item);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the same page-then-slot flat list as ReadItems, but only from the default tables,
        /// without reading settings.
        /// </summary>
        private static bool ReadItemsDefault(int totalPage, ModeType type, bool flag, ref List<MeasureViewItemsType> listItem)
        {
            for (int page = 0; page < totalPage; page++)
            {
                for (int index = 0; index < BaseMeasureItemPrmIO.MaxPageItems; index++)
                {
                    MeasureViewItemsType _item = GetDefaultValue(page, index, type, flag);

                    if (listItem == null)
                    {
                        listItem = new List<MeasureViewItemsType>();
                    }
                    listItem.Add(_item);
                }
            }

            return true;
        }

        private static string GetRegKey(int page, ModeType type)
        {
            string regKey;
            {
                // The page is zero-padded to two digits, so page 1 of Stakeout becomes
                // Settings\Measure\Settings\Stakeout01.
                regKey = GetRegKeyDiff(type) + page.ToString("00");
                regKey = @"Settings\Measure\Settings\" + regKey;
            }
            return regKey;
        }

        /// <summary>
        /// Mode name used in the page key and, through GetRegVisible and SetRegVisible, in the
        /// visibility entry name. Values not listed fall back to the Normal name.
        /// </summary>
        private static string GetRegKeyDiff(ModeType type)
        {
            switch (type)
            {
                case ModeType.Normal:
                    {
                        return "Measure";
                    }
                case ModeType.TSMode:
                    {
                        return "TSMode";
                    }
                case ModeType.Stakeout:
                    {
                        return "Stakeout";
                    }
                case ModeType.NormalGNSS:
                    {
                        return "MeasureGNSS";
                    }
                case ModeType.StakeoutGNSS:
                    {
                        return "StakeoutGNSS";
                    }
                default:
                    {
                        return "Measure";
                    }
            }
        }

        private static string GetRegEnt(int index)
        {
            // Slot entries are named Item0 to Item3 under each page key.
            string regEnt = string.Format("Item{0}", index);
            return regEnt;
        }

        /// <summary>
        /// An index outside the list gives None and false. Callers treat that as an absent slot,
        /// not as a stored None item.
        /// </summary>
        private static bool GetItem(List<MeasureViewItemsType> list, int index, out MeasureViewItemsType data)
        {
            if (list != null)
            {
                if (0 <= index && index < list.Count)
                {
                    data = list[index];
                    return true;
                }
            }

            data = MeasureViewItemsType.None;
            return false;
        }

        /// <summary>
        /// Chooses the default table by mode; the flag is passed on only for the GNSS modes.
        /// </summary>
        private static MeasureViewItemsType GetDefaultValue(int page, int index, ModeType type, bool flag)
        {
            switch (type)
            {
                case ModeType.TSMode:
                    {
                        return GetDefaultValue_TSMode(page, index);
                    }
                case ModeType.NormalGNSS:
                case ModeType.StakeoutGNSS:
                    {
                        return GetDefaultValue_NormaGNSS(page, index, flag);
                    }
                case ModeType.Normal:
                case ModeType.Stakeout:
                default:
                    {
                        return GetDefaultValue_Norma(page, index);
                    }
            }
        }

        /// <summary>
        /// Pages 0 to 3 each have their own table; any other page gets None in every slot.
        /// </summary>
        private static MeasureViewItemsType GetDefaultValue_Norma(int page, int index)
        {
            MeasureViewItemsType type = MeasureViewItemsType.None;
            switch (page)
            {
                case 0:
                    {
                        type = GetDefaultItem0(index);
                        break;
                    }
                case 1:
                    {
                        type = GetDefaultItem1(index);
                        break;
                    }
                case 2:
                    {
                        type = GetDefaultItem2(index);
                        break;
                    }
                case 3:
                    {
                        type = GetDefaultItem3(index);
                        break;
                    }
            }

            return type;
        }

        /// <summary>
        /// TS mode alternates two tables, so pages 0 and 2 match and pages 1 and 3 match. Pages
        /// past 3 get None.
        /// </summary>
        private static MeasureViewItemsType GetDefaultValue_TSMode(int page, int index)
        {
            MeasureViewItemsType type = MeasureViewItemsType.None;
            switch (page)
            {
                case 0:
                case 2:
                    {
                        type = GetDefaultItemTSMode0(index);
                        break;
                    }
                case 1:
                case 3:
                    {
                        type = GetDefaultItemTSMode1(index);
                        break;
                    }
            }

            return type;
        }

        /// <summary>
        /// Only pages 0 and 1 have GNSS defaults: latitude, longitude and height on page 0, and X,
        /// Y and height on page 1. Later pages get None.
        /// </summary>
        private static MeasureViewItemsType GetDefaultValue_NormaGNSS(int page, int index, bool flag)
        {
            MeasureViewItemsType type = MeasureViewItemsType.None;
            switch (page)
            {
                case 0:
                    {
                        type = GetDefaultItemGNSS0(index, flag);
                        break;
                    }
                case 1:
                    {
                        type = GetDefaultItemGNSS2(index, flag);
                        break;
                    }
            }

            return type;
        }

        /// <summary>
        /// Each default table fills slots 0 to 2, so slot 3 of every page defaults to None.
        /// </summary>
        private static MeasureViewItemsType GetDefaultItem0(int index)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.VA;
                case 1: return MeasureViewItemsType.HA;
                case 2: return MeasureViewItemsType.HD; 
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItem1(int index)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.HD;
                case 1: return MeasureViewItemsType.VD;
                case 2: return MeasureViewItemsType.SD;
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItem2(int index)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.HL;
                case 1: return MeasureViewItemsType.VP;
                case 2: return MeasureViewItemsType.HD;
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItem3(int index)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.X;
                case 1: return MeasureViewItemsType.Y;
                case 2: return MeasureViewItemsType.Z;
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItemTSMode0(int index)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.rSD;
                case 1: return MeasureViewItemsType.rVD;
                case 2: return MeasureViewItemsType.rHD;
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItemTSMode1(int index)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.rHA;
                case 1: return MeasureViewItemsType.rVP;
                case 2: return MeasureViewItemsType.rGD;
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItemGNSS0(int index, bool flag)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.Lat;
                case 1: return MeasureViewItemsType.Lon;
                // Geoid height when the flag is set, otherwise WGS height.
                case 2: return (flag ? MeasureViewItemsType.GeoidH : MeasureViewItemsType.WgsHgt);
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItemGNSS1(int index, bool flag)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.PDOP;
                case 1: return MeasureViewItemsType.VDOP;
                case 2: return MeasureViewItemsType.HDOP;
                default: return MeasureViewItemsType.None;
            }
        }

        private static MeasureViewItemsType GetDefaultItemGNSS2(int index, bool flag)
        {
            switch (index)
            {
                case 0: return MeasureViewItemsType.X;
                case 1: return MeasureViewItemsType.Y;
                // H when the flag is set, otherwise h; they have separate stored codes, 108 and
                // 107.
                case 2: return (flag ? MeasureViewItemsType.H : MeasureViewItemsType.h);
                default: return MeasureViewItemsType.None;
            }
        }

        /// <summary>
        /// Copies slots page*4 to page*4+3 from the flat list, keeping only indices that exist, and
        /// returns null when none exist. Example: an 8-item list gives slices for pages 0 and 1 and
        /// null for page 2.
        /// </summary>
        private static List<MeasureViewItemsType> GetItemPage(List<MeasureViewItemsType> listItem, int page)
        {
            List<MeasureViewItemsType> data = null;
            for (int i = 0; i < BaseMeasureItemPrmIO.MaxPageItems; i++)
            {
                int index = page * BaseMeasureItemPrmIO.MaxPageItems + i;
                MeasureViewItemsType item;
                if (GetItem(listItem, index, out item))
                {
                    if (data == null)
                    {
                        data = new List<MeasureViewItemsType>();
                    }
                    data.Add(item);
                }
            }

            return data;
        }

        /// <summary>
        /// Visibility sits under the page's key in an entry named Visible plus the typeVisible mode
        /// name, for example VisibleMeasureGNSS. The value passed alongside is 1, and only a stored
        /// 1 counts as visible; 0 or any other value reads as hidden.
        /// </summary>
        public static bool GetRegVisible(int page, ModeType type, ModeType typeVisible)
        {
            string regKey = GetRegKey(page, type);

            string regEnt = "Visible";
            regEnt += GetRegKeyDiff(typeVisible);

            int _val = RegistryMgr.GetValue<int>(regKey, regEnt, 1);
            return (_val == 1);
        }

        /// <summary>
        /// Counterpart of GetRegVisible, using the same key and entry name and storing 1 for
        /// visible and 0 for hidden.
        /// </summary>
        public static void SetRegVisible(int page, bool visible, ModeType type, ModeType typeVisible)
        {
            int _val = (visible ? 1 : 0);

            string regKey = GetRegKey(page, type);

            string regEnt = "Visible";
            regEnt += GetRegKeyDiff(typeVisible);

            RegistryMgr.SetValue<int>(regKey, regEnt, _val);
        }

        /// <summary>
        /// Indexes list by page, so list is expected to hold at least totalPage entries. Visibility
        /// is written page by page before any item, and a null page contributes neither visibility
        /// nor items. A null list writes nothing and returns false.
        /// </summary>
        private static bool WritePrm(int totalPage, ModeType type, bool isGNSSGeoidHeight, ModeType typeVisible, List<MeasureItemPrm> list)
        {
            if (list != null)
            {
                List<MeasureViewItemsType> listItem = new List<MeasureViewItemsType>();

                for (int page = 0; page < totalPage; page++)
                {
                    MeasureItemPrm prm = list[page];
                    if (prm != null)
                    {
                        listItem.AddRange(prm.ListItem);
                        SetRegVisible(page, prm.Visible, type, typeVisible);
                    }
                }

                return WriteMain(totalPage, type, isGNSSGeoidHeight, listItem);
            }

            return false;
        }

        /// <summary>
        /// Category is the flat index into listItem and advances once per slot even when no item
        /// exists, so slot k of page p always takes listItem[p*4 + k]. Slots past the end of the
        /// list leave their settings entry unchanged, and types with no code are stored as -1.
        /// </summary>
        private static bool WriteMain(int totalPage, ModeType type, bool flag, List<MeasureViewItemsType> listItem)
        {
            if (listItem != null)
            {
                int Category = 0;
                for (int page = 0; page < totalPage; page++)
                {
                    string regKey = GetRegKey(page, type);

                    for (int index = 0; index < BaseMeasureItemPrmIO.MaxPageItems; index++)
                    {
                        string regEnt = GetRegEnt(index);

                        MeasureViewItemsType _item;
                        if (GetItem(listItem, Category, out _item))
                        {
                            int _val = ItemsTypeToInt(_item);
                            RegistryMgr.SetValue<int>(regKey, regEnt, _val);
                        }

                        Category++;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds default pages, all visible, and writes them through WritePrm with type also used
        /// as typeVisible, so the visibility entries reset are the ones named after the same mode.
        /// With totalPage 0 the page list stays null and the write returns false.
        /// </summary>
        private static bool SetDefaultPrm(int totalPage, ModeType type, bool isGNSSGeoidHeight)
        {
            List<MeasureItemPrm> MeastItems = null;

            List<MeasureViewItemsType> listItem = new List<MeasureViewItemsType>();
            if (ReadItemsDefault(totalPage, type, isGNSSGeoidHeight, ref listItem))
            {
                for (int page = 0; page < totalPage; page++)
                {
                    List<MeasureViewItemsType> itemPage = GetItemPage(listItem, page);
                    if (itemPage != null)
                    {
                        MeasureItemPrm item = new MeasureItemPrm();
                        {
                            item.ListItem = itemPage;
                            item.Visible = true;
                        }

                        if (MeastItems == null)
                        {
                            MeastItems = new List<MeasureItemPrm>();
                        }
                        MeastItems.Add(item);
                    }
                }
            }

            return WritePrm(totalPage, type, isGNSSGeoidHeight, type, MeastItems);
        }

        /// <summary>
        /// These codes are what the settings hold; changing one strands saved values. It must stay
        /// the exact inverse of IntToItemsType. Codes run 0-10 for optical, 50-55 for TS mode,
        /// 101-108 for GNSS.
        /// </summary>
        private static int ItemsTypeToInt(MeasureViewItemsType input)
        {
            // Types with no code here, such as None, map to -1, which IntToItemsType reads back as
            // None.
            switch (input)
            {
                case MeasureViewItemsType.VA: return 0;
                case MeasureViewItemsType.HA: return 1;
                case MeasureViewItemsType.HD: return 2;
                case MeasureViewItemsType.VD: return 3;
                case MeasureViewItemsType.SD: return 4;
                case MeasureViewItemsType.HL: return 5;
                case MeasureViewItemsType.VP: return 6;
                case MeasureViewItemsType.X: return 7;
                case MeasureViewItemsType.Y: return 8;
                case MeasureViewItemsType.Z: return 9;
                case MeasureViewItemsType.AZ: return 10;

                case MeasureViewItemsType.rSD: return 50;
                case MeasureViewItemsType.rHA: return 51;
                case MeasureViewItemsType.rHD: return 52;
                case MeasureViewItemsType.rVD: return 53;
                case MeasureViewItemsType.rVP: return 54;
                case MeasureViewItemsType.rGD: return 55;

                case MeasureViewItemsType.Lat: return 101;
                case MeasureViewItemsType.Lon: return 102;
                case MeasureViewItemsType.WgsHgt: return 103;
                case MeasureViewItemsType.GeoidH: return 104;
                case MeasureViewItemsType.VDOP: return 105;
                case MeasureViewItemsType.HDOP: return 106;
                case MeasureViewItemsType.h: return 107;
                case MeasureViewItemsType.H: return 108;

                default: return -1;
            }
        }

        private static MeasureViewItemsType IntToItemsType(int input)
        {
            // Any code not listed, including -1, becomes None.
            switch (input)
            {
                case 0: return MeasureViewItemsType.VA;
                case 1: return MeasureViewItemsType.HA;
                case 2: return MeasureViewItemsType.HD;
                case 3: return MeasureViewItemsType.VD;
                case 4: return MeasureViewItemsType.SD;
                case 5: return MeasureViewItemsType.HL;
                case 6: return MeasureViewItemsType.VP;
                case 7: return MeasureViewItemsType.X;
                case 8: return MeasureViewItemsType.Y;
                case 9: return MeasureViewItemsType.Z;
                case 10: return MeasureViewItemsType.AZ;

                case 50: return MeasureViewItemsType.rSD;
                case 51: return MeasureViewItemsType.rHA;
                case 52: return MeasureViewItemsType.rHD;
                case 53: return MeasureViewItemsType.rVD;
                case 54: return MeasureViewItemsType.rVP;
                case 55: return MeasureViewItemsType.rGD;

                case 101: return MeasureViewItemsType.Lat;
                case 102: return MeasureViewItemsType.Lon;
                case 103: return MeasureViewItemsType.WgsHgt;
                case 104: return MeasureViewItemsType.GeoidH;
                case 105: return MeasureViewItemsType.VDOP;
                case 106: return MeasureViewItemsType.HDOP;
                case 107: return MeasureViewItemsType.h;
                case 108: return MeasureViewItemsType.H;

                default: return MeasureViewItemsType.None;
            }
        }
    }
}
