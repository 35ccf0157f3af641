/*
 * Builds a settings screen for limits on thickness and depth differences, plus a horizontal limit.
 * These are five ViewDistance inputs under two title rows in ViewList. OnInitialzeView loads their
 * values from a fresh FormCtrlPrmIO. DoWork copies the values back, calls Write, then saves and
 * reloads each input's stack. OnSetStackItems sends a picked stack entry to whichever input is
 * SelItem.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 厚さ・深さの差の上限・下限設定画面
	/// </summary>
	public class AppSettFormCtrlLimit2View : BaseView
	{
		#region コンストラクタ

		public AppSettFormCtrlLimit2View()
		{
			Initialize();
		}

		/// <summary>
		/// Fills ViewList in display order: thickness title, thickness minimum, thickness maximum,
		/// horizontal limit, depth title, depth minimum, depth maximum. Each minimum input allows
		/// only zero or below and each maximum only zero or above. For example, thickness runs from
		/// -500 to 0 for the minimum and from 0 to 500 for the maximum, and depth runs from -100 to
		/// 0 and from 0 to 100.
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Properties.Resources.AppSettTitle_FormCtrl;
			LayoutType = LayoutType.Setting;

			var viewTitle0 = new ViewTitle();
			viewTitle0.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffThickness;
			viewTitle0.IsGoneIcon = true;
			ViewList.Add(viewTitle0);

			// 厚さ下限値
			ViewTMin = new ViewDistance();
			ViewTMin.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffThicknessMin;
			ViewTMin.IsGoneIcon = true;
			ViewTMin.IsDspMilli = true;
			ViewTMin.Min = -500;
			ViewTMin.Max = 0;
			ViewTMin.Round = 1;
			ViewTMin.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			// Each input gets its own StackPath under the FormCtrlSettingsLimit prefix, so the
			// stacks of the five inputs are kept apart.
			ViewTMin.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\ThinMin");
			ViewList.Add(ViewTMin);
			// 厚さ上限値
			ViewTMax = new ViewDistance();
			ViewTMax.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffThicknessMax;
			ViewTMax.IsGoneIcon = true;
			ViewTMax.IsDspMilli = true;
			ViewTMax.Min = 0;
			ViewTMax.Max = 500;
			ViewTMax.Round = 1;
			ViewTMax.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewTMax.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\ThinMax");
			ViewList.Add(ViewTMax);
			// 水平方向の上限値
			ViewHD = new ViewDistance();
			ViewHD.TextMain = Properties.Resources.FormCtrlSettings_LimitThinHorizontal;
			ViewHD.IsGoneIcon = true;
			ViewHD.IsDspMilli = true;
			ViewHD.Min = 0;
			// The horizontal limit has the narrowest range, 0 to 50, with no negative side.
			ViewHD.Max = 50;
			ViewHD.Round = 1;
			ViewHD.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewHD.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\ThinHorizontal");
			ViewList.Add(ViewHD);

			var viewTitle1 = new ViewTitle();
			viewTitle1.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffDepth;
			viewTitle1.IsGoneIcon = true;
			ViewList.Add(viewTitle1);

			// 深さ下限値
			ViewDMin = new ViewDistance();
			ViewDMin.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffDepthMin;
			ViewDMin.IsGoneIcon = true;
			ViewDMin.IsDspMilli = true;
			ViewDMin.Min = -100;
			ViewDMin.Max = 0;
			ViewDMin.Round = 1;
			ViewDMin.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewDMin.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\DiffDepthMin");
			ViewList.Add(ViewDMin);
			// 深さ上限値
			ViewDMax = new ViewDistance();
			ViewDMax.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffDepthMax;
			ViewDMax.IsGoneIcon = true;
			ViewDMax.IsDspMilli = true;
			ViewDMax.Min = 0;
			ViewDMax.Max = 100;
			ViewDMax.Round = 1;
			ViewDMax.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewDMax.StackPath = StackTool.GetStackPath(null, @"FormCtrlSettingsLimit\DiffDepthMax");
			ViewList.Add(ViewDMax);
		}

		public ViewDistance ViewTMin { get; private set; }
		public ViewDistance ViewTMax { get; private set; }
		public ViewDistance ViewHD { get; private set; }
		public ViewDistance ViewDMin { get; private set; }
		public ViewDistance ViewDMax { get; private set; }
		#endregion

		public static string TabName { get { return Properties.Resources.FormCtrlSettings_Tab2; } }

		/// <summary>
		/// Every input is filled from one freshly read FormCtrlPrmIO. The title rows carry no value
		/// and are skipped.
		/// </summary>
		public override void OnInitialzeView()
		{
			var io = new FormCtrlPrmIO();
			io.Read();

			ViewTMin.Item = io.DiffThicknessLo;
			ViewTMax.Item = io.DiffThicknessHi;
			ViewHD.Item = io.DiffThicknessHD;
			ViewDMin.Item = io.DiffDepthLo;
			ViewDMax.Item = io.DiffDepthHi;

		}

		/// <summary>
		/// Read runs before the assignments, so any FormCtrlPrmIO fields this screen does not set
		/// keep what Read loaded when Write runs. The input stacks are saved only after Write.
		/// </summary>
		public void DoWork()
		{
			var io = new FormCtrlPrmIO();
			io.Read();

			io.DiffThicknessLo = ViewTMin.Item;
			io.DiffThicknessHi = ViewTMax.Item;
			io.DiffThicknessHD = ViewHD.Item;
			io.DiffDepthLo = ViewDMin.Item;
			io.DiffDepthHi = ViewDMax.Item;

			io.Write();

			// スタックファイルの書き込みを行う
			WriteStack();
		}

		/// <summary>
		/// All five stacks are written before any is reloaded, so every ReadStack call comes after
		/// all the writes have finished.
		/// </summary>
		private void WriteStack()
		{
			// スタックファイルの書き込みを行う
			ViewTMin.WriteStack();
			ViewTMax.WriteStack();
			ViewHD.WriteStack();
			ViewDMin.WriteStack();
			ViewDMax.WriteStack();

			// スタックを読み直す
			ViewTMin.ReadStack();
			ViewTMax.ReadStack();
			ViewHD.ReadStack();
			ViewDMin.ReadStack();
			ViewDMax.ReadStack();
		}

		public async override Task OnSetStackItems(SelectItemData item)
		{
			// SelItem is compared by reference against the five inputs. If it is any other object,
			// such as a title row, the item is ignored and the task completes at once.
			if (SelItem == ViewTMin)
				await ViewTMin.SetStackItem(item);
			else if (SelItem == ViewTMax)
				await ViewTMax.SetStackItem(item);
			else if (SelItem == ViewHD)
				await ViewHD.SetStackItem(item);
			else if (SelItem == ViewDMin)
				await ViewDMin.SetStackItem(item);
			else if (SelItem == ViewDMax)
				await ViewDMax.SetStackItem(item);
		}
	}
}
