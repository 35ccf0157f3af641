/*
 * Builds the settings screen for point-name strings and recording. It holds five ViewString text
 * inputs under a title row, a three-way choice of where the name is added, and an on/off switch
 * for saving coordinates. OnInitialzeView fills all seven from FormCtrlPrmIO. DoWork copies them
 * back, calls Write, then saves and reloads the stacks of the five text inputs. The choice and the
 * switch have no StackPath, so they take part in neither the stack saving nor OnSetStackItems.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 点名・記録設定画面
	/// </summary>
	public class AppSettFormCtrlRecordView : BaseView
	{
		#region コンストラクタ

		public AppSettFormCtrlRecordView()
		{
			Initialize();
		}

		/// <summary>
		/// Fills ViewList in display order, with the title first and the coordinate switch last.
		/// Each text input has its own StackPath under the FormCtrlSettingsPointName prefix, which
		/// keeps their stacks separate.
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Properties.Resources.AppSettTitle_FormCtrl;
			LayoutType = LayoutType.Setting;

			var viewTitle0 = new ViewTitle();
			viewTitle0.TextMain = Properties.Resources.FormCtrlSettings_PointName;
			viewTitle0.IsGoneIcon = true;
			ViewList.Add(viewTitle0);

			ViewControled = new ViewString();
			ViewControled.TextMain = Properties.Resources.SurveyFormCtrlSectionType_Controled;
			ViewControled.IsGoneIcon = true;
			ViewControled.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewControled.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsPointName\Controled");
			ViewList.Add(ViewControled);

			ViewQuality = new ViewString();
			ViewQuality.TextMain = Properties.Resources.SurveyFormCtrlSectionType_QualityInspection;
			ViewQuality.IsGoneIcon = true;
			ViewQuality.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewQuality.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsPointName\Quality");
			ViewList.Add(ViewQuality);

			ViewBySupervisor = new ViewString();
			ViewBySupervisor.TextMain = Properties.Resources.SurveyFormCtrlSectionType_BySupervisor;
			ViewBySupervisor.IsGoneIcon = true;
			ViewBySupervisor.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewBySupervisor.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsPointName\BySupervisor");
			ViewList.Add(ViewBySupervisor);

			ViewInspector = new ViewString();
			ViewInspector.TextMain = Properties.Resources.SurveyFormCtrlSectionType_ByInspector;
			ViewInspector.IsGoneIcon = true;
			ViewInspector.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewInspector.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsPointName\Inspector");
			ViewList.Add(ViewInspector);

			ViewExtra = new ViewString();
			ViewExtra.TextMain = Properties.Resources.CommunicationsEDMType_Other;
			ViewExtra.IsGoneIcon = true;
			ViewExtra.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewExtra.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsPointName\Extra");
			ViewList.Add(ViewExtra);

			// 択一項目の設定を行うビューの初期化を行う
			ViewAdd = new ViewObject();
			ViewAdd.ViewControlType = ViewControlType.Select;
			ViewAdd.TextMain = Properties.Resources.FormCtrlSettings_PointNameWay;
			ViewAdd.IsGoneIcon = true;
			// Each entry stores a FormCtrlPrmIO.Position as its data. DoWork casts the selected
			// data straight back to Position, so every entry added here must carry that type.
			ViewAdd.StackList.Add(new SelectItemData(FormCtrlPrmIO.Position.Head, Properties.Resources.FormCtrlSettings_PointNameWayHead));
			ViewAdd.StackList.Add(new SelectItemData(FormCtrlPrmIO.Position.Tail, Properties.Resources.FormCtrlSettings_PointNameWayTail));
			ViewAdd.StackList.Add(new SelectItemData(FormCtrlPrmIO.Position.None, Properties.Resources.FormCtrlSettings_PointNameWayNone));

			ViewList.Add(ViewAdd);

			// 座標値を記録するか設定を行うビューの初期化を行う
			ViewRecord = new ViewBool();
			// The switch is given only a label; unlike the other inputs on this screen, it leaves
			// IsGoneIcon unset.
			ViewRecord.TextMain = Properties.Resources.ViewTitle_SaveCoord;

			ViewList.Add(ViewRecord);
		}

		public ViewString ViewControled { get; private set; }
		public ViewString ViewQuality { get; private set; }
		public ViewString ViewBySupervisor { get; private set; }
		public ViewString ViewInspector { get; private set; }
		public ViewString ViewExtra { get; private set; }
		public ViewObject ViewAdd { get; private set; }
		public ViewBool ViewRecord { get; private set; }
		#endregion

		public static string TabName { get { return Properties.Resources.CommonCaption_Record; } }

		public override void OnInitialzeView()
		{
			var io = new FormCtrlPrmIO();
			io.Read();

			ViewControled.Item = io.StringControled;
			ViewQuality.Item = io.StringQualityInspection;
			ViewBySupervisor.Item = io.StringBySupervisor;
			ViewInspector.Item = io.StringByInspector;
			ViewExtra.Item = io.StringExtraFormControl;
			// The choice is selected by its data value, set here to the stored Position.
			ViewAdd.SelectItemData.Data = io.AddPosition;
			ViewRecord.Item = io.SaveCoordinate;
		}

		/// <summary>
		/// Read runs before the assignments, so FormCtrlPrmIO fields this screen does not set keep
		/// what Read loaded when Write runs. The cast on the choice's data throws at run time if
		/// that data is not a Position.
		/// </summary>
		public void DoWork()
		{
			var io = new FormCtrlPrmIO();
			io.Read();

			io.StringControled = ViewControled.Item;
			io.StringQualityInspection = ViewQuality.Item;
			io.StringBySupervisor = ViewBySupervisor.Item;
			io.StringByInspector = ViewInspector.Item;
			io.StringExtraFormControl = ViewExtra.Item;
			io.AddPosition = (FormCtrlPrmIO.Position)ViewAdd.SelectItemData.Data;
			io.SaveCoordinate = ViewRecord.Item;

			io.Write();

			// スタックファイルの書き込みを行う
			WriteStack();
		}

		/// <summary>
		/// Only the five text inputs have stacks. All of them are written before any is reloaded.
		/// </summary>
		private void WriteStack()
		{
			// スタックファイルの書き込みを行う
			ViewControled.WriteStack();
			ViewQuality.WriteStack();
			ViewBySupervisor.WriteStack();
			ViewInspector.WriteStack();
			ViewExtra.WriteStack();

			// スタックを読み直す
			ViewControled.ReadStack();
			ViewQuality.ReadStack();
			ViewBySupervisor.ReadStack();
			ViewInspector.ReadStack();
			ViewExtra.ReadStack();
		}

		public async override Task OnSetStackItems(SelectItemData item)
		{
			// SelItem is matched by reference against the text inputs only. When the choice, the
			// switch or a title row is selected, the item is dropped.
			if (SelItem == ViewControled)
				await ViewControled.SetStackItem(item);
			else if (SelItem == ViewQuality)
				await ViewQuality.SetStackItem(item);
			else if (SelItem == ViewBySupervisor)
				await ViewBySupervisor.SetStackItem(item);
			else if (SelItem == ViewInspector)
				await ViewInspector.SetStackItem(item);
			else if (SelItem == ViewExtra)
				await ViewExtra.SetStackItem(item);
		}
	}
}
