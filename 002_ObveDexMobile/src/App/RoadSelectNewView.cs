/*
 * Provides the form for creating a new road, with three rows kept in ViewList: road name, pitch
 * (limited to 0.001–999.99) and horizontal input method. OnInitialzeView preloads pitch and method
 * from the values saved by RoadSelectPrmIO. Create checks the name and asks RoadManager to create
 * the road. On success it copies the method into the data center, saves pitch and method for the
 * next visit, and records name and pitch in their history stacks. OnSetStackItems fills the
 * selected row from a picked history entry. The static Edit checks a rename against the existing
 * roads before applying it.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class RoadSelectNewView : BaseView
    {
        public RoadSelectNewView()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.RoadManagerCreate_Title;

            this.ViewRoadName = new ViewString(StackDataType.PointName);
            this.ViewRoadName.TextMain = Properties.Resources.RoadManagerRoad_Name;
            this.ViewRoadName.TextData = string.Empty;
            this.ViewRoadName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The name and pitch rows each keep their own history list under a separate stack
            // path, so entries saved for one never show up for the other.
            this.ViewRoadName.StackPath = StackTool.GetStackPath(null, @"RoadManager\RoadName");
            this.ViewList.Add(this.ViewRoadName);

            this.ViewPitch = new ViewDistance();
            this.ViewPitch.TextMain = Properties.Resources.RoadManagerHorizontal_PitchIntervalSub;
            this.ViewPitch.Min = 0.001;
            this.ViewPitch.Max = 999.99;
            this.ViewPitch.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewPitch.StackPath = StackTool.GetStackPath(null, @"RoadManager\Pitch");
            this.ViewList.Add(this.ViewPitch);

            this.ViewHorizontalMethod = new ViewHorizontalMethod();
            this.ViewHorizontalMethod.TextMain = Properties.Resources.CommonDetail_InputMethod;
            this.ViewList.Add(this.ViewHorizontalMethod);
        }

        public ViewString ViewRoadName { get; set; }
        public ViewDistance ViewPitch { get; set; }
        public ViewHorizontalMethod ViewHorizontalMethod { get; set; }

        public bool Create(DataCenter dataCenter)
        {
            // An empty name is rejected here, so RoadManager is never called with an empty name.
            if (string.IsNullOrEmpty(this.ViewRoadName.Item))
            {
                MesBox.ShowWarning(Properties.Resources.RoadManagerMessage_InputRoadName);
                return false;
            }
            switch (RoadManager.Create(dataCenter, this.ViewRoadName.Item, this.ViewPitch.Item, this.ViewHorizontalMethod.Item))
            {
                // Both Exsit and Error show the same-name warning, and no settings or history are
                // written.
                case RoadManager.RoadNameCompareType.Exsit:
                case RoadManager.RoadNameCompareType.Error:
                    MesBox.ShowWarning(Properties.Resources.RoadManagerMessage_SameRoadName);
                    return false;
                case RoadManager.RoadNameCompareType.Success:
                    // Settings and history are written only after RoadManager reports Success, so
                    // a failed create leaves the stored defaults unchanged.
                    dataCenter.Horizontal.Method = this.ViewHorizontalMethod.Item;
                    RoadSelectPrmIO prmIO = new RoadSelectPrmIO();
                    prmIO.Pitch = this.ViewPitch.Item;
                    prmIO.HorizontalMethod = this.ViewHorizontalMethod.Item;
                    prmIO.Write();
                    this.WriteStack();
                    return true;
                default:
                    return false;
            }
        }

        private void WriteStack()
        {
            // Both rows write before either one reads back, so each read sees the entries that
            // were just saved.
            this.ViewRoadName.WriteStack();
            this.ViewPitch.WriteStack();
            this.ViewRoadName.ReadStack();
            this.ViewPitch.ReadStack();
        }

        public static bool Edit(DataCenter dataCenter, DbAlignment alignment, string roadName)
        {
            // Success continues to the actual edit, SameName returns true without calling
            // RoadManager.Edit, and any other result warns and returns false.
            switch (RoadManager.IsSamaRoad(dataCenter, alignment, roadName))
            {
                case RoadManager.RoadNameCompareType.Success:
                    break;
                case RoadManager.RoadNameCompareType.SameName:
                    return true;
                default:
                    MesBox.ShowWarning(Properties.Resources.RoadManagerMessage_SameRoadName);
                    return false;
            }
            return RoadManager.Edit(dataCenter, alignment, roadName);
        }

        public override void OnInitialzeView()
        {
            RoadSelectPrmIO prmIO = new RoadSelectPrmIO();
            prmIO.Read();
            this.ViewPitch.Item = prmIO.Pitch;
            this.ViewHorizontalMethod.Item = prmIO.HorizontalMethod;
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (this.SelItem == this.ViewRoadName)
            {
                await this.ViewRoadName.SetStackItem(item);
                NamePrmIO prmIONameMain = new NamePrmIO();
                prmIONameMain.Read();
                // The picked text is not used as it is. The name row receives the result of
                // IncrementPointName, using the increment stored in NamePrmIO.
                this.ViewRoadName.Item = PointNameUtility.IncrementPointName(item.Text, prmIONameMain.Increment);
            }
            else if (this.SelItem == this.ViewPitch)
            {
                await this.ViewPitch.SetStackItem(item);
            }
        }
    }
}
