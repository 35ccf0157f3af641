/*
 * Runs two total-station setup flows, each a chain of input, measurement and result pages, plus a
 * single backsight-check page. The benchmark flow goes from StationBenchmarkFragment through
 * StationBenchmarkMeasureFragment to StationBenchmarkResultsFragment and shares
 * GlobalData.StationBenchmarkLogicData. The known-point flow mirrors it through
 * GlobalData.StationKnownPointLogicData and ends by creating a station and possibly opening
 * lock-and-go. StationBSCheckFragment measures once and ends the module. Each page moves on only
 * when its view's DoWork returns true. The known-point input page also keeps its chosen coordinate
 * and a search radius in GlobalData.SelectData while it exists.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	/// <summary>
	/// BM設置画面
	/// </summary>
	public class StationBenchmarkFragment : BaseReferencePositionFragment
	{
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseReferencePositionView</returns>
		protected override BaseReferencePositionView OnCreateInstance( DataCenter dataCenter )
		{
			// The input, measure and results views all receive the same StationBenchmarkLogicData,
			// which carries the entered values forward through the flow.
			return new StationBenchmarkView( GlobalData.StationBenchmarkLogicData );
		}

		/// <summary>
		/// 画面初期化(1回のみ)
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// 画面非表示
		/// </summary>
		public override void OnPause()
		{
			try
			{
				base.OnPause();

				StationBenchmarkView view = Instance as StationBenchmarkView;
				// Calls WriteReg on the view's ViewHeightInstWay each time the page is paused,
				// whether or not OK was pressed, so leaving the page still writes that control's
				// value.
				view.ViewHeightInstWay.WriteReg();
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}	
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override async void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				StationBenchmarkView view = Instance as StationBenchmarkView;

				// This async void handler catches errors from the awaited DoWork itself; a false
				// result keeps the user on the input page.
				if ( view != null && await view.DoWork() )
				{
					StartFragment( typeof ( StationBenchmarkMeasureFragment ) );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}

	//-------------------------
	/// <summary>
	/// BM設置 測定ページ
	/// </summary>
	public class StationBenchmarkMeasureFragment : BaseMeasureTSFragment
	{
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// TSControl and TargetSetData supply the instrument side, and the logic data links
			// back to what the input page entered.
			return new StationBenchmarkMeasureView( dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StationBenchmarkLogicData );
		}

		/// <summary>
		/// １回のみの画面構築処理
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnButtonOKClicked( object sender, EventArgs e )
		{
			try
			{
				base.OnButtonOKClicked( sender, e );

				StationBenchmarkMeasureView view = Instance as StationBenchmarkMeasureView;

				// DoWork is synchronous here, unlike on the input and results pages, which await
				// theirs.
				if ( view != null && view.DoWork() )
				{
					StartFragment( typeof( StationBenchmarkResultsFragment ) );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}

	//-------------------------
	/// <summary>
	/// BM設置 結果ページ
	/// </summary>
	public class StationBenchmarkResultsFragment : BaseFragment
	{
		#region イベント
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// The station currently held in DataCenter is handed to the results view along with
			// the benchmark data.
			return new StationBenchmarkResultsView( GlobalData.StationBenchmarkLogicData, GlobalData.DataCenter.CurrentStation );
		}

		/// <summary>
		/// 画面初回処理
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override async void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				StationBenchmarkResultsView view = Instance as StationBenchmarkResultsView;

				// UpdateStation is passed as a callback so the view can hand over the finished
				// Station; FinishModule runs only after DoWork returns true.
				if ( view != null && await view.DoWork( GlobalData.TSControl, UpdateStation ) )
				{
					FinishModule( null );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		private void UpdateStation( Station station )
		{
			// The benchmark flow updates an existing station, whereas the known-point flow creates
			// one through ProjectSallyStationTools.CreateStation.
			ProjectSallyStationTools.UpdateStation( station );
		}

		#endregion
	}

	//-------------------------
	/// <summary>
	/// BS検測画面
	/// </summary>
	public class StationBSCheckFragment : BaseMeasureTSFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			return new StationBSCheckView( dataCenter, GlobalData.TSControl, GlobalData.TargetSetData );
		}

		/// <summary>
		/// 画面初回処理
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true; 
				// The centre button gets the Reset caption but is hidden when the page starts.
				ButtonCenterCaption = AppResources.CommonCaption_Reset;
				VisibleButtonCenter = false;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override async void OnButtonOKClicked( object sender, EventArgs e )
		{
			try
			{
				base.OnButtonOKClicked( sender, e );

				StationBSCheckView view = Instance as StationBSCheckView;

				if ( view != null && await view.DoWork() )
				{
					// A passed check ends the module directly; this flow has no result page.
					FinishModule( null );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		#endregion
	}


	//-------------------------
	/// <summary>
	/// 既知点設置画面
	/// </summary>
	public class StationKnownPointFragment : BaseReferencePositionFragment
	{
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseReferencePositionView</returns>
		protected override BaseReferencePositionView OnCreateInstance( DataCenter dataCenter )
		{
			StationKnownPointView view = new StationKnownPointView( GlobalData.StationKnownPointLogicData );
			// Registers OnCoordInstChanged so that each change to the view's coordinate selection
			// updates GlobalData.SelectData.
			view.SetCoordInstChanged( OnCoordInstChanged );
			return view;
		}

		/// <summary>
		/// CoordInstの変更を通知する
		/// </summary>
		private void OnCoordInstChanged()
		{
			StationKnownPointView view = (Instance as StationKnownPointView);
			if ( view != null )
			{
				if ( view.ViewCoordInst.Item != null )
				{
					// A chosen point sets CoordInst together with a RadiusInst of Distance(150).
					// Clearing the selection resets both to null and Distance.DataEmpty, so here
					// the pair is always set or cleared together.
					GlobalData.SelectData.CoordInst = view.ViewCoordInst.Item;
					GlobalData.SelectData.RadiusInst = new ObveDex.Mobile.Common.Distance( 150 );
				}
				else
				{
					GlobalData.SelectData.CoordInst = null;
					GlobalData.SelectData.RadiusInst = ObveDex.Mobile.Common.Distance.DataEmpty;
				}
			}
		}

		/// <summary>
		/// 画面初期化(1回のみ)
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// 画面非表示
		/// </summary>
		public override void OnPause()
		{
			try
			{
				base.OnPause();

				StationKnownPointView view = Instance as StationKnownPointView;
				// Same write-on-pause as the benchmark input page.
				view.ViewHeightInstWay.WriteReg();
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override async void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				StationKnownPointView view = Instance as StationKnownPointView;

				if ( view != null && await view.DoWork() )
				{
					// StartFragmentProgress is used here, where the benchmark flow uses
					// StartFragment.
					StartFragmentProgress( typeof ( StationKnownPointMeasureFragment ) );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// オプションメニューアイテムが選択されたとき
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnOptionsItemSelected( object sender, EventArgs e )
		{
			try
			{
				base.OnOptionsItemSelected( sender, e );

				// Setting only seeds the ref argument; when GetMenuItem returns false the
				// selection is ignored.
				StationKnownPointView.OptionMenuItem item = StationKnownPointView.OptionMenuItem.Setting;
				if ( !SelectItemData.GetMenuItem( sender, ref item ) )
				{
					return;
				}

				// 検索条件設定
				if ( item == StationKnownPointView.OptionMenuItem.Setting )
				{
					StartFragment( typeof( StationKnownPointSettingsFragment ) );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void OnDestroy()
		{
			try
			{
				// Clears the shared selection before base.OnDestroy so CoordInst and RadiusInst do
				// not outlive this page.
				GlobalData.SelectData.CoordInst = null;
				GlobalData.SelectData.RadiusInst = ObveDex.Mobile.Common.Distance.DataEmpty;
				base.OnDestroy();
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}

	//-------------------------
	/// <summary>
	/// 既知点設置 測定ページ
	/// </summary>
	public class StationKnownPointMeasureFragment : BaseMeasureTSFragment
	{
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			return new StationKnownPointMeasureView( dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StationKnownPointLogicData );
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnButtonOKClicked( object sender, EventArgs e )
		{
			try
			{
				base.OnButtonOKClicked( sender, e );
				
				StationKnownPointMeasureView view = Instance as StationKnownPointMeasureView;

				// DoWork is synchronous, as on the benchmark measure page; only a true result
				// moves on to the results page.
				if ( view != null && view.DoWork() )
				{
					StartFragment( typeof( StationKnownPointResultsFragment ) );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}

	//-------------------------
	/// <summary>
	/// 既知点設置 結果ページ
	/// </summary>
	public class StationKnownPointResultsFragment : BaseFragment
	{
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			return new StationKnownPointResultsView( GlobalData.StationKnownPointLogicData );
		}

		/// <summary>
		/// 画面初回処理
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKｸﾘｯｸｲﾍﾞﾝﾄ処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				// プログレス
				Progress = new CustomProgressDialog( Activity );
				Progress.Message = AppResources.CommonMessage_ProgressDoing;
				// The dialog runs DoWork, which dismisses it on every path, including a false
				// result and an exception.
				Progress.Show( DoWork );
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		private async void DoWork()
		{
			try
			{
				StationKnownPointResultsView view = Instance as StationKnownPointResultsView;

				// CreateStation is the callback that receives the new station, its coordBS and the
				// setup way.
				if ( view != null && await view.DoWork( GlobalData.TSControl, CreateStation ) )
				{
					// ロックアンドゴー開始
					if ( await Utility.EnableLockAndGoInit( GlobalData.TSControl ) )
					{
						// When EnableLockAndGoInit succeeds, the lock-and-go page opens with Bool
						// set to true; otherwise the module ends here.
						ParcelableData parcelableData = new ParcelableData();
						parcelableData.Bool = true;
						StartFragment( typeof( UtilityLockAndGoFragment ), parcelableData );
					}
					else
					{
						// モジュール終了
						FinishModule( null );
					}
				}

				// プログレス終了
				Progress.Dismiss();
			}

			catch ( Exception ex )
			{
				// プログレス終了
				Progress.Dismiss();
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		private void CreateStation( Station station, SurveyCoordinate coordBS, StationSetupPrmIO.Station_SetupWay way )
		{
			// 途中点
			if ( way == StationSetupPrmIO.Station_SetupWay.StationBS )
			{
				// For the StationBS way the coordinate argument is null, and every other way
				// passes coordBS; the second argument is true in both cases.
				ProjectSallyStationTools.CreateStation( station, true, null );
			}
			else
			{
				ProjectSallyStationTools.CreateStation( station, true, coordBS );
			}
		}
	}
}
