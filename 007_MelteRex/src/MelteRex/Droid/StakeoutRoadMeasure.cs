/*
 * Handles stakeout measuring, the measure-item settings tabs and the result and record pages that
 * follow. The TS and GNSS measure fragments build their views from GlobalData controls and the
 * shared StakeoutLogic, preload its target coordinate, and open StakeoutResultTabFragment once the
 * view's DoWork reports true. The result tab set holds a results page and a coordinate-record
 * page. Both pages build a StakeoutAllLogic from the five stakeout logic objects in GlobalData and
 * return to StakeoutLogic.BackPageType. Several pages here read StakeoutLogic.StakeoutInfo, so it
 * has to be filled before these screens open.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	//-------------------------
	/// <summary>
	/// 測定取返し画面(TS)
	/// </summary>
	public class StakeoutMeasureFragment : BaseStakeoutMeasureTSFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// The view takes TS control, target settings and StakeoutLogic from GlobalData as they
			// are when the page is created.
			StakeoutMeasureView view = new StakeoutMeasureView( dataCenter,
			                                                    GlobalData.TSControl,
			                                                    GlobalData.TargetSetData,
			                                                    GlobalData.StakeoutLogic );

			// The target point comes from StakeoutLogic.StakeoutInfo, so StakeoutInfo has to be
			// set before this page is created.
			view.SetCoordinate( GlobalData.StakeoutLogic.StakeoutInfo.TargetCoordinate );

			return view;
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
                
				StakeoutMeasureView view = Instance as StakeoutMeasureView;

				if ( view != null )
				{
					// Because the handler is async void, this try block is what catches failures
					// from awaiting DoWork; a false result leaves the user on this page.
					if ( await view.DoWork() )
					{
						StartFragment( typeof ( StakeoutResultTabFragment ) );
					}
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
	/// 測定取返し画面(GNSS)
	/// </summary>
	public class StakeoutMeasureGNSSFragment : BaseStakeoutMeasureGNSSFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// Built the same way as the TS page, but with GNSSControl and without target settings.
			StakeoutMeasureGNSSView view = new StakeoutMeasureGNSSView( dataCenter,
			                                                            GlobalData.GNSSControl,
			                                                            GlobalData.StakeoutLogic );

			view.SetCoordinate( GlobalData.StakeoutLogic.StakeoutInfo.TargetCoordinate );

			return view;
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
                
				StakeoutMeasureGNSSView view = Instance as StakeoutMeasureGNSSView;

				if ( view != null )
				{
					// Mirrors the TS handler: only a true result from DoWork moves on to the
					// result tabs.
					if ( await view.DoWork() )
					{
						StartFragment( typeof ( StakeoutResultTabFragment ) );
					}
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
	/// 測定取返しについて
	/// </summary>
	public class StakeoutMeasureItemSetTabFragment : BaseTabFragment
	{
		/// <summary>
		/// OnCreate
		/// </summary>
		/// <param name="bundle">バンドル</param>
		public override void OnCreate( Android.OS.Bundle savedInstanceState )
		{
			try
			{
				base.OnCreate( savedInstanceState );

				// タブの内容を追加
				TabContent tabContent0                 = new TabContent( typeof ( StakeoutMeasureItemSetFragmentTab1 ),
				                                                         BaseMeasureItemSetView.TabName_Raw );
				TabContent tabContentDistance          = new TabContent( typeof ( StakeoutMeasureItemSetFragmentTab2 ),
				                                                         BaseMeasureItemSetView.TabName_Distance );
				TabContent tabContentSlopeDistance     = new TabContent( typeof ( StakeoutMeasureItemSetFragmentTab3 ),
				                                                         BaseMeasureItemSetView.TabName_Slope );
				TabContent tabContentCoordDifferential = new TabContent( typeof ( StakeoutMeasureItemSetFragmentTab4 ),
				                                                         BaseMeasureItemSetView.TabName_Coord );


				// AddをしないとTabのCountが0のままで、OnCreateView()に入らない
				TabContentList.Add( tabContent0 );
				// The tab order matches the item-set index each page passes: Tab1 to Tab4 use
				// indices 0 to 3 in the same order as these Adds.
				TabContentList.Add( tabContentDistance );
				TabContentList.Add( tabContentSlopeDistance );
				TabContentList.Add( tabContentCoordDifferential );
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
	/// 測定データ使用・設定
	/// 指定項目対象一
	/// </summary>
	public class StakeoutMeasureItemSetFragmentTab1 : BaseMeasureItemSetFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// Index 0 selects the first item set; false and ModeType.Stakeout are passed by every
			// tab here, and only the index differs.
			return new BaseMeasureItemSetView( 0, false, BaseMeasureItemPrmIO.ModeType.Stakeout );
		}

		#endregion
	}

	//-------------------------
	/// <summary>
	/// 測定データ使用・設定
	/// 指定項目対象二
	/// </summary>
	public class StakeoutMeasureItemSetFragmentTab2 : BaseMeasureItemSetFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// Index 1, paired with the second tab added in StakeoutMeasureItemSetTabFragment.
			return new BaseMeasureItemSetView( 1, false, BaseMeasureItemPrmIO.ModeType.Stakeout );
		}

		#endregion
	}

	//-------------------------
	/// <summary>
	/// 測定データ使用・設定
	/// 指定項目対象三
	/// </summary>
	public class StakeoutMeasureItemSetFragmentTab3 : BaseMeasureItemSetFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// Index 2, paired with the third tab.
			return new BaseMeasureItemSetView( 2, false, BaseMeasureItemPrmIO.ModeType.Stakeout );
		}

		#endregion
	}

	//-------------------------
	/// <summary>
	/// 測定データ使用・設定
	/// 指定項目対象四
	/// </summary>
	public class StakeoutMeasureItemSetFragmentTab4 : BaseMeasureItemSetFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// Index 3, paired with the fourth tab.
			return new BaseMeasureItemSetView( 3, false, BaseMeasureItemPrmIO.ModeType.Stakeout );
		}

		#endregion
	}


	//-------------------------
	/// <summary>
	/// 座標盛土タブ
	/// </summary>
	public class StakeoutResultTabFragment : BaseTabFragment
	{
		/// <summary>
		/// OnCreate
		/// </summary>
		/// <param name="bundle">バンドル</param>
		public override void OnCreate( Android.OS.Bundle savedInstanceState )
		{
			try
			{
				base.OnCreate( savedInstanceState );

				// タブの内容を追加
				TabContent tabContent0 = new TabContent( typeof ( StakeoutResultFragment ), AppResources.CommonCaption_Results );
				// This second tab holds StakeoutSaveCoordFragment, the coordinate-record page that
				// OnResume can select as tab 1.
				TabContent tabContentDistance = new TabContent( typeof ( StakeoutSaveCoordFragment ), AppResources.CommonCaption_Record );

				// AddをしないとTabのCountが0のままで、OnCreateView()に入らない
				TabContentList.Add( tabContent0 );
				TabContentList.Add( tabContentDistance );
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		//------------------------------------------------
		/// <summary>
		/// OnResume
		/// 結果座標画面へ直接戻った時は自動で座標記録ページを表示する
		/// </summary>
		public override void OnResume()
		{
			try
			{
				// Runs on every return to this tab set, not only the first show, so the record tab
				// is selected again each time the conditions below hold.
				base.OnResume();

				// タイトルをセットする
				SetTitle( AppResources.StakeoutResult_Title );
				// 設置済みの状態で
				if ( GlobalData.DataCenter.CurrentStation.SetupDone )
				{
					// パラメータ
					StakeoutPrmIO prmIO = new StakeoutPrmIO();
					// A new StakeoutPrmIO is read on every resume, so the current SaveCoordinate
					// setting is the one used each time.
					prmIO.Read();
					// 座標保存するに設定
					if ( prmIO.SaveCoordinate )
					{
						// 座標記録ページを表示する
						CurrentTab = 1;
					}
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
	/// 結果ページ
	/// </summary>
	public class StakeoutResultFragment : BaseFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// The results view reads from the shared StakeoutLogic rather than from the DataCenter
			// passed in.
			return new StakeoutResultView( GlobalData.StakeoutLogic );
		}

		// 算出
		//----------------------------------------------
		/// <summary>
		/// 画面初回処理
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
				// The OK button is relabelled with the Record caption on this page.
				ButtonOKCaption = AppResources.CommonCaption_Record;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKボタンクリック
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				// A new StakeoutAllLogic is built on each click from the five stakeout logic
				// objects held in GlobalData and handed to the view's DoWork.
				StakeoutAllLogic logic = new StakeoutAllLogic( GlobalData.StakeoutAngleDistanceLogic,
				                                               GlobalData.StakeoutCornerLogic,
				                                               GlobalData.StakeoutDivisionLogic,
				                                               GlobalData.StakeoutOffsetLogic,
				                                               GlobalData.StakeoutRoadPointLogic );
                
				StakeoutResultView resultsView = Instance as StakeoutResultView;
				if ( resultsView != null )
				{
					resultsView.DoWork( logic );
                    
					// Returns to the page named by StakeoutLogic.BackPageType without checking any
					// result from DoWork, unlike the record page, which returns only when DoWork
					// reports true.
					BackToFragmentEx( GlobalData.StakeoutLogic.BackPageType );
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
	/// 座標保存
	/// </summary>
	public class StakeoutSaveCoordFragment : BaseCoordInputFragment
	{
		#region イベント

		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			return new StakeoutSaveCoordView( dataCenter );
		}

		/// <summary>
		/// パラメータの情報を使って画面初期化
		/// </summary>
		protected override void OnGetParcelableData()
		{
			try
			{
				// ローカル変数.
				StakeoutSaveCoordView view = Instance as StakeoutSaveCoordView;

				if ( view != null )
				{
					// Fills the record form from StakeoutLogic.StakeoutInfo, the same shared
					// object the measure pages read their target from.
					view.Initialize( GlobalData.StakeoutLogic.StakeoutInfo );
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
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
		/// OKボタンクリック
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override async void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				// The base OK handling runs first, then the logic bundle is built the same way as
				// on the results page.
				base.OnButtonOKClick( sender, e );
                
				StakeoutSaveCoordView view = Instance as StakeoutSaveCoordView;
                StakeoutAllLogic logic = new StakeoutAllLogic( GlobalData.StakeoutAngleDistanceLogic,
					GlobalData.StakeoutCornerLogic,
					GlobalData.StakeoutDivisionLogic,
					GlobalData.StakeoutOffsetLogic,
					GlobalData.StakeoutRoadPointLogic);

				// The && keeps DoWork from running when the view is not a StakeoutSaveCoordView; a
				// false result keeps the user on the record page.
				if ( view != null && await view.DoWork(logic))
				{
					BackToFragmentEx( GlobalData.StakeoutLogic.BackPageType );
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
}
