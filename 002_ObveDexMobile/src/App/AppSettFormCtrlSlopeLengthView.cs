/*
 * Builds the settings screen for slope length limits. It has two ViewDistance inputs under one
 * title and two percentage inputs under another, and all four allow only zero or negative values.
 * OnInitialzeView loads the four values from FormCtrlPrmIO. DoWork copies them back, calls Write,
 * then saves and reloads each input's stack. OnSetStackItems sends a picked stack entry to
 * whichever input is SelItem.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 勾配長の上限値/下限値設定画面
	/// </summary>
	public class AppSettFormCtrlSlopeLengthView : BaseView
	{
		#region コンストラクタ

		public AppSettFormCtrlSlopeLengthView()
		{
			Initialize();
		}

		/// <summary>
		/// The first pair uses IsDspMilli with Round 1, with ranges of -200 to 0 and -100 to 0. The
		/// second pair instead shows a "%" unit with Round 0.001, with ranges of -4 to 0 and -2 to
		/// 0. None of the four sets IsGoneIcon, unlike the distance inputs on the other screens.
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Properties.Resources.AppSettTitle_FormCtrl;
			LayoutType = LayoutType.Setting;

			var viewTitle0 = new ViewTitle();
			viewTitle0.TextMain = Properties.Resources.FormCtrlSettings_LimitSlopeLess;
			viewTitle0.IsGoneIcon = true;
			ViewList.Add(viewTitle0);

			ViewLessCut = new ViewDistance();
			ViewLessCut.TextMain = Properties.Resources.FormCtrlSettings_LimitSlopeLessCut;
			ViewLessCut.IsDspMilli = true;
			ViewLessCut.Round = 1;
			ViewLessCut.Min = -200;
			ViewLessCut.Max = 0;
			ViewLessCut.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewLessCut.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\LessCut");
			ViewList.Add(ViewLessCut);

			ViewLessFill = new ViewDistance();
			ViewLessFill.TextMain = Properties.Resources.FormCtrlSettings_LimitSlopeLessFill;
			ViewLessFill.IsDspMilli = true;
			ViewLessFill.Round = 1;
			ViewLessFill.Min = -100;
			ViewLessFill.Max = 0;
			ViewLessFill.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewLessFill.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\LessFill");
			ViewList.Add(ViewLessFill);

			var viewTitle1 = new ViewTitle();
			viewTitle1.TextMain = Properties.Resources.FormCtrlSettings_LimitSlopeOver;
			viewTitle1.IsGoneIcon = true;
			ViewList.Add(viewTitle1);

			ViewOverCut = new ViewDistance();
			ViewOverCut.TextMain = Properties.Resources.FormCtrlSettings_LimitSlopeOverCut;
			ViewOverCut.UnitString = "%";
			ViewOverCut.Round = 0.001;
			ViewOverCut.Min = -4;
			ViewOverCut.Max = 0;
			ViewOverCut.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewOverCut.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\OverCut");
			ViewList.Add(ViewOverCut);

			ViewOverFill = new ViewDistance();
			ViewOverFill.TextMain = Properties.Resources.FormCtrlSettings_LimitSlopeOverFill;
			ViewOverFill.UnitString = "%";
			ViewOverFill.Round = 0.001;
			ViewOverFill.Min = -2;
			ViewOverFill.Max = 0;
			ViewOverFill.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewOverFill.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\OverFill");
			ViewList.Add(ViewOverFill);
		}

		public ViewDistance ViewLessCut { get; private set; }
		public ViewDistance ViewLessFill { get; private set; }
		public ViewDistance ViewOverCut { get; private set; }
		public ViewDistance ViewOverFill { get; private set; }
		#endregion

		public static string TabName { get { return Properties.Resources.FormCtrlSettings_Tab3; } }

		/// <summary>
		/// Each input takes its matching DiffLength field from one fresh Read. The title rows have
		/// no value.
		/// </summary>
		public override void OnInitialzeView()
		{
			var io = new FormCtrlPrmIO();
			io.Read();

			ViewLessCut.Item = io.DiffLengthLessCut;
			ViewLessFill.Item = io.DiffLengthLessFill;
			ViewOverCut.Item = io.DiffLengthOverCut;
			ViewOverFill.Item = io.DiffLengthOverFill;

		}

		/// <summary>
		/// Read runs before the assignments, so FormCtrlPrmIO fields outside these four keep their
		/// loaded values when Write runs. The stacks are saved only after Write.
		/// </summary>
		public void DoWork()
		{
			var io = new FormCtrlPrmIO();
			io.Read();

			io.DiffLengthLessCut = ViewLessCut.Item;
			io.DiffLengthLessFill = ViewLessFill.Item;
			io.DiffLengthOverCut = ViewOverCut.Item;
			io.DiffLengthOverFill = ViewOverFill.Item;

			io.Write();

			// スタックファイルの書き込みを行う
			WriteStack();
		}

		/// <summary>
		/// All four stacks are written before any is reloaded.
		/// </summary>
		private void WriteStack()
		{
			// スタックファイルの書き込みを行う
			ViewLessCut.WriteStack();
			ViewLessFill.WriteStack();
			ViewOverCut.WriteStack();
			ViewOverFill.WriteStack();

			// スタックを読み直す
			ViewLessCut.ReadStack();
			ViewLessFill.ReadStack();
			ViewOverCut.ReadStack();
			ViewOverFill.ReadStack();
		}

		public async override Task OnSetStackItems(SelectItemData item)
		{
			// SelItem is matched by reference. A selected title row, or any other object, leaves
			// the item unused.
			if (SelItem == ViewLessCut)
				await ViewLessCut.SetStackItem(item);
			else if (SelItem == ViewLessFill)
				await ViewLessFill.SetStackItem(item);
			else if (SelItem == ViewOverCut)
				await ViewOverCut.SetStackItem(item);
			else if (SelItem == ViewOverFill)
				await ViewOverFill.SetStackItem(item);
		}
	}
}
