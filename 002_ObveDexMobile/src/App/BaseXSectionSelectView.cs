/*
 * Lets the user pick one stored cross-section and keeps a history of earlier picks. The view holds
 * a single View_XSection entry whose StackList starts with a blank placeholder. SetData reorders
 * each pick into that list, WriteStack saves picks as XSectionID strings, and OnGetStackItem turns
 * saved IDs back into sections using a lookup list loaded at construction. The outer view keeps
 * its own RoadPlanXSectionData and reloads it before every index lookup. CheckInputData accepts a
 * pick only when its ID is found there, and only then writes the stack.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断図選択View
    /// </summary>
    public class BaseXSectionSelectView : BaseReferencePositionView
    {
        #region コンストラクタ
        public BaseXSectionSelectView(DataCenter dataCenter) 
        {
            // Initialize works only from the parameter, so it can run before the DataCenter
            // property is assigned.
            Initialize(dataCenter);

            DataCenter = dataCenter;
            // This list is separate from the one inside View_XSection, and GetXSection and
            // GetXSectionIndex reload it on each call so lookups see the current data.
            RoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
        }
        #endregion

        #region プロパティ
        private DataCenter DataCenter { get; set; }
        private RoadPlanXSectionData RoadPlanXSectionData { get; set; }
        #endregion

        #region 入力初期化
        /// <summary>
        /// 入力初期化
        /// </summary>
        private void Initialize(DataCenter dataCenter)
        {
            // The view shows exactly one entry, the cross-section selector built below.
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.RoadManagerXSection_Select;
            LayoutType = LayoutType.Normal;

            ViewXSection = new View_XSection(dataCenter);
            ViewXSection.TextMain = Properties.Resources.CommonDetail_XSectionName;
            ViewXSection.ViewControlType = ViewControlType.Select;
            ViewXSection.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            // This assignment runs the overridden StackPath setter in View_XSection, which may
            // reorder the stack right away.
            ViewXSection.StackPath = StackTool.GetStackPath(dataCenter, "XSection\\XSectionControl");

            ViewList.Add(ViewXSection);
        }

        /// <summary>
        /// 横断図View
        /// </summary>
        public View_XSection ViewXSection { get; protected set; }

        /// <summary>
        /// 横断図クラス
        /// </summary>
        public class View_XSection : ViewObject
        {
            /// <summary>
            /// Builds the selector without a placeholder or lookup list, so OnGetStackItem cannot
            /// resolve IDs on an instance made this way.
            /// </summary>
            private View_XSection()
            {
                ViewControlType = ViewControlType.Select;
            }

            public View_XSection(DataCenter dataCenter)
            {
                ViewControlType = ViewControlType.Select;

                // Slot 0 starts as a blank section with empty text, and SetData later moves a
                // blank entry back to the front.
                StackList.Add(new SelectItemData(new XSection(), string.Empty));

                RoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
                // Loaded once here and used only by OnGetStackItem to turn saved IDs back into
                // sections.
                RoadPlanXSectionData.SetXSectionListAll();
            }

            private RoadPlanXSectionData RoadPlanXSectionData { get; set; }

            /// <summary>
            /// 横断図設定プロパティ
            /// </summary>
            public XSection Item
            {
                // Null when the current selection holds nothing or holds something other than an
                // XSection.
                get { return SelectItemData.Data as XSection; }
                set { SetData(value, ToString(value)); }
            } 

            /// <summary>
            /// スタック保存場所
            /// </summary>
            public override string StackPath
            {
                set
                {
                    base.StackPath = value;
                    SelectItemData item = StackList.Find(0);
                    if (item != null)
                    {
                        XSection data = item.Data as XSection;
                        // An ID of 0 marks the blank placeholder, so only a real section at the
                        // front is acted on.
                        if (data != null && data.XSectionID != 0)
                        {
                            // The new blank section goes through the same reordering that a user
                            // pick does.
                            SetData(new XSection());
                        }
                    }
                }
                get
                {
                    return base.StackPath;
                }
            }

            public override void WriteStack()
            {
                // Only the ID is saved, so Item must not be null; CheckInputData checks this
                // before calling.
                StackTool.AddStack(Item.XSectionID.ToString());
                StackTool.WriteStack();
            }

            public override SelectItemData OnGetStackItem(string item)
            {
                try
                {
                    // Non-numeric text throws here and is swallowed below, so a bad stack line
                    // yields null just like an unknown ID.
                    int xSectionID = int.Parse(item);

                    XSection xSection =  FindXSection(RoadPlanXSectionData, xSectionID);
                    if (xSection != null)
                    {
                        // The stored name becomes the display text of the restored entry.
                        return new SelectItemData(xSection, xSection.Name);
                    }
                }
                catch
                {
                    //何もしない
                }
                return null;
            }

            private static XSection FindXSection(RoadPlanXSectionData roadPlanXSectionData, int xSectionID)
            {
                // A list that was never loaded gives null rather than an exception.
                if (roadPlanXSectionData.XSectionList != null)
                {
                    XSectionData data = roadPlanXSectionData.XSectionList.Find(input => input.XSection.XSectionID == xSectionID);
                    if (data != null)
                    {
                        return data.XSection;
                    }
                }
                return null;
            }

            protected override void OnStackListAdd<T>(T item)
            {
                // Items of any other type are ignored and never reach the stack.
                XSection data = item as XSection;
                if (data != null)
                {
                    SelectItemData stackItem = new SelectItemData(data, ToString(data));
                    StackList.Add(stackItem);
                }
            }

            public override string ToString()
            {
                // Returns the current selection's text, not the type name.
                return SelectItemData.Text;
            }

            private static string ToString(XSection xSection)
            {
                if (xSection != null)
                {
                    return xSection.Name;
                }
                return string.Empty;
            }

            public void SetData(XSection xSection)
            {
                if (xSection != null)
                {
                    // Selects the section and then rebuilds the stack. Any older entry with the
                    // same ID is dropped, and the section is inserted at the first entry whose
                    // Click is null, or at position 0 when the list is empty. A blank-named entry
                    // found past the front is then moved back to position 0, and SelectIndex is
                    // set to 1.
                    SetData(xSection, xSection.Name);

                    //使用済みスタックがある場合、スタック削除
                    int index = StackList.FindIndex(input =>
                    {
                        XSection value = input.Data as XSection;
                        if (value == null)
                        {
                            return false;
                        }
                        return value.XSectionID == xSection.XSectionID;
                    });
                    if ((0 <= index) && (index < StackList.Count))
                    {
                        StackList.RemoveAt(index);
                    }

                    //未入力スタック探す
                    if (0 < StackList.Count)
                    {
                       // FindIndex gives -1 when no entry has a null Click, and then nothing is
                       // inserted.
                       index = StackList.FindIndex(input => input.Click == null);
                    }
                    else
                    {
                        index = 0;
                    }

                    if (0 <= index)
                    {
                        SelectItemData stackItem = new SelectItemData(xSection, xSection.Name);
                        StackList.Insert(index, stackItem);

                        index = StackList.FindIndex(input =>
                        {
                            XSection value = input.Data as XSection;
                            if (value == null)
                            {
                                return false;
                            }
                            return value.Name == string.Empty;
                        });

                        // With [blank, A, B] and B picked, removing B gives [blank, A]. If the
                        // blank is the first entry with a null Click, B goes in at 0, giving [B,
                        // blank, A]. The blank is then found at 1 and moved back, ending as
                        // [blank, B, A] with SelectIndex 1. A blank already at 0 is left where it
                        // is.
                        if ((1 <= index) && (index < StackList.Count))
                        {
                            StackList.RemoveAt(index);

                            stackItem = new SelectItemData(new XSection(), string.Empty);
                            StackList.Insert(0, stackItem);

                            SelectIndex = 1;
                        }
                    }
                }
            }
        }
        #endregion

        #region 入力データチェック
        /// <summary>
        /// 横断図取得
        /// </summary>
        /// <param name="index">一覧選択したインデックス(指定しない時、-1)</param>
        public XSection GetXSection(int index)
        {
            // Reloads before each lookup so the index refers to the current list.
            RoadPlanXSectionData.SetXSectionListAll();

            return GetXSectionMain(DataCenter, RoadPlanXSectionData, index); 
        }

        /// <summary>
        /// 横断図インデックス取得
        /// </summary>
        public int GetXSectionIndex()
        {
            RoadPlanXSectionData.SetXSectionListAll();

            return GetXSectionIndexMain(DataCenter, RoadPlanXSectionData, ViewXSection.Item); 
        }

        /// <summary>
        /// 横断図取得
        /// </summary>
        /// <param name="dataCenter">[in]データセンタ</param>
        /// <param name="index">横断図リストのインデックス</param>
        /// <returns>取得路線線形位置</returns>
        private static XSection GetXSectionMain(DataCenter dataCenter, BaseLogicData data, int index)
        {
            // The instance passed in is read back through GetInstance, and a null result ends in a
            // null return.
            RoadPlanXSectionData roadPlanXSectionData = RoadPlanXSectionData.GetInstance(data);
            if (roadPlanXSectionData != null)
            {
                // The index counts positions in XSectionList, and a null result from Find also
                // ends in a null return.
                XSectionData xSectionData = roadPlanXSectionData.XSectionList.Find(index);
                if (xSectionData != null)
                {
                    return RoadPlanXSectionData.GetXSection(dataCenter, xSectionData);
                }
            }
            return null;
        }

        /// <summary>
        /// 横断図リストインデックス取得
        /// </summary>
        /// <param name="dataCenter">[in]データセンタ</param>
        /// <param name="xSection">検索する横断図</param>
        /// <returns>横断図リストのインデックス(見つからない時、-1)</returns>
        private static int GetXSectionIndexMain(DataCenter dataCenter, BaseLogicData data, XSection xSection)
        {
            RoadPlanXSectionData roadPlanXSectionData = RoadPlanXSectionData.GetInstance(data);
            if (roadPlanXSectionData != null && roadPlanXSectionData.XSectionList != null &&
                xSection != null && xSection.XSectionID > 0)
            {
                return roadPlanXSectionData.XSectionList.FindIndex(input => input.XSection.XSectionID == xSection.XSectionID);
            }
            return -1;
        }

        /// <summary>
        /// 入力データチェック
        /// </summary>
        /// <returns>true:成功、false:失敗</returns>
        public bool CheckInputData()
        {
            // A blank pick and a section missing from the reloaded list both show the same warning
            // and leave the stack unwritten.
            if (ViewXSection.Item == null || GetXSectionIndex() == -1)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoNumber);
                return false;
            }


            //スタック
            ViewXSection.WriteStack();

            return true;
        }

        #endregion

        #region オーバーライド
        public override void OnInitialzeView()
        {
            //何もしない
        }

        public override void OnGetViewData()
        {
            //何もしない
        }

        #endregion

        #region プロパティ(OptionMenu系)
        /// <summary>
        /// オプションメニュー要素
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> datas = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.MainMenu_Job_RoadSelect, OptionMenuItem.RoadSelect, ref datas);

                return datas;
            }
        }

        /// <summary>
        /// OptionMenuデータ識別用クラス
        /// </summary>
        public enum OptionMenuItem
        {
            RoadSelect,     //道路選択
            /// <summary>
            /// Read_File shares value 0 with RoadSelect, so Unknown is 1.
            /// </summary>
            Read_File = RoadSelect,
            Unknown,
        }
        #endregion
    }
}
