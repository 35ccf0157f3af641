/*
 * Shows the map-scale step of job creation and routes onward from it. The view comes from
 * GlobalData.JobLogic with the hardware back key blocked. Tapping a list row stores that row as
 * the view's selected scale and redraws the controls. OK writes the scale into
 * GlobalData.DataCenter. If the data center then has a horizontal alignment (HorizontalID of zero
 * or more), the flow continues to RoadSelectFragment; otherwise the module closes. Whether the
 * screen received parcelable data is kept as a start flag and passed along.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobCreateScale(地図情報設定)のFragment
	/// <br>Note	 : BaseFragmentの派生クラスであり、現場作成の「地図情報設定」画面を表示する。<br /></br>
	/// </summary>
	public class JobCreateScaleFragment : BaseFragment
	{
		/// <summary>
		/// 各画面毎に専用のIDataViewを生成して返す
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		/// <remarks>BaseFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
		{
			// ハードウェアの戻るキーの発生しないように禁止する
			BackKeyMode = BackKeyType.None;
			// The back key is blocked here, while the view is being created, rather than in
			// OnStart.
			return GlobalData.JobLogic.GetJobCreateScaleView();
		}

		/// <summary>
		/// Android.App.Activity.OnStart override method
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			// OKボタンを表示しておく
			VisibleButtonOK = true;
		}

		/// <summary>
		/// プロパティ:スタートフラグ
		/// </summary>
		private bool IsStartingApp { get; set; }

		/// <summary>
		/// Android.App.Activity.GetParcelableData override method
		/// </summary>
		protected override void OnGetParcelableData()
		{
			try
			{
				// データを取り出して、データセットに反映する
				base.OnGetParcelableData();
				// スタートフラグをここで取り出す
				this.ParcelableData = GetParcelableExtra();
				// Any parcelable data at all, even an empty object, sets the start flag. With
				// none, the flag keeps its default of false.
				if (null != this.ParcelableData)
				{
					IsStartingApp = true;
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// Android.Widget.AdapterView.IOnItemClickListener.OnItemClick
		/// </summary>
		/// <param name="sender">Event of occurrence source</param>
		/// <param name="e">Event data</param>
		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			try
			{
				var view = Instance as ObveDex.Mobile.App.JobCreateScaleView;
				var item = CustomFragmentAdapter.GetItem(sender, e) as ObveDex.Mobile.Common.BaseViewObject;
				if (null != item && null != view)
				{
					view.SelectedScaleItem = item;
					// Rebuilds the controls from the view so the newly selected scale shows at
					// once.
					ReinitializeControls(Instance);
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 「OK」ボタンがタッチされた時に発生するハンドラメソッド
		/// </summary>
		/// <param name="sender">イベント発生ｿｰｽ</param>
		/// <param name="e">イベントデータ</param>
		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				(Instance as ObveDex.Mobile.App.JobCreateScaleView).WriteMapScale(GlobalData.DataCenter);

				// 道路座標有りの場合、道路設定をスタート
				if (0 <= GlobalData.DataCenter.Horizontal.HorizontalID)
				{
					// Bool is false on this path, unlike the true that JobSelectFragment sets when
					// it opens RoadSelectFragment. Int carries the start flag as 1 or 0.
					ParcelableData data = new ParcelableData();
					data.Bool = false;
					data.Int = IsStartingApp ? 1 : 0; // スタートフラグの有無によって分岐
					StartFragment(typeof(RoadSelectFragment), data);
				}
				else
				{
					// With a negative horizontal ID the module finishes on the UI thread. If the
					// fragment is no longer attached to an activity, nothing happens.
					if (null != Activity)
					{
						// 元画面に戻り、画面を終了する
						Activity.RunOnUiThread(() =>
						{
							FinishModule(null);
						});
					}
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}
	}
}
