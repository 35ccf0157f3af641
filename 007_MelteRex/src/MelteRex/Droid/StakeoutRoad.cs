/*
 * Drives the road stakeout screens from picking a cross-section up to the point-selection screen.
 * StakeoutRoadActivity replaces the shared GlobalData.StakeoutLogic and StakeoutRoadPointLogic
 * before it shows the section-selection tabs. StakeoutRoadXSectionSelectActivity shows the same
 * tabs without resetting those objects, so it works on whatever GlobalData already holds. The tabs
 * offer a list of design sections and a user-entered section. Both call a setup method on
 * StakeoutRoadPointLogic, put a section index into ParcelableData and choose the next fragment
 * from StakeoutRoadPointLogic.StakeoutType. Each handler catches any exception and reports it
 * through MesBox.ShowUnexpected rather than letting it leave the lifecycle call.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using StakeoutType = ObveDex.Mobile.Common.CoordinateControl.StakeoutType;

namespace MelteRex.Droid
{
	//----------------------------------------------
	/// <summary>
	/// 道路盛土
	/// </summary>
	[Activity( Label = "StakeoutRoadActivity", 
		WindowSoftInputMode = Android.Views.SoftInput.AdjustResize )]
	public class StakeoutRoadActivity : BaseActivity
	{
		/// <summary>
		/// アプリケーション名取得
		/// </summary>
		public override string ApplicationTitle
		{
			// The road stakeout title is shared with StakeoutRoadXSectionSelectActivity, so both
			// activities show the same caption.
			get { return AppResources.MainMenu_Stakeout_Road; }
		}

		/// <summary>
		/// OnCreate
		/// </summary>
		/// <param name="bundle">Bundle</param>
		protected override void OnCreate( Bundle bundle )
		{
			try
			{
				// The base activity is set up first; the logic objects and the first fragment are
				// created only after it.
				base.OnCreate( bundle );

				// データを初期化しないと
				// 以前の残留しているデータを使ってしまう
				GlobalData.StakeoutLogic = new StakeoutLogic( GlobalData.DataCenter );

				// 各モジュールの初期化
				GlobalData.StakeoutRoadPointLogic = new StakeoutRoadPointLogic( GlobalData.DataCenter, StakeoutType.Road );

				//断面選択へ遷移
				StartFragment( bundle, typeof ( StakeoutRoadXSectionSelectTabFragment ) );
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}
	//----------------------------------------------
	/// <summary>
	/// 道路盛土 メニュー
	/// </summary>
	public class StakeoutRoadSubMenuFragment : BaseFragment
	{
		/// <summary>
		/// 画面UI作成
		/// </summary>
		/// <returns>BaseView</returns>
		protected override BaseView OnCreateInstance( DataCenter dataCenter )
		{
			// The menu view supplies the list items that OnListView_ItemClick maps back to
			// MenuItem values.
			return new StakeoutRoadSubMenuView();
		}

		/// <summary>
		/// メニューアイテムクリック
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">ItemClickイベント</param>
		protected override void OnListView_ItemClick( object sender, Android.Widget.AdapterView.ItemClickEventArgs e )
		{
			try
			{
				ViewDetail item = CustomFragmentAdapter.GetItem( sender, e ) as ViewDetail;

				// RoadCenter only seeds the ref argument; when GetMenuItem returns false the click
				// is ignored and no screen opens.
				StakeoutRoadSubMenuView.MenuItem menuItem = StakeoutRoadSubMenuView.MenuItem.RoadCenter;
				if ( !SelectItemData.GetMenuItem( item, ref menuItem ) )
				{
					return;
				}

				// Menu values other than the two cases below fall through the switch and do
				// nothing.
				switch ( menuItem )
				{
				// 断面配置選択
				case StakeoutRoadSubMenuView.MenuItem.XSectionSelect:
					// 断面選択
					StartFragment( typeof( StakeoutRoadXSectionSelectTabFragment ) );
					break;

				// センター配置
				case StakeoutRoadSubMenuView.MenuItem.RoadCenter:
					// 道路中心測点一覧へ
					StartFragment( typeof( StakeoutRoadCSelectPointFragment ) );
					break;
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}

	//----------------------------------------------
	/// <summary>
	/// 道路盛土用断面選択
	/// </summary>
	[Activity( Label = "StakeoutRoadXSectionSelectActivity", 
		WindowSoftInputMode = Android.Views.SoftInput.AdjustResize )]
	public class StakeoutRoadXSectionSelectActivity : BaseActivity
	{
		/// <summary>
		/// アプリケーション名取得
		/// </summary>
		public override string ApplicationTitle
		{
			get { return AppResources.MainMenu_Stakeout_Road; }
		}

		/// <summary>
		/// OnCreate
		/// </summary>
		/// <param name="bundle">Bundle</param>
		protected override void OnCreate( Bundle bundle )
		{
			try
			{
				// Unlike StakeoutRoadActivity, no new StakeoutLogic or StakeoutRoadPointLogic is
				// created, and the tabs call GlobalData.StakeoutRoadPointLogic, so that object has
				// to be set before this activity opens.
				base.OnCreate( bundle );
				
				//断面選択へ遷移
				StartFragment( bundle, typeof ( StakeoutRoadXSectionSelectTabFragment ) );
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}

	//-------------------------------------------
	/// <summary>
	/// 断面線選択タブ
	/// </summary>
	public class StakeoutRoadXSectionSelectTabFragment : BaseTabFragment
	{
		/// <summary>
		/// CreateView
		/// </summary>
		/// <param name="bundle">バンドル</param>
		public override void OnCreate( Bundle savedInstanceState )
		{
			try
			{
				base.OnCreate( savedInstanceState );

				// 設計データからの選択の追加
				TabContent tabContentL = new TabContent( typeof( StakeoutRoadXSectionSelectListFragment ), AppResources.CommonItem_XSection);
				// ユーザー指定の追加
				TabContent tabContentR = new TabContent( typeof( StakeoutRoadXSectionSelectMapFragment ), AppResources.CommonItem_XSectionUser );

				// AddをしないとTabのCountが0のままで、OnCreateView()に入らない
				TabContentList.Add( tabContentL );
				TabContentList.Add( tabContentR );

				// Opens on the design-data list (tab 0) when IsXSection reports a section,
				// otherwise on the user-entered section tab (tab 1); the indices follow the Add
				// order above.
				if ( IsXSection( GlobalData.DataCenter ) )
				{
					CurrentTab = 0;
				}
				else
				{
					CurrentTab = 1;
				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// 断面線データあり
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <returns>なし(False), あり(True)</returns>
		private static bool IsXSection( DataCenter dataCenter )
		{
                // True when Util.Find(XSectionDataAll, 0) returns an object; a null DataCenter or
                // RoadCadControl also yields true, so tab 0 is chosen in those cases as well.
                return ( dataCenter == null ||
				         dataCenter.RoadCadControl == null ||
				         Util.Find( dataCenter.RoadCadControl.XSectionDataAll, 0 ) != null );
		}
	}

	//-------------------------------------------
	// 設計データ断面線選択リスト
	//-------------------------------------------
	public class StakeoutRoadXSectionSelectListFragment : BaseXSectionSelectFragment
	{
		#region イベント

		/// <summary>
		/// OKｸﾘｯｸ
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnButtonOKClicked( object sender, EventArgs e )
		{
			try
			{
				// The view supplies the chosen section's index after SetupXSection has configured
				// the logic; that index travels to the next fragment in ParcelableData.
				BaseXSectionSelectView view = Instance as BaseXSectionSelectView;
				// 断面選択
				GlobalData.StakeoutRoadPointLogic.SetupXSection();
               
				// インデックスを送信
				ParcelableData = new ParcelableData();
				ParcelableData.Index = view.GetXSectionIndex();
               
				// Road, SurveyBuivCorrection and any type not listed open
				// StakeoutRoadSelectPointFragment; CogoBuiv and SurveyBuiv open their own
				// point-selection fragments. The user-section tab repeats this routing, so a new
				// StakeoutType needs both switches updated.
				switch ( GlobalData.StakeoutRoadPointLogic.StakeoutType )
				{
				case StakeoutType.Road:
				case StakeoutType.SurveyBuivCorrection:
				default:
					StartFragmentEx( typeof( StakeoutRoadSelectPointFragment ), ParcelableData );
					return;

				case StakeoutType.CogoBuiv:
					StartFragmentEx( typeof( CogoRoadSelectPointFragment ), ParcelableData );
					return;

				case StakeoutType.SurveyBuiv:
					StartFragmentEx( typeof( SurveyAsBuiltSelectPointFragment ), ParcelableData );
					return;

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


	//-------------------------------------------
	// 座標直接入力
	//-------------------------------------------
	public class StakeoutRoadXSectionSelectMapFragment : BaseXSectionUserSelectFragment
	{
		/// <summary>
		/// 入力欄表示切り替え
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();

				// The user-entered tab shows the OK button after base.OnStart so the section can
				// be confirmed.
				VisibleButtonOK = true;
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// OKボタン押下
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnButtonOKClick( object sender, EventArgs e )
		{
			try
			{
				// OK only calls CalcUserXSection; setting up StakeoutRoadPointLogic and moving on
				// are done in OnDoWork, not here.
				CalcUserXSection();
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}

		/// <summary>
		/// ワーク処理
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント</param>
		protected override void OnDoWork( object sender, EventArgs e )
		{
			try
			{
				// 断面選択
				GlobalData.StakeoutRoadPointLogic.SetupUserXSection( Instance.UserXSection );
               
				// インデックスを送信
				ParcelableData = new ParcelableData();
				// Index is always 0 here; the section itself reaches the logic through
				// SetupUserXSection rather than as a list position.
				ParcelableData.Index = 0;
               
				// Same routing as the list tab's OK handler.
				switch ( GlobalData.StakeoutRoadPointLogic.StakeoutType )
				{
				case StakeoutType.Road:
				case StakeoutType.SurveyBuivCorrection:
				default:
					StartFragmentEx( typeof( StakeoutRoadSelectPointFragment ), ParcelableData );
					return;

				case StakeoutType.CogoBuiv:
					StartFragmentEx( typeof( CogoRoadSelectPointFragment ), ParcelableData );
					return;

				case StakeoutType.SurveyBuiv:
					StartFragmentEx( typeof( SurveyAsBuiltSelectPointFragment ), ParcelableData );
					return;

				}
			}

			catch ( Exception ex )
			{
				MesBox.ShowUnexpected( ex );
				return;
			}
		}
	}
}
