/*
 * Screen that lists scans for export as a checkable list. SetFunction supplies the loader that
 * OnInitialzeView uses to fill Data.ScanList. AddRange rebuilds the visible rows by sorting and
 * filtering with the stored sort settings. Toggling one row updates the item's IsSelected and
 * rebuilds the list. Check-all changes only the rows currently shown. DoWork confirms that at
 * least one scan is selected before export goes ahead.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    public class DataExchangeExportScanView : BaseView
    {
        #region - Constructor -

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataExchangeExportScanView(ScanExportData data)
            : base()
        {
            // Initialize runs before Data is assigned. It sets up only the list, the title and the
            // layout and does not read Data.
            this.Initialize();
            this.Data = data;
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = ObveDex.Mobile.App.Properties.Resources.DataExchangeExportTitle;

            LayoutType = LayoutType.Normal;
        }
        #endregion


        #region - Property -

        private ScanExportData Data { get; set; }

        #endregion


        #region - Public Method -

        Func<List<ScanDataEditItem>> _ReadScanDataEditItemsFunction = null;
        public void SetFunction(Func<List<ScanDataEditItem>> func)
        {
            // Clearing before "+=" keeps at most one loader, so calling SetFunction again replaces
            // the earlier one instead of chaining it.
            _ReadScanDataEditItemsFunction = null;
            _ReadScanDataEditItemsFunction += func;
        }

        public override void OnInitialzeView()
        {
            // With no loader set, ScanList becomes null and AddRange just leaves the list empty.
            Data.ScanList = _ReadScanDataEditItemsFunction?.Invoke();
            var viewObjectTemp = ViewList;
            AddRange(Data.ScanList, ref viewObjectTemp);
        }

        /// <summary>
        /// 一覧のリストを作成します.
        /// </summary>
        /// <param name="scanDataEditItems">データ</param>
        /// <param name="viewList">編集する一覧情報</param>
        private static void AddRange(List<ScanDataEditItem> scanDataEditItems, ref List<BaseViewObject> viewList)
        {
            // 呼出元で確保したメモリを解放しない為、Clearで初期化する。 20171130 //
            if (viewList != null)
            {
                // Clearing in place keeps the same list object that ViewList refers to, so the
                // screen shows the rebuilt rows.
                viewList.Clear();
            }
            else
            {
                viewList = new List<BaseViewObject>();
            }

            if (scanDataEditItems == null) return;
            //2017.11.25 Add Sort Function
            var prm = new ScanSortPrmIO();
            prm.ReadSortOrder();
            prm.ReadSortType();
            var sortType = prm.SortType;
            // Sort types other than Date and PointSize leave the items in their current order.
            // Sorting reorders Data.ScanList itself.
            switch (sortType)
            {
                case ScanSortPrmIO.Sort_Type.Date:
                    {
                        // The sort order read from the settings is captured by the lambda and
                        // passed to every comparison.
                        scanDataEditItems.Sort((Comparison<ScanDataEditItem>)((a, b) => ComparisonByDate(a, b, prm.SortOrder)));
                        break;
                    }

                case ScanSortPrmIO.Sort_Type.PointSize:
                    {
                        scanDataEditItems.Sort((Comparison<ScanDataEditItem>)((a, b) => ComparisonByPointSize(a, b, prm.SortOrder)));
                        break;
                    }
            }

            foreach (var item in scanDataEditItems)
            {
                var view = new ViewObject
                {
                    ViewControlType = ViewControlType.ListView,

                    SelectItemData = new SelectItemData(item, item.Frame),

                    TextMain = string.Format("{0}:{1}", ObveDex.Mobile.App.Properties.Resources.SurveyScan_DensityType, item.Density),
                };

                // The scan index is padded to three digits: index 7 shows as "007". The time and
                // the point count follow, separated by two spaces.
                string scanIndex = ObveDex.Mobile.App.Properties.Resources.MainMenu_Scan + ":" + item.ScanIndex.ToString().PadLeft(3, '0');
                view.TextSub = scanIndex + "  " + item.ScanTime + "  " + string.Format("{0}:{1}", ObveDex.Mobile.App.Properties.Resources.SurveyScan_TotalPoints, item.DataCount);

                // 2017.11.25 Add Sort Function for All Item In List View
                view.Image = (item.IsSelected ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff));
                // Rows are built for every item, but only those whose density passes the filter
                // are added.
                if (IsAddList(prm, item.Density))
                    viewList.Add(view);
            }
        }

        /// <summary>
        /// Compares by LastWriteTime. With Down, a later time sorts first: a at 10:00 and b at
        /// 09:00 give -1, so a comes before b. Otherwise the earlier time sorts first. If either
        /// item is null the result is -1.
        /// </summary>
        private static int ComparisonByDate(ScanDataEditItem a, ScanDataEditItem b, ScanSortPrmIO.Sort_Order sortOrder)
        {
            if (a != null && b != null)
            {
                DateTime _from = a.LastWriteTime;
                DateTime _end = b.LastWriteTime;
                TimeSpan tsDiff = _from - _end;
                if (tsDiff == TimeSpan.Zero)
                    return 0;
                if (sortOrder == ScanSortPrmIO.Sort_Order.Down)
                {
                    if (tsDiff.TotalSeconds < 0)
                        return 1;
                    else
                        return -1;
                }
                else
                {
                    if (tsDiff.TotalSeconds < 0)
                        return -1;
                    else
                        return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Compares by DataCount in the same way: Down puts larger counts first, and any other
        /// order puts smaller counts first. Counts 500 and 300 with Down give -1, so 500 is listed
        /// first.
        /// </summary>
        private static int ComparisonByPointSize(ScanDataEditItem a, ScanDataEditItem b, ScanSortPrmIO.Sort_Order sortOrder)
        {

            if (a != null && b != null)
            {
                var iCompare = a.DataCount - b.DataCount;
                if (iCompare == 0)
                    return 0;
                if (sortOrder == ScanSortPrmIO.Sort_Order.Down)
                {
                    if (iCompare >= 0)
                        return -1;
                    else
                        return 1;
                }
                else
                {
                    if (iCompare >= 0)
                        return 1;
                    else
                        return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Each of the four known density labels is shown only when its setting flag is on. Any
        /// other density text is always shown.
        /// </summary>
        private static bool IsAddList(ScanSortPrmIO prm, string density)
        {
            if (density == ObveDex.Mobile.App.Properties.Resources.SurveyScanDensityType_Coarse)
                return prm.DensityTypeCoarse;
            else if (density == ObveDex.Mobile.App.Properties.Resources.SurveyScanDensityType_Standard)
                return prm.DensityTypeStandard;
            else if (density == ObveDex.Mobile.App.Properties.Resources.SurveyScanDensityType_Fine)
                return prm.DensityTypeFine;
            else if (density == ObveDex.Mobile.App.Properties.Resources.SurveyScanDensityType_Superfine)
                return prm.DensityTypeSuperfine;
            return true;
        }
        /// <summary>
        /// Returns false after a warning when the list is empty or nothing is checked. Returns true
        /// when export may go ahead.
        /// </summary>
        public bool DoWork()
        {
            // 一覧がない場合、処理を抜けます //
            if (Common.Util.Find(Data.ScanList, 0) == null)
            {
                Common.MesBox.ShowWarning(ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportNoData);
                return false;
            }

            // 選択された一覧がない場合、処理を抜けます //
            var selectItems = Data.ScanList.FindAll(input => input.IsSelected == true);
            if (selectItems == null || selectItems.Count == 0)
            {
                Common.MesBox.ShowWarning(ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportNoData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// チェック状態を切り替えます.
        /// </summary>
        /// <param name="item">編集する一覧位置情報</param>
        /// <returns>編集中:true 未編集:false</returns>
        public bool ChangeCheckedState(ViewObject item)
        {
            // データがない場合、処理を抜けます //
            if (item == null || Data == null) return false;

            // データの取得が失敗した場合、処理を抜けます //
            var dataToEdit = item.SelectItemData.Data as ScanDataEditItem;
            if (dataToEdit == null) return false;

            // 状態を変更 //
            dataToEdit.IsSelected = !dataToEdit.IsSelected;

            var viewObjectTemp = ViewList;
            // Rebuilding redraws the toggled row's image, but it also re-sorts and re-filters the
            // whole list.
            AddRange(Data.ScanList, ref viewObjectTemp);

            return true;
        }

        public void ChangeCheckAll(bool flag)
        {
            var viewList = ViewList;
            if (viewList != null)
            {
                // Only rows currently in ViewList change. Scans hidden by the density filter keep
                // their previous IsSelected.
                foreach (var item in viewList)
                {
                    // データの取得が失敗した場合、次の項目へ //
                    var dataToEdit = item.SelectItemData.Data as ScanDataEditItem;
                    if (dataToEdit == null) continue;

                    // 状態を変更 //
                    dataToEdit.IsSelected = flag;
                    // The image is updated in place, without a rebuild, so the row order stays as
                    // it is.
                    item.Image =  (dataToEdit.IsSelected ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff));
                }
            }
        }

        #endregion

        #region - MenuButton -
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on each read, with the three entries in the order check all
                // on, check all off, sort.
                var result = new List<SelectItemData>();
                SelectItemData.AddMenuItem(ObveDex.Mobile.App.Properties.Resources.CommonCaption_CheckAllON, DataExchangeExportScanView.OptionMenuItem.CheckAllON, ref result);
                SelectItemData.AddMenuItem(ObveDex.Mobile.App.Properties.Resources.CommonCaption_CheckAllOFF, DataExchangeExportScanView.OptionMenuItem.CheckAllOFF, ref result);
                SelectItemData.AddMenuItem(ObveDex.Mobile.App.Properties.Resources.CommonCaption_Sort, DataExchangeExportScanView.OptionMenuItem.Sort, ref result);

                return result;
            }
        }

        /// <summary>
        /// CheckAll and CheckAllClear are aliases with the same values as CheckAllON and
        /// CheckAllOFF, so a switch can handle only one name from each pair.
        /// </summary>
        public enum OptionMenuItem
        {
            CheckAllON = 10,
            CheckAll = CheckAllON,
            CheckAllOFF = 11,
            CheckAllClear = CheckAllOFF,
            Sort = 12,
        }
        #endregion
    }
}
