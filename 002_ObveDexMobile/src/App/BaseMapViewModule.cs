using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 地図系のビューの基底クラスです。
	/// </summary>
	public abstract class BaseMapViewModule : BaseDetailMapView
	{
		/// <summary>
		/// Leaves DataCenter and CadControlType unset; OnInitialzeView reads both, so views built
		/// this way must set them first.
		/// </summary>
		internal BaseMapViewModule()
		{

		}

		/// <summary>
		/// インスタンスの作成
		/// </summary>
		public BaseMapViewModule(DataCenter dataCenter, Cad.CadControl.Type type)
		{
			DataCenter = dataCenter;
			CadControlType = type;
		}

		/// <summary>表示範囲(2点:対角)</summary>
		public Coordinate[] ZoomRange { get; set; }

		/// <summary>デバッグ　地図のズーム範囲にdxfの範囲を使用するか</summary>
		public bool UseCadZoomRange { get; set; }

		/// <summary>
		/// CADコントロールの初期化 子クラスでオーバーライドして使用
		/// </summary>
		public virtual void OnInitializeControls(Cad.CadControl cadcontrol, bool doForce = false)
		{
			// nothing
		}

		/// <summary>
		/// 測定で計測された座標の表示・非表示を切り替える。
		/// </summary>
		/// <param name="cadcontrol">地図コントロール。</param>
		/// <param name="visible">表示かどうか。</param>
		public virtual void SetVisibelMeasuredPoints(Cad.CadControl cadcontrol, bool visible)
		{
			// nothing
		}

		/// <summary>
		/// View表示後にロックをした状態で行う処理を通知するメソッド
		/// </summary>
		public override void OnInitialzeView()
		{
			// マップ表示
			this.MapInfo.SetVisibleCadControl(DataCenter.CadControlPrmIO, CadControlType);
		}
	}
}
