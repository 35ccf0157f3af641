/*
 * Backs a settings screen for one of four measurement display pages (0 raw, 1 distance, 2 slope, 3
 * coordinates): a show/hide toggle plus three selectors choosing what the page displays. The
 * constructor builds the controls, fills each selector's choices according to the page, and seeds
 * them from MeasureItemPrmIO read for the given mode. The selector change handlers keep the three
 * choices distinct, caching each accepted value in _item1 to _item3 and reverting rejected picks.
 * The toggle handler stores page visibility at once and enables or disables the selectors. DoWork
 * later writes the cached selections and visibility back, and DoWorkInitialzeParameter resets
 * stored defaults after a confirmation.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class BaseMeasureItemSetView : BaseView
    {
        /// <summary>
        /// SaveSetting is given the same underlying value as Initialize (0), so the two names are
        /// interchangeable; the menu built below adds only Initialize.
        /// </summary>
        public enum OptionMenuItem { Initialize, SaveSetting = Initialize, }
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonDetail_Initialze, OptionMenuItem.Initialize, ref list);
                return list;
            }
        }

        /// <summary>
        /// Page index 0 to 3, used both to choose the selector contents and as the index into
        /// MeasureItems and the stored visibility.
        /// </summary>
        private int _index;
        private MeasureItemPrmIO _prm = null;
        private BaseMeasureItemPrmIO.ModeType _type;

        /// <summary>
        /// When false, an empty spacer row and a grey help row are appended, and the toggle handler
        /// disables all three selectors.
        /// </summary>
        bool _isEditable;

        public BaseMeasureItemSetView(int index, bool isEditable, BaseMeasureItemPrmIO.ModeType type) : base()
        {
            // The row order is toggle, then selectors 1 to 3, then the optional spacer and help
            // rows.
            ViewList = new List<BaseViewObject>();
            _index = index;
            _isEditable = isEditable;
            _type = type;
            // Initialize must run before the Add calls below, because it creates the toggle and
            // selector objects they add.
            Initialize(index);

            ViewList.Add(ViewONOFF);
            ViewList.Add(ViewItem1);
            ViewList.Add(ViewItem2);
            ViewList.Add(ViewItem3);
            if (!_isEditable)
            {
                var objMenu = new ViewDetail();
                objMenu.TextMain = string.Empty;
                objMenu.ViewControlSize = ViewControlSize.Small;
                ViewList.Add(objMenu);

                var objHelp = new ViewTitle();
                objHelp.TextMain = Properties.Resources.BaseMeasureItem_Help;
                objHelp.ViewControlSize = ViewControlSize.Small;
                objHelp.BackColor = System.Drawing.Color.LightGray;
                ViewList.Add(objHelp);
            }

            // Any mode other than Normal gets the stakeout title.
            if (type == BaseMeasureItemPrmIO.ModeType.Normal)
            {
                ViewTitle = Properties.Resources.BaseMeasureItem_TitleNormal;
            }
            else
            {
                ViewTitle = Properties.Resources.BaseMeasureItem_TitleStakeout;
            }
        }

        private void Initialize(int page)
        {
            ViewONOFF = new ViewBool();
            ViewONOFF.TextMain = Properties.Resources.BaseMeasureItem_ViewStatus;
            ViewONOFF.SelectedChanged += OnONOFFChanged;

            ViewItem1 = new ViewObject();
            ViewItem1.ViewControlType = ViewControlType.Select;
            ViewItem1.TextMain = Properties.Resources.BaseMeasureItem_Item1;
            ViewItem1.SelectedChanged += OnItem1Changed;

            ViewItem2 = new ViewObject();
            ViewItem2.ViewControlType = ViewControlType.Select;
            ViewItem2.TextMain = Properties.Resources.BaseMeasureItem_Item2;
            ViewItem2.SelectedChanged += OnItem2Changed;

            ViewItem3 = new ViewObject();
            ViewItem3.ViewControlType = ViewControlType.Select;
            ViewItem3.TextMain = Properties.Resources.BaseMeasureItem_Item3;
            ViewItem3.SelectedChanged += OnItem3Changed;
            // Choices are added only after all three selectors exist, and before the stored values
            // are assigned to them below.
            SetComboBoxItems(page);

            _prm = new MeasureItemPrmIO();
            _prm.Read(_type);
            // Stored values are applied only when exactly four pages are present; a page with
            // fewer than three items still gets its visibility, but its selectors and caches keep
            // their defaults.
            if (_prm.MeasureItems.Count == 4)
            {
                if (_prm.MeasureItems[page].ListItem.Count >= 3)
                {
                    ViewItem1.SelectItemData.Data = _prm.MeasureItems[page].ListItem[0];
                    _item1 = _prm.MeasureItems[page].ListItem[0];
                    ViewItem2.SelectItemData.Data = _prm.MeasureItems[page].ListItem[1];
                    _item2 = _prm.MeasureItems[page].ListItem[1];
                    ViewItem3.SelectItemData.Data = _prm.MeasureItems[page].ListItem[2];
                    _item3 = _prm.MeasureItems[page].ListItem[2];
                }
                ViewONOFF.Item = _prm.MeasureItems[page].Visible;
            }
            LayoutType = LayoutType.Setting;
        }

        /// <summary>
        /// Display names for the four pages, in index order 0 to 3.
        /// </summary>
        public static string TabName_Raw { get { return Properties.Resources.MsrPageTitle_Raw; } }
        public static string TabName_Distance { get { return Properties.Resources.MsrPageTitle_Distance; } }
        public static string TabName_Slope { get { return Properties.Resources.MsrPageTitle_Slope; } }
        public static string TabName_Coord { get { return Properties.Resources.MsrPageTitle_Coord; } }

        /// <summary>
        /// Last accepted choice of each selector; used for duplicate checks, restored when a pick
        /// is rejected, and written out by DoWork.
        /// </summary>
        MeasureDataTool.MeasureViewItemsType _item1;
        MeasureDataTool.MeasureViewItemsType _item2;
        MeasureDataTool.MeasureViewItemsType _item3;

        public ViewBool ViewONOFF { get; private set; }
        public ViewObject ViewItem1 { get; private set; }
        public ViewObject ViewItem2 { get; private set; }
        public ViewObject ViewItem3 { get; private set; }

        /// <summary>
        /// データの更新
        /// </summary>
        public bool DoWork()
        {
            // Re-reading means the write below starts from what is stored now, not from the copy
            // loaded in Initialize, so only this page's entry is replaced.
            _prm.Read(_type);
            if (_prm != null)
            {
                // If the stored list does not hold four pages, nothing is changed but Write still
                // runs.
                if (_prm.MeasureItems.Count == 4)
                {
                    _prm.MeasureItems[_index].Visible = this.ViewONOFF.Item;
                    if (_prm.MeasureItems[_index].ListItem.Count >= 3)
                    {
                        _prm.MeasureItems[_index].ListItem[0] = _item1;
                        _prm.MeasureItems[_index].ListItem[1] = _item2;
                        _prm.MeasureItems[_index].ListItem[2] = _item3;
                    }
                }

                _prm.Write();
            }

            // The result is always true.
            return true;
        }
        /// <summary>
        /// Left empty; all setup is done by the constructor through Initialize.
        /// </summary>
        public override void OnInitialzeView()
        {

        }

        public async Task<bool> DoWorkInitialzeParameter()
        {
            // Nothing is changed if the user declines, and the method then returns false.
            if (await MesBox.ShowQuestionAsync(Properties.Resources.BaseMeasureItem_InitializeParameter))
            {
                var tool = new MeasureItemPrmIO();
                // The items are shared by both modes and kept under the Normal keys; only the page
                // visibility is kept per shown mode, so it is also reset for this view's mode.
                // The screen isn't reloaded here, and the caller gets true to act on.
                tool.SetDefaultPrm(4, BaseMeasureItemPrmIO.ModeType.Normal);
                // Each of the four pages is made visible again.
                for (int page = 0; page < 4; page++)
                {
                    BaseMeasureItemPrmIO.SetRegVisible(page, true, BaseMeasureItemPrmIO.ModeType.Normal, _type);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// コンボボックスの内容を決める
        /// </summary>
        private bool SetComboBoxItems(int page)
        {
            // On the raw page selectors 1 and 2 offer only VA and HA while selector 3 offers HD,
            // VD and SD, so selector 3 cannot clash with the other two there; distance and slope
            // offer all seven types in every selector.
            switch (page)
            {
                case 0: // Raw
                    SetComboBoxItemsRaw(ViewItem1);
                    SetComboBoxItemsRaw(ViewItem2);
                    SetComboBoxItemsNormal(ViewItem3);
                    break;
                case 1: // Distance
                case 2: // Slope
                    SetComboBoxItemsAll(ViewItem1);
                    SetComboBoxItemsAll(ViewItem2);
                    SetComboBoxItemsAll(ViewItem3);
                    break;
                case 3: // Coordinates
                    SetComboBoxCoord(ViewItem1);
                    SetComboBoxCoord(ViewItem2);
                    SetComboBoxCoord(ViewItem3);
                    break;
                // Any other page value adds no choices, leaving all selectors empty.
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Adds VA then HA; a null selector is left alone and false returned.
        /// </summary>
        private bool SetComboBoxItemsRaw(ViewObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.VA, Properties.Resources.Items_VA));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.HA, Properties.Resources.Items_HA));

            return true;
        }

        private static bool SetComboBoxItemsNormal(ViewObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.HD, Properties.Resources.Items_HD));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.VD, Properties.Resources.Items_VD));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.SD, Properties.Resources.Items_SD));

            return true;
        }

        /// <summary>
        /// Offers the angle, distance and HL/VP types together, seven choices in all.
        /// </summary>
        private static bool SetComboBoxItemsAll(ViewObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.VA, Properties.Resources.Items_VA));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.HA, Properties.Resources.Items_HA));

            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.HD, Properties.Resources.Items_HD));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.VD, Properties.Resources.Items_VD));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.SD, Properties.Resources.Items_SD));

            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.HL, Properties.Resources.Items_HL));
            obj.StackList.Add(new SelectItemData(MeasureDataTool.MeasureViewItemsType.VP, Properties.Resources.Items_VP));
            return true;
        }

        /// <summary>
        /// Each choice shows the label text from CoordinateResources and carries the X, Y or Z type
        /// derived from that text.
        /// </summary>
        private bool SetComboBoxCoord(ViewObject obj)
        {
            var coordinateResources = new ObveDex.Mobile.App.CoordinateResources();
            var label1 = coordinateResources.GetLabelFirst();
            var label2 = coordinateResources.GetLabelSecond();
            var label3 = coordinateResources.GetLabelThird();

            obj.StackList.Add(new SelectItemData(GetLabelCoord(label1), label1));
            obj.StackList.Add(new SelectItemData(GetLabelCoord(label2), label2));
            obj.StackList.Add(new SelectItemData(GetLabelCoord(label3), label3));

            return true;
        }

        /// <summary>
        /// Maps a coordinate label back to its axis by comparing it with the resource strings: for
        /// example the N or dN label gives X, E or dE gives Y, H or dH gives Z.
        /// </summary>
        private MeasureDataTool.MeasureViewItemsType GetLabelCoord(string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return MeasureDataTool.MeasureViewItemsType.None;
            }
            if (label == Properties.Resources.CommonCoordinate_X
                || label == Properties.Resources.CommonCoordinate_dX
                || label == Properties.Resources.CommonCoordinate_N
                || label == Properties.Resources.CommonCoordinate_dN)
            {
                return MeasureDataTool.MeasureViewItemsType.X;
            }
            if (label == Properties.Resources.CommonCoordinate_Y
                || label == Properties.Resources.CommonCoordinate_dY
                || label == Properties.Resources.CommonCoordinate_E
                || label == Properties.Resources.CommonCoordinate_dE)
            {
                return MeasureDataTool.MeasureViewItemsType.Y;
            }
            if (label == Properties.Resources.CommonCoordinate_Z
                || label == Properties.Resources.CommonCoordinate_dZ
                || label == Properties.Resources.CommonCoordinate_H
                || label == Properties.Resources.CommonCoordinate_dH)
            {
                return MeasureDataTool.MeasureViewItemsType.Z;
            }
            // A label matching none of the twelve resource strings gives None.
            return MeasureDataTool.MeasureViewItemsType.None;
        }

        void OnItem1Changed(object sender, System.EventArgs e)
        {
            // On the raw page selectors 1 and 2 are kept complementary instead of being checked
            // for duplicates: picking HA in selector 1 sets selector 2 to VA, and picking VA sets
            // it to HA.
            if (_index == 0)  // RAW
            {
                // Selector 2's choice list is rebuilt before its new value is assigned.
                ViewItem2.StackList.Clear();
                SetComboBoxItemsRaw(ViewItem2);
                if ((MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data == MeasureDataTool.MeasureViewItemsType.HA)
                {
                    ViewItem2.SelectItemData.Data = MeasureDataTool.MeasureViewItemsType.VA;
                }
                else if((MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data == MeasureDataTool.MeasureViewItemsType.VA)
                {
                    ViewItem2.SelectItemData.Data = MeasureDataTool.MeasureViewItemsType.HA;
                }
                // Both caches are refreshed, since this handler may have changed both selectors.
                _item1 = (MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data;
                _item2 = (MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data;
                return;
            }
            
            // The && short-circuits, so when the new value equals _item2 only one error is shown
            // and _item3 is not checked.
            if (Compare((MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data, _item2)
                && Compare((MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data, _item3))
            {
                _item1 = (MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data;
            }
            else
            {
                // 選択が無かったことにする。
                // ビューのコンボボックスを操作する
                // 選択がされない限りは、Set処理が走ることにより、データに変更がない
                ViewItem1.SetData(_item1, "");
            }
        }

        /// <summary>
        /// Mirrors OnItem1Changed with the roles of selectors 1 and 2 swapped.
        /// </summary>
        void OnItem2Changed(object sender, System.EventArgs e)
        {
            if (_index == 0)  // RAW
            {
                ViewItem1.StackList.Clear();
                SetComboBoxItemsRaw(ViewItem1);
                if ((MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data == MeasureDataTool.MeasureViewItemsType.HA)
                {
                    ViewItem1.SelectItemData.Data = MeasureDataTool.MeasureViewItemsType.VA;
                }
                else if ((MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data == MeasureDataTool.MeasureViewItemsType.VA)
                {
                    ViewItem1.SelectItemData.Data = MeasureDataTool.MeasureViewItemsType.HA;
                }
                _item1 = (MeasureDataTool.MeasureViewItemsType)ViewItem1.SelectItemData.Data;
                _item2 = (MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data;
                return;
            }

            // A pick equal to selector 1 or 3 is rejected and selector 2 is set back to its cached
            // value.
            if (Compare((MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data, _item1)
                && Compare((MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data, _item3))
            {
                _item2 = (MeasureDataTool.MeasureViewItemsType)ViewItem2.SelectItemData.Data;
            }
            else
            {
                ViewItem2.SetData(_item2, "");
            }            
        }

        /// <summary>
        /// Selector 3 has no raw-page branch; there its HD, VD and SD choices can never equal the
        /// VA or HA held by selectors 1 and 2.
        /// </summary>
        void OnItem3Changed(object sender, System.EventArgs e)
        {
            if (Compare((MeasureDataTool.MeasureViewItemsType)ViewItem3.SelectItemData.Data, _item1)
                && Compare((MeasureDataTool.MeasureViewItemsType)ViewItem3.SelectItemData.Data, _item2))
            {
                _item3 = (MeasureDataTool.MeasureViewItemsType)ViewItem3.SelectItemData.Data;
            }
            else
            {
                ViewItem3.SetData(_item3, "");
            }
        }

        private void OnONOFFChanged(object sender, System.EventArgs e)
        {
            // The guard applies only when hiding a page, only on pages 0 to 2, and only in Normal
            // mode; any other mode may hide any page.
            if (this.ViewONOFF.Item == false)
            {
                if (_index != 3 && _type == BaseMeasureItemPrmIO.ModeType.Normal)
                {
                    // Example: hiding page 1 while pages 0 and 2 are stored as hidden makes
                    // CheckDisplay return false, so the error is shown.
                    if (CheckDisplay() == false)
                    {
                        MesBox.ShowError(Properties.Resources.BaseMeasureItem_WarningEitherItemON);
                        // The toggle is put back on and the method returns before the selectors
                        // are enabled or anything is saved.
                        this.ViewONOFF.Item = true;
                        return;
                    }
                }
            }

            // The selectors follow the toggle only in editable mode and not on the coordinates
            // page; in every other case they are disabled.
            if (_isEditable)
            {
                if (_index != 3)
                {
                    ViewItem1.Enabled = ViewONOFF.Item;
                    ViewItem2.Enabled = ViewONOFF.Item;
                    ViewItem3.Enabled = ViewONOFF.Item;
                }
                else
                {
                    ViewItem1.Enabled = false;
                    ViewItem2.Enabled = false;
                    ViewItem3.Enabled = false;
                }
            }
            else
            {
                ViewItem1.Enabled = false;
                ViewItem2.Enabled = false;
                ViewItem3.Enabled = false;
            }

            // 基本測量データの設定は、ここで保存する。
            BaseMeasureItemPrmIO.SetRegVisible(_index, ViewONOFF.Item, BaseMeasureItemPrmIO.ModeType.Normal, _type);
        }

        /// <summary>
        /// Returns true when any of pages 0 to 2 other than this one is stored as visible, reading
        /// the same Normal and mode keys that OnONOFFChanged writes.
        /// </summary>
        private bool CheckDisplay()
        {
            // The bound of 3 leaves the coordinates page out, so a visible coordinates page alone
            // does not count.
            for (int i = 0; i < 3; i++)
            {
                if (i == _index)
                {
                    continue;
                }
                if (BaseMeasureItemPrmIO.GetRegVisible(i, BaseMeasureItemPrmIO.ModeType.Normal, _type) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the two types differ; on a match it shows the duplicate warning and
        /// returns false.
        /// </summary>
        private bool Compare(MeasureDataTool.MeasureViewItemsType item1, MeasureDataTool.MeasureViewItemsType item2)
        {
            if (item1 == item2)
            {
                MesBox.ShowError(Properties.Resources.BaseMeasureItem_WarningDuplicateItems);
                return false;
            }
            return true;
        }
    }
}
