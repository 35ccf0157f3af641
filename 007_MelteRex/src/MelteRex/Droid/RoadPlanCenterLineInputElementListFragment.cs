/*
 * Lists the horizontal alignment's input rows, which are IP rows or geometric element rows
 * depending on Horizontal.Method. It routes taps, option menu items, popup menu items and the OK
 * button to the matching entry fragment. A tap only stores the row in SelectData; popup actions
 * then read it to build a ParcelableData for the next fragment. After a successful delete,
 * OnActivityResult runs DoWork under a progress dialog, which recomputes the road from the
 * database and rebuilds the list. While the fragment lives, the global ConstantData.AngleRound is
 * held at 1.0, and OnDestroy restores the saved value.
 */
namespace MelteRex.Droid
{
    using Android.Widget;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System;

    public class RoadPlanCenterLineInputElementListFragment : BaseRoadPlanListFragment
    {
        /// <summary>
        /// Keeps the global AngleRound value saved on first start. A value of 0.0 means nothing has
        /// been saved yet, which is what OnStart tests for.
        /// </summary>
        private double AngleRound
        {
            get;
            set;
        }

        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Creates the shared road plan data on first use, from GlobalData.DataCenter. If it
            // already exists, it is only given the current horizontal's name, so every fragment
            // reading RoadPlanData sees one object.
            if (GlobalData.JobLogic.RoadPlanData == null)
            {
                GlobalData.JobLogic.RoadPlanData = new RoadPlanData(GlobalData.DataCenter);
            }
            else
            {
                GlobalData.JobLogic.RoadPlanData.SetRoadName(dataCenter.Horizontal.Name);
            }
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineInputElementListView;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_Add;
                // The guard makes the save happen once. Example: a global value of 0.005 is saved
                // on the first start and replaced by 1.0. On a later start the property is already
                // 0.005, so the forced 1.0 is not saved over the real value.
                if (this.AngleRound == 0.0)
                {
                    this.AngleRound = ConstantData.AngleRound;
                    // Held at 1.0 for the life of this fragment; OnDestroy writes the saved value
                    // back.
                    ConstantData.AngleRound = 1.0;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // A tap only records the selection; the popup menu items act on it later.
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                // MapAll is only the starting value for the ref argument. When GetMenuItem returns
                // false, the handler stops before reading it.
                RoadPlanCenterLineInputElementListView.OptionMenuItem menuItem = RoadPlanCenterLineInputElementListView.OptionMenuItem.MapAll;
                if (!SelectItemData.GetMenuItem<RoadPlanCenterLineInputElementListView.OptionMenuItem>(sender, ref menuItem))
                {
                    return;
                }
                RoadPlanCenterLineInputElementListView.OptionMenuItem menuItem2 = menuItem;
                if (menuItem2 == RoadPlanCenterLineInputElementListView.OptionMenuItem.MapAll)
                {
                    this.ItemMenuClick_MapAll(this, EventArgs.Empty);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                RoadPlanCenterLineInputElementListView.PopupMenuItem menuItem = RoadPlanCenterLineInputElementListView.PopupMenuItem.Detail;
                if (!SelectItemData.GetMenuItem<RoadPlanCenterLineInputElementListView.PopupMenuItem>(sender, ref menuItem))
                {
                    return;
                }
                RoadPlanCenterLineInputElementListView.PopupMenuItem menuItem2 = menuItem;
                // Each listed item starts its own action; any other value reaches default and does
                // nothing.
                switch (menuItem2)
                {
                    case RoadPlanCenterLineInputElementListView.PopupMenuItem.Detail:
                        this.ItemMenuClick_Detail(this, EventArgs.Empty);
                        return;
                    case RoadPlanCenterLineInputElementListView.PopupMenuItem.Edit:
                        this.ItemMenuClick_Edit(this, EventArgs.Empty);
                        return;
                    case RoadPlanCenterLineInputElementListView.PopupMenuItem.Delete:
                        this.ItemMenuClick_Delete(this, EventArgs.Empty);
                        return;
                    case RoadPlanCenterLineInputElementListView.PopupMenuItem.Insert:
                        this.ItemMenuClick_Insert(this, EventArgs.Empty);
                        break;

                    default: return;
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        public override void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
            try
            {
                // The data argument is not read, so every call rebuilds the list. The delete
                // handlers call this with null to reuse the same path.
                base.Progress = new CustomProgressDialog(Activity);
                base.Progress.Message = AppResources.CommonMessage_ProgressCreating;
                // The dialog's Show runs DoWork, which sends the control refresh through
                // Dispatcher.Invoke rather than touching controls directly.
                base.Progress.Show(new Action(this.DoWork));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        private void DoWork()
        {
            try
            {
                DataCenter db = GlobalData.DataCenter;
                RoadSelectView selectView = new RoadSelectView(GlobalData.JobLogic, db);
                RoadPlanCenterLineInputElementListView listView = this.Instance as RoadPlanCenterLineInputElementListView;
                // Loads the stored alignment for the current horizontal's ID; selectView.DoWork
                // recomputes from it.
                DbAlignment align = DbAlignment.SearchDB(db.DBConnection, db.Horizontal.HorizontalID);
                // selectView was just constructed and cannot be null here. The check that matters
                // is the cast, which fails if Instance is not the input element list view, and
                // then nothing is recomputed.
                if (selectView != null && listView != null)
                {
                    // The order matters: the road is recomputed first, then the list view reloads
                    // its rows from the result, and the controls are rebound last on the
                    // dispatcher.
                    selectView.DoWork(align, db.Horizontal);
                    listView.OnInitialzeView();
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ReinitializeControls(Instance);
                    }));
                }
                // The dialog is dismissed on the normal path and again in the catch, so a failure
                // still closes it before the error is shown.
                base.Progress.Dismiss();
            }
            catch (Exception e)
            {
                base.Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnDestroy()
        {
            // Writes the saved rounding back before the base teardown. If OnStart never saved a
            // value, 0.0 is written.
            ConstantData.AngleRound = this.AngleRound;
            base.OnDestroy();
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                // The cast result is used without a null check, so a different Instance type
                // throws here and the catch reports it. IsExsitElementPnt picks one of two
                // fragments for each method: true opens the IP, bearing or element fragment, and
                // false opens the BP fragment.
                bool isExsitElementPnt = (this.Instance as RoadPlanCenterLineInputElementListView).IsExsitElementPnt;
                // A method not listed here gives the OK button no effect.
                switch (GlobalData.DataCenter.Horizontal.Method)
                {
                    case HorizontalMethod.IPCoordinates:
                        {
                            if (isExsitElementPnt)
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputIPCoordFragment), null);
                            }
                            else
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputBPCoordFragment), null);
                            }
                            break;
                        }
                    case HorizontalMethod.IPAngles:
                        {
                            if (isExsitElementPnt)
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputIPAngleFragment), null);
                            }
                            else
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputBPAngleFragment), null);
                            }
                            break;
                        }
                    // Both element methods open the same BP element fragment when no element point
                    // exists; they differ only in the fragment used once one does.
                    case HorizontalMethod.InputElements:
                        {
                            if (isExsitElementPnt)
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputBearingFragment), null);
                            }
                            else
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputBPElemFragment), null);
                            }
                            break;
                        }
                    case HorizontalMethod.InputElementsCoordinates:
                        {
                            if (isExsitElementPnt)
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputElemFragment), null);
                            }
                            else
                            {
                                base.StartFragmentEx(typeof(RoadCenterLineInputBPElemFragment), null);
                            }
                            break;
                        }
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                // Nothing opens until a row has been selected.
                if (this.SelectData != null && this.Instance != null)
                {
                    int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);
                    ParcelableData pData = new ParcelableData();
                    // ID is fixed at 1 here. The row is identified by Index, the position of
                    // SelectData in the view list.
                    pData.ID = 1;
                    pData.Index = index;
                    base.StartFragmentEx(typeof(InputElementDetailFragment), pData, null);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                HorizontalMethod method = GlobalData.DataCenter.Horizontal.Method;
                // This depends on enum order. A value at or below IPAngles takes the IP path, the
                // two element methods take the element path, and any other value is ignored.
                // Delete and insert below use the same split.
                if (method <= HorizontalMethod.IPAngles)
                {
                    this.ItemMenuClick_EditIP(method);
                }
                else if (method == HorizontalMethod.InputElements || method == HorizontalMethod.InputElementsCoordinates)
                {
                    this.ItemMenuClick_EditElem(method);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_EditIP(HorizontalMethod method)
        {
            // If the selected row is not a ViewIPList, for example an element row, nothing opens.
            ViewIPList data = this.SelectData as ViewIPList;
            if (data != null)
            {
                ParcelableData pData = new ParcelableData();
                pData.ID = data.Item.PI_ID;
                // Edit passes Index -1 and identifies the record by ID, while insert passes the
                // row's list position as Index.
                pData.Index = -1;
                switch (method)
                {
                    case HorizontalMethod.IPCoordinates:
                        // A PI_ID of 0 opens the BP entry fragment, and any other ID opens the IP
                        // fragment for the method.
                        if (pData.ID == 0)
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputBPCoordFragment), pData, null);
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputIPCoordFragment), pData, null);
                        }
                        break;
                    case HorizontalMethod.IPAngles:
                        if (pData.ID == 0)
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputBPAngleFragment), pData, null);
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputIPAngleFragment), pData, null);
                        }
                        break;
                }
            }
        }

        private void ItemMenuClick_EditElem(HorizontalMethod method)
        {
            ViewGmElemList data = this.SelectData as ViewGmElemList;
            if (data != null)
            {
                ParcelableData pData = new ParcelableData();
                pData.ID = data.Item.GmElem.GmElementID;
                pData.Index = -1;
                // For elements the row position decides, not the ID. Index 0 opens the BP element
                // fragment, and any later row opens the method's own element fragment.
                int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);
                switch (method)
                {
                    case HorizontalMethod.InputElements:
                        if (index == 0)
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputBPElemFragment), pData, null);
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputBearingFragment), pData, null);
                        }
                        break;
                    case HorizontalMethod.InputElementsCoordinates:
                        if (index == 0)
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputBPElemFragment), pData, null);
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputElemFragment), pData, null);
                        }
                        break;
                }
            }
        }

        private void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                HorizontalMethod method = GlobalData.DataCenter.Horizontal.Method;
                if (method <= HorizontalMethod.IPAngles)
                {
                    this.ItemMenuClick_DeleteIP();
                }
                else if (method == HorizontalMethod.InputElements || method == HorizontalMethod.InputElementsCoordinates)
                {
                    this.ItemMenuClick_DeleteElem();
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        /// <summary>
        /// async void, so an exception thrown after the await is caught here, not by
        /// ItemMenuClick_Delete's try block. The list is rebuilt only when the delete reports
        /// success.
        /// </summary>
        private async void ItemMenuClick_DeleteIP()
        {
            try
            {
                // listView is not null-checked; if the cast fails, the await line throws and this
                // method's own catch reports it.
                RoadPlanCenterLineInputElementListView listView = this.Instance as RoadPlanCenterLineInputElementListView;
                ViewIPList data = this.SelectData as ViewIPList;
                if (data != null)
                {
                    bool ret = await listView.DeleteIPData(data.Item);
                    if (ret)
                    {
                        OnActivityResult(null);
                    }
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private async void ItemMenuClick_DeleteElem()
        {
            try
            {
                RoadPlanCenterLineInputElementListView listView = this.Instance as RoadPlanCenterLineInputElementListView;
                ViewGmElemList data = this.SelectData as ViewGmElemList;
                if (data != null)
                {
                    // The element delete needs both the element point and its list position, and
                    // the position is read before the await.
                    int index = GetSelectedIndex(data, this.Instance.ViewList);
                    bool ret = await listView.DeleteElemData(data.Item.ElemPnt, index);
                    if (ret)
                    {
                        // The list is rebuilt only on success; a false result leaves the screen as
                        // it was.
                        OnActivityResult(null);
                    }
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_Insert(object sender, EventArgs e)
        {
            try
            {
                HorizontalMethod method = GlobalData.DataCenter.Horizontal.Method;
                if (method <= HorizontalMethod.IPAngles)
                {
                    this.ItemMenuClick_InsertIP(method);
                }
                else if (method == HorizontalMethod.InputElements || method == HorizontalMethod.InputElementsCoordinates)
                {
                    this.ItemMenuClick_InsertElem(method);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_InsertIP(HorizontalMethod method)
        {
            RoadPlanCenterLineInputElementListView listView = this.Instance as RoadPlanCenterLineInputElementListView;
            ViewIPList data = this.SelectData as ViewIPList;
            if (data != null)
            {
                // Unlike edit, insert sends the selected row's list position in Index as well as
                // its ID.
                int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);
                ParcelableData pData = new ParcelableData();
                pData.Index = index;
                pData.ID = data.Item.PI_ID;
                switch (method)
                {
                    case HorizontalMethod.IPCoordinates:
                        // With PI_ID 0, the list view's warning is shown and no fragment opens.
                        if (pData.ID == 0)
                        {
                            listView.ShowWarningMessage();
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputIPCoordFragment), pData, null);
                        }
                        break;
                    case HorizontalMethod.IPAngles:
                        if (pData.ID == 0)
                        {
                            listView.ShowWarningMessage();
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputIPAngleFragment), pData, null);
                        }
                        break;
                }
            }
        }

        private void ItemMenuClick_InsertElem(HorizontalMethod method)
        {
            RoadPlanCenterLineInputElementListView listView = this.Instance as RoadPlanCenterLineInputElementListView;
            ViewGmElemList data = this.SelectData as ViewGmElemList;
            if (data != null)
            {
                // The row position is read here because the first element row cannot take an
                // insert.
                int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);
                ParcelableData pData = new ParcelableData();
                pData.Index = index;
                pData.ID = data.Item.GmElem.GmElementID;
                switch (method)
                {
                    case HorizontalMethod.InputElements:
                        // Index 0 gets the warning. From index 1 on, the method's element fragment
                        // opens with the row's position and element ID.
                        if (index == 0)
                        {
                            listView.ShowWarningMessage();
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputBearingFragment), pData, null);
                        }
                        break;
                    case HorizontalMethod.InputElementsCoordinates:
                        if (index == 0)
                        {
                            listView.ShowWarningMessage();
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(RoadCenterLineInputElemFragment), pData, null);
                        }
                        break;
                }
            }
        }

        private void ItemMenuClick_MapAll(object sender, EventArgs e)
        {
            try
            {
                // Opens the map fragment with no data; that fragment reads its view from the
                // shared road plan data.
                base.StartFragmentEx(typeof(CenterLineMapAllFlagment), null);
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }
    }
}
