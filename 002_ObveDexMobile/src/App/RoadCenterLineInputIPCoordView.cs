/*
 * Builds the form for entering an IP by its coordinates, with a radius and two clothoid
 * parameters, and saves it into the selected horizontal alignment. The constructor creates the
 * inputs in display order: the point inputs first, then the three distance fields, each of which
 * NewDistance appends to ViewList. OnInitialzeView fills the fields only when an existing IP is
 * being edited, and it reads the curve values from the current geometry elements. OnDoWork checks
 * for a start point, the entered point and the clothoid rule, then saves through
 * IPInputTool.SaveIP. Input histories are written only after a successful save. The virtual point
 * methods let a subclass replace the coordinate input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// IP法（座標）：IP の座標と曲線の半径・クロソイドパラメータ A1・A2 を入力します。
    /// ID があればその IP の編集、Index が 0 以上なら ID の IP の前に挿入、それ以外は最後に追加です。
    /// </summary>
    public class RoadCenterLineInputIPCoordView : BaseRoadCenterLineInputView
    {
        public RoadCenterLineInputIPCoordView(DataCenter dataCenter)
            : base(dataCenter)
        {
            // ViewList must exist before AddPointViews and NewDistance run, because both add to
            // it, and the order of the adds is the order of the items on the form.
            ViewList = new List<BaseViewObject>();
            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);
            AddPointViews(dataCenter);
            // The radius field comes after the point inputs, followed by A1 and then A2, because
            // each NewDistance call appends to ViewList.
            ViewRadius = NewDistance(Properties.Resources.CommonRoad_Radius, "RoadCenterLine\\IPRadius");
            ViewA1 = NewDistance(Properties.Resources.RoadManagerRoad_A1, "RoadCenterLine\\IPA1");
            ViewA2 = NewDistance(Properties.Resources.RoadManagerRoad_A2, "RoadCenterLine\\IPA2");
        }

        /// <summary>
        /// IP の位置の入力項目を作る
        /// </summary>
        protected virtual void AddPointViews(DataCenter dataCenter)
        {
            ViewCoordIP = new ViewSurveyCoordinate(dataCenter);
            ViewCoordIP.TextMain = Properties.Resources.RoadManagerRoad_IPName;
            ViewCoordIP.Dimention = Dimention.Dimention_2D;
            // This history path is built with dataCenter, while the distance fields pass null for
            // it.
            ViewCoordIP.StackPath = StackTool.GetStackPath(dataCenter, "RoadCenterLine\\CoordIP");
            ViewList.Add(ViewCoordIP);
        }

        protected ViewDistance NewDistance(string text, string stackPath)
        {
            var view = new ViewDistance();
            view.TextMain = text;
            // The range is 0 to 99999.99. Empty input is allowed, so a blank field leaves HasValue
            // false, and OnDoWork reads that as no curve or no clothoid.
            view.Min = (Distance)0.0;
            view.Max = (Distance)99999.99;
            view.AcceptEmpty = true;
            view.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            view.StackPath = StackTool.GetStackPath(null, stackPath);
            ViewList.Add(view);
            return view;
        }

        public ViewSurveyCoordinate ViewCoordIP { get; private set; }
        public ViewDistance ViewRadius { get; private set; }
        public ViewDistance ViewA1 { get; private set; }
        public ViewDistance ViewA2 { get; private set; }

        /// <summary>
        /// 編集する IP（追加・挿入のときは null）
        /// </summary>
        protected DbPI EditPI
        {
            // Edit mode needs both a non-zero ID and a negative Index. An Index of 0 or more means
            // insert before ID, and an ID of 0 means append, and in both cases this returns null.
            // Each read queries the database.
            get { return (ID != 0 && Index < 0) ? DbPI.SearchDB(DataCenter.DBConnection, ID) : null; }
        }

        public override void OnInitialzeView()
        {
            // EditPI is read once into a local because every access runs a database search.
            DbPI pi = EditPI;
            if (pi != null)
            {
                var tool = new CenterLineTool(DataCenter);
                // The radius and A values are not read from DbPI. They are recovered from the
                // computed geometry elements of this IP.
                IPCalc.IPCurve curve = IPCalc.GetIPCurve(tool.GmElementList, pi.PI_ID);
                ViewRadius.Item = (Distance)curve.R;
                ViewA1.Item = (Distance)curve.A1;
                ViewA2.Item = (Distance)curve.A2;
                OnInitialzePoint(tool, pi);
            }
        }

        /// <summary>
        /// 編集する IP の位置を表示する
        /// </summary>
        protected virtual void OnInitialzePoint(CenterLineTool tool, DbPI pi)
        {
            ViewCoordIP.Item = CoordinateControl.ConvertToSurveyCoordinate(pi);
        }

        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// IP の座標と点名を求める（入力が足りないときは false）
        /// </summary>
        protected virtual bool GetPoint(CenterLineTool tool, out Coordinate coord, out string name)
        {
            SurveyCoordinate item = ViewCoordIP.Item;
            // Both out values are set even when nothing is selected, because the caller declares
            // them with out. Whether the input is usable is decided only by CheckSelectCoord.
            coord = (item != null) ? item.Coordinate : new Coordinate();
            name = (item != null) ? item.PointName : string.Empty;
            return ReferencePotionTool.CheckSelectCoord(item);
        }

        public override async Task<bool> OnDoWork()
        {
            var tool = new CenterLineTool(DataCenter);
            // An IP can be saved only when a horizontal alignment is selected and its first
            // element point, the start, already exists.
            if (tool.Horizontal == null || Util.Find(tool.ElementPntList, 0) == null)
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_SelectStartPoint);
                return false;
            }
            Coordinate coord;
            string name;
            if (!GetPoint(tool, out coord, out name))
            {
                return false;
            }
            Distance r = ViewRadius.Item;
            Distance a1 = ViewA1.Item;
            Distance a2 = ViewA2.Item;
            // クロソイドは円曲線の前後にだけ入れられます。
            if (!(r.HasValue && r > 0.0) && ((a1.HasValue && a1 > 0.0) || (a2.HasValue && a2 > 0.0)))
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_InvalidClothoidPrm);
                return false;
            }
            // Example: ID 7 with Index 2 gives beforeID 7 and editID 0, an insert before IP 7. ID
            // 7 with Index -1 gives editID 7, an edit. ID 0 with Index -1 gives both as 0, an
            // append.
            int beforeID = (Index >= 0) ? ID : 0;
            int editID = (Index < 0) ? ID : 0;
            if (!await IPInputTool.SaveIP(tool, editID, beforeID, coord, name, r, a1, a2))
            {
                return false;
            }
            // Histories are written only after SaveIP succeeds, so rejected input is not added to
            // them.
            WriteStack();
            return true;
        }

        protected virtual void WriteStack()
        {
            // ViewCoordIP is set only in the base AddPointViews. An override that does not create
            // it leaves the property null, and the null-conditional call covers that case.
            ViewCoordIP?.WriteStack();
            ViewRadius.WriteStack();
            ViewA1.WriteStack();
            ViewA2.WriteStack();
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the three distance fields take a picked history item. A selection on any other
            // item is ignored.
            if (SelItem == ViewRadius) await ViewRadius.SetStackItem(item);
            else if (SelItem == ViewA1) await ViewA1.SetStackItem(item);
            else if (SelItem == ViewA2) await ViewA2.SetStackItem(item);
        }
    }
}
