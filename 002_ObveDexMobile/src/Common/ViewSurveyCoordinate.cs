/*
 * View objects for picking a survey coordinate from a stack list; ViewGNSSCoordinate adds an input
 * type set to Coordinate at construction. Setting Item goes through SetData, which moves the
 * chosen coordinate to the first selectable slot, drops the "<未選択>" entry and any older copy with
 * the same ID, and keeps an all-empty coordinate at the head. WriteStack saves the chosen ID, and
 * OnGetStackItem turns a stored ID back into a coordinate by a lookup that is passed DataCenter.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Windows.Input;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace ObveDex.Mobile.Common
{
    public class ViewGNSSCoordinate : ViewSurveyCoordinate
    {
        public ViewGNSSCoordinate()
        {
            InputType = CoordInputType.Coordinate;
        }

        public ViewGNSSCoordinate(DataCenter dataCenter)
            : base(dataCenter)
        {
            InputType = CoordInputType.Coordinate;
        }

        public CoordInputType InputType { get; set; }
    }

    public class ViewSurveyCoordinate : ViewObject
    {
        private StackTool m_StackTool;
        public ViewSurveyCoordinate()
        {
            Initialize();
        }

        public ViewSurveyCoordinate(DataCenter dataCenter)
        {
            Initialize();
            DataCenter = dataCenter;
        }

        private void Initialize()
        {
            Min = 1;
            Max = 32;
            // This goes through SetData: with an empty StackList the empty coordinate is inserted
            // at index 0, the later search finds it at index 0, and nothing else moves.
            Item = new SurveyCoordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.ViewControlType = ViewControlType.Coordinate;
            ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            SearchPointType = CoordSelectModule.Type.AllPoint;
            PopupMenuItem = CoordSelectModule.PopupMenuItem.Select;
            Dimention = Dimention.Dimention_3D;
            m_StackTool = new StackTool(StackDataType.Nomal);
            InputScope input = new InputScope();
            InputScopeName inputName = new InputScopeName();
            inputName.NameValue = InputScopeNameValue.Digits;
            input.Names.Add(inputName);
            InputScopeName = input;
        }

        public ViewSurveyCoordinate(List<SurveyCoordinate> list)
        {
            Initialize();
            this.AddRange(list);
        }

        /// <summary>
        /// Itemプロパティ
        /// setの処理は、SearchPointの位置を固定する処理へ変更した。
        /// </summary>
        public SurveyCoordinate Item
        {
            get
            {
                // The as cast returns null when Data is not a SurveyCoordinate.
                return this.SelectItemData.Data as SurveyCoordinate;
            }
            set
            {
                SetData(value);
            }
        }

        public CoordSelectModule.Type SearchPointType { get; set; }

        public Dimention Dimention { get; set; }

        public CoordSelectModule.PopupMenuItem PopupMenuItem { get; set; }

        public DataCenter DataCenter { get; set; }

        public override string StackPath
        {
            get
            {
                return base.StackPath;
            }
            set
            {
                base.StackPath = value;
                // 座標未選択を表示させない処理
                var tmp = Util.Find(StackList, 0);
                // Acts only when the first entry is a coordinate with a nonzero CoordID; a missing
                // entry, other data or ID 0 leaves the list as loaded.
                if (tmp != null)
                {
                    SurveyCoordinate coord = tmp.Data as SurveyCoordinate;
                    if (coord != null)
                    {
                        if (coord.CoordID != 0)
                        {
                            SetData(new SurveyCoordinate());
                        }
                    }
                }
            }
        }

        public System.Windows.Input.InputScope InputScopeName
        {
            get
            {
                return base.InputScopeName;
            }
            set
            {
                base.InputScopeName = value;
            }
        }

        public void SetData(SurveyCoordinate coord)
        {
            // A null coordinate is ignored entirely.
            if (coord != null)
            {
                SetData(coord, coord.PointName);
                // 「未選択」項目を削除
                int index;
                // FindIndex returns the first match, so each call removes at most one "<未選択>"
                // entry and one older entry with the same CoordID.
                index = StackList.FindIndex(input => input.Text == "<未選択>");
                if ((0 <= index) && (index < StackList.Count))
                {
                    StackList.RemoveAt(index);
                }
                index = StackList.FindIndex(input =>
                {
                    SurveyCoordinate item = input.Data as SurveyCoordinate;
                    if (item == null)
                    {
                        return false;
                    }
                    return (item.CoordID == coord.CoordID);
                });
                if ((0 <= index) && (index < StackList.Count))
                {
                    StackList.RemoveAt(index);
                }

                // 表示できる座標アイテムの先頭位置を検索
                if (0 < StackList.Count)
                {
                    // Entries with a Click handler are passed over, and the coordinate goes before
                    // the first entry without one. If every entry has a Click, FindIndex gives -1
                    // and nothing is inserted, though the value was already set above. Example:
                    // [A, B] with SetData(B) removes B, finds A at 0, and gives [B, A].
                    index = StackList.FindIndex(input => input.Click == null);
                }
                else
                {
                    index = 0;
                }
                // 表示できる座標アイテムの先頭位置に選択した座標データを追加
                if (0 <= index)
                {
                    SelectItemData selectData = new SelectItemData(coord, coord.PointName);
                    StackList.Insert(index, selectData);
                    // 座標未選択項目を表示する処理（座標未選択取込みまで保留する）
                    index = StackList.FindIndex(input =>
                    {
                        SurveyCoordinate item = input.Data as SurveyCoordinate;
                        if (item == null)
                        {
                            return false;
                        }
                        if (!item.Coordinate.N.HasValue && !item.Coordinate.E.HasValue && !item.Coordinate.Z.HasValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                    // An all-empty coordinate found at index 1 or later is replaced by a fresh
                    // empty one with blank text at index 0, and SelectIndex becomes 1, the slot
                    // after it; one already at index 0 is left alone.
                    if ((1 <= index) && (index < StackList.Count))
                    {
                        StackList.RemoveAt(index);
                        selectData = new SelectItemData(new SurveyCoordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty), string.Empty);
                        StackList.Insert(0, selectData);
                        SelectIndex = 1;
                    }
                }
            }
        }

        public override void WriteStack()
        {
            // Only IDs above zero are saved, so a coordinate with ID 0 or less writes nothing.
            if (Item.CoordID > 0)
            {
                StackTool.AddStack(Item.CoordID.ToString());
                StackTool.WriteStack();
            }
        }

        public override SelectItemData OnGetStackItem(string item)
        {
            try
            {
                // Non-numeric text, or an ID the lookup does not find, yields null.
                int coordID = int.Parse(item);
                SurveyCoordinate coord = CoordinateControl.SearchCoordinateByID(DataCenter, coordID);
                if (coord != null)
                {
                    return new SelectItemData(coord, coord.PointName);
                }
            }
            catch
            {
            }
            return null;
        }
    }
}
