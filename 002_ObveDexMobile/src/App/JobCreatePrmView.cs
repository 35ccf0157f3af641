/*
 * Builds the job-creation screen for map scale, projection correction and curvature/refraction
 * correction, and seeds it from the constructor arguments after Initalize has created the views.
 * DoWork reads the three values, passes them to JobLogic.SetJobCreatePrmView and then writes the
 * scale field's stack. OnSetStackItems sends a picked stack item to the scale field only when that
 * field is the selected view.
 */
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>2Dジョブ作成：縮尺・補正設定のビュー</summary>
	public class JobCreatePrmView : BaseView
	{
		#region コンストラクタ
		/// <summary>コンストラクタ</summary>
		JobCreatePrmView()
		{
		}

		/// <summary>コンストラクタ</summary>
		internal JobCreatePrmView(
			JobLogic											jobLogic,
			Distance											mapScale,
			bool												useProjectionCorrection,
			bool												useCRCorrection
		)
		{
			// Initalize creates the views, so it has to run before the Item assignments below.
			Initalize();
			this.JobLogic				= jobLogic;
			ViewMapScale.Item			= mapScale;
			ViewUseProjectionCorrection.Item	= useProjectionCorrection;
			ViewUseCRCorrection.Item			= useCRCorrection;

			return;
		}

		/// <summary>ビューを初期化する</summary>
		private void Initalize()
		{
			this.ViewList	= new System.Collections.Generic.List<BaseViewObject>();
			this.ViewTitle	= Resources.JobManagerTitle_Create;
			this.LayoutType	= LayoutType.Setting;

			//距離の縮尺
			this.ViewMapScale		= new ViewDistance();
			this.ViewMapScale.TextMain	= Resources.JobManagerDetail_MapScale;
			this.ViewMapScale.IsAddUnit	= false;//距離の単位を表示しない
			// The scale is rounded to six decimals and bounded to 0.9996–1.0004, i.e. within
			// ±0.0004 of 1.
			this.ViewMapScale.Round			= 0.000001;
			this.ViewMapScale.Max			= (Distance)1.0004;
			this.ViewMapScale.Min			= (Distance)0.9996;
			this.ViewMapScale.ImageItemStack	= AppResources.GetImage(DrawableType.UnderArrow);
			// The scale field keeps its stack under its own path, which WriteStack and
			// OnSetStackItems use.
			this.ViewMapScale.StackPath	= StackTool.GetStackPath(null, "JobManager\\Scale");
			this.ViewList.Add(this.ViewMapScale);

			//投影補正
			this.ViewUseProjectionCorrection = new ViewBool {  };
			this.ViewUseProjectionCorrection.TextMain = Resources.JobManagerDetail_ProjectionCorrection;
			this.ViewList.Add(this.ViewUseProjectionCorrection);

			//球差・気差補正
			this.ViewUseCRCorrection = new ViewBool {  };
			this.ViewUseCRCorrection.TextMain = Resources.JobManagerDetail_CRCorrection;
			this.ViewList.Add(this.ViewUseCRCorrection);

		}
		#endregion

		#region プロパティ
		private JobLogic JobLogic { get; set; }
		/// <summary>距離の縮尺のビュー</summary>
		public ViewDistance ViewMapScale { get; private set; }
		/// <summary>投影補正のビュー</summary>
		public ViewBool ViewUseProjectionCorrection { get; private set; }
		/// <summary>球差・気差補正のビュー</summary>
		public ViewBool ViewUseCRCorrection { get; private set; }
		#endregion

		#region 公開メソッド
		/// <summary>仕事(画面に表示されてから行われる処理)を実行する</summary>
		public bool DoWork()
		{
			//所定の順序で、各ビューから値を取得する
			Distance mapScale		= (Distance)1.0;
			// These defaults are always overwritten by GetViewData.
			bool useProjectionCorrection= false;
			bool useCRCorrection		= true;
			GetViewData(out mapScale, out useProjectionCorrection, out useCRCorrection);

			//JobLogic に該当メソッドを要求する
			this.JobLogic.SetJobCreatePrmView(mapScale, useProjectionCorrection, useCRCorrection);

			//このビューで記録した固有のスタックを書き込む
			WriteStack();
			return true;
		}

		/// <summary>各ビューから値を取得する</summary>
		private bool GetViewData(out Distance mapScale, out bool useProjectionCorrection, out bool useCRCorrection)
		{
			mapScale		= this.ViewMapScale.Item;
			useProjectionCorrection= this.ViewUseProjectionCorrection.Item;
			useCRCorrection		= this.ViewUseCRCorrection.Item;
			return true;
		}

		/// <summary>このビューで記録した固有のスタックを書き込む</summary>
		private void WriteStack()
		{
			// The stack is written only after JobLogic has received the values, and then read back
			// on the same field.
			ViewMapScale.WriteStack();
			ViewMapScale.ReadStack();
			return;
		}
		#endregion

		#region 継承メソッド
		/// <summary>クラスが初期化された時に呼ばれる関数</summary>
		public override void OnInitialzeView()
		{
		}

		/// <summary>スタック項目が選択された時に呼ばれる関数</summary>
		public async override Task OnSetStackItems(SelectItemData item)
		{
			// The casts to object force a reference comparison, so only this exact ViewMapScale
			// instance matches; items for any other selected view are ignored.
			if((object)SelItem == (object)ViewMapScale)
			{
				await ViewMapScale.SetStackItem(item);
			}
		}
		#endregion

	}
}
