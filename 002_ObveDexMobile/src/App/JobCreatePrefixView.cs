/*
 * Builds the job-creation screen where the user picks a point display style and then a prefix for
 * each point kind (NO, IP, BC, EC, KA, KE, SP). The constructor creates the views in Initialize,
 * attaches the style selector's change handler, sets the initial style and runs the handler once,
 * so every prefix list is filled before the screen is used. Each style change runs the handler
 * again, which rebuilds all seven lists; only the NO and SP lists and the NO field's enabled state
 * depend on the style. DoWork reads the current selections and passes them to
 * JobLogic.SetJobCreatePrefixView.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>2Dジョブ作成：接頭文字設定のビュー</summary>
	public class JobCreatePrefixView: BaseView
	{
		//---------------------------------------------------------------
		//	コンストラクタ
		//---------------------------------------------------------------

		/// <summary>コンストラクタ</summary>
		JobCreatePrefixView()
		{
		}
		/// <summary>コンストラクタ</summary>
		internal JobCreatePrefixView(JobLogic jobLogic, PointDspStyle pointDspStyle)
		{
			// Initialize has to run first because it creates ViewPointDspStyle and the prefix
			// views that the following lines and the handler use.
			Initialize();
			this.JobLogic		= jobLogic;
			ViewPointDspStyle.SelectedChanged += ViewPointDspStyle_SelectedChanged;
			ViewPointDspStyle.Item				= pointDspStyle;
			// The handler is called directly so the prefix lists match the initial style even if
			// setting Item raises no event; if it does raise one, the lists are just rebuilt a
			// second time.
			ViewPointDspStyle_SelectedChanged(this, System.EventArgs.Empty);
		}

		/// <summary>初期化</summary>
		private void Initialize()
		{
			// Each view object is added to ViewList right after it is created, style selector
			// first and then the seven prefix fields.
			this.ViewList		= new List<BaseViewObject>();
			this.ViewTitle		= Resources.JobManagerTitle_Create;
			this.LayoutType		= LayoutType.Setting;

			//点DLｽﾀｲﾙ
			this.ViewPointDspStyle	= new View_PointDspStyle();
			this.ViewList.Add(this.ViewPointDspStyle);

			//区間始終点NO
			this.ViewNO		= new ViewString() {  };
			this.ViewList.Add(this.ViewNO);

			//点DL:IP
			this.ViewIP		= new ViewString() {  };
			this.ViewList.Add(this.ViewIP);

			//点DL:BC
			this.ViewBC		= new ViewString() {  };
			this.ViewList.Add(this.ViewBC);

			//点DL:EC
			this.ViewEC		= new ViewString() {  };
			this.ViewList.Add(this.ViewEC);

			//点DL:KA
			this.ViewKA		= new ViewString() {  };
			this.ViewList.Add(this.ViewKA);

			//点DL:KE
			this.ViewKE		= new ViewString() {  };
			this.ViewList.Add(this.ViewKE);

			//点DL:SP
			this.ViewSP		= new ViewString() {  };
			this.ViewList.Add(this.ViewSP);
		}

		/// <summary>ジョブ管理ロジック</summary>
		private JobLogic JobLogic { get; set; }

		/// <summary>NO　接頭文字一覧</summary>
		private static List<string> GetListNO(PointDspStyle pointDspStyle)
		{
			// A style not matched by the switch leaves the list empty.
			List<string> list	= new List<string>();
            switch (pointDspStyle)
            {
                // For NO_AddDist there are four choices; the handler selects the first, so the NO
                // prefix defaults to "NO.".
                case PointDspStyle.NO_AddDist:       //順NO+追加距離
					list.Add("NO.");
					list.Add("NO");
					list.Add("No.");
					list.Add("No");
					break;
				case PointDspStyle.CumulativeDist:   //累距
					// CumulativeDist offers only the empty string, so the NO prefix is always
					// blank for this style; the handler also disables the NO field in this case.
					list.Add("");
					break;
				case PointDspStyle.SP_CumulativeDist://SP距離＋累距
					// For SP_CumulativeDist the NO field uses "SP", and the SP field then offers
					// "MC" instead (see GetListSP).
					list.Add("SP");
					break;
            }
			return list;
		}

		/// <summary>IP　接頭文字一覧</summary>
		private static List<string> GetListIP()
		{
			// A new list is returned on each call, so no list instance is shared between handler
			// runs.
			return new List<string>()
				{
					"IP.","IP"
				};
		}

		/// <summary>BC　接頭文字一覧</summary>
		private static List<string> GetListBC()
		{
			return new List<string>()
				{
					"BC.","BC"
				};
		}

		/// <summary>EC　接頭文字一覧</summary>
		private static List<string> GetListEC()
		{
			return new List<string>()
				{
					"EC.","EC"
				};
		}

		/// <summary>KA　接頭文字一覧</summary>
		private static List<string> GetListKA()
		{
			// KA and KE have a single choice each, so their selection is fixed once the first item
			// is selected.
			return new List<string>()
				{
					"KA"
				};
		}

		/// <summary>KE　接頭文字一覧</summary>
		private static List<string> GetListKE()
		{
			return new List<string>()
				{
					"KE"
				};
		}
		/// <summary>SP　接頭文字一覧</summary>
		private static List<string> GetListSP(PointDspStyle pointDspStyle)
		{
			// A style not matched by the switch leaves the list empty.
			List<string> list	= new List<string>();
            switch (pointDspStyle)
            {
                case PointDspStyle.NO_AddDist:       //順NO+追加距離
                // NO_AddDist falls through to CumulativeDist, so both styles get the same "SP." /
                // "SP" choices.
                case PointDspStyle.CumulativeDist:   //累距
					list.Add("SP.");
					list.Add("SP");
					break;
				case PointDspStyle.SP_CumulativeDist://SP距離＋累距
					// With SP_CumulativeDist the "SP" prefix is taken by the NO field, and the SP
					// field offers only "MC".
					list.Add("MC");
					break;
            }
			return list;
		}

		/// <summary>[点DLｽﾀｲﾙ]変更された時ののイベント</summary>
		private void ViewPointDspStyle_SelectedChanged(object sender, System.EventArgs e)
		{
			// The style is read once here and drives the NO list, the SP list and whether the NO
			// field is enabled.
			PointDspStyle dspStyle	= this.ViewPointDspStyle.Item;

			//------------------
			// 序点値名称関連
			//------------------
			#region 序点値名称関連
			//SEQ.+序点値
			this.ViewNO.Clear();
            // Every field follows the same order: Clear, label, AddRange, select first. Clearing
            // first keeps options from the previous style from building up across repeated runs.
            this.ViewNO.TextMain = Resources.JobManagerPointPrefix_NO;
            this.ViewNO.AddRange(GetListNO(dspStyle));
            // The first option becomes the default, e.g. "NO." for NO_AddDist. The field is then
            // disabled only for CumulativeDist, whose only option is the empty string.
            this.ViewNO.SelectFirstStackList();
            //入力できないようにする
            this.ViewNO.Enabled	= (dspStyle != PointDspStyle.CumulativeDist);

			//点DL:IP
			this.ViewIP.Clear();
            this.ViewIP.TextMain = Resources.JobManagerPointPrefix_IP;
            // IP, BC, EC, KA and KE do not depend on the style, but they are rebuilt anyway, so
            // any style change resets them to their first option.
            this.ViewIP.AddRange(GetListIP());
            this.ViewIP.SelectFirstStackList();

			//点DL:BC
			this.ViewBC.Clear();
            this.ViewBC.TextMain = Resources.JobManagerPointPrefix_BC;
            this.ViewBC.AddRange(GetListBC());
            this.ViewBC.SelectFirstStackList();

			//点DL:EC
			this.ViewEC.Clear();
            this.ViewEC.TextMain = Resources.JobManagerPointPrefix_EC;
            this.ViewEC.AddRange(GetListEC());
            this.ViewEC.SelectFirstStackList();

			//点DL:KA
			this.ViewKA.Clear();
            this.ViewKA.TextMain = Resources.JobManagerPointPrefix_KA;
            this.ViewKA.AddRange(GetListKA());
            this.ViewKA.SelectFirstStackList();

			//点DL:KE
			this.ViewKE.Clear();
            this.ViewKE.TextMain = Resources.JobManagerPointPrefix_KE;
            this.ViewKE.AddRange(GetListKE());
            this.ViewKE.SelectFirstStackList();

			//点DL:SP
			this.ViewSP.Clear();
            this.ViewSP.TextMain = Resources.JobManagerPointPrefix_SP;
            // This is the only list besides NO that depends on the style: "SP." for NO_AddDist and
            // CumulativeDist, "MC" for SP_CumulativeDist.
            this.ViewSP.AddRange(GetListSP(dspStyle));
            this.ViewSP.SelectFirstStackList();
			#endregion
		}

		/// <summary>[点DLｽﾀｲﾙ]のビュー</summary>
		public class View_PointDspStyle: ViewObject
		{
			/// <summary>コンストラクタ</summary>
			public View_PointDspStyle()
				: base()
			{
				// The three styles are added in enum order, each pairing the enum value with the
				// text from ToString(PointDspStyle). The Item getter depends on this pairing.
				StackList.Add(new SelectItemData(PointDspStyle.NO_AddDist,			ToString(PointDspStyle.NO_AddDist)));
				StackList.Add(new SelectItemData(PointDspStyle.CumulativeDist,		ToString(PointDspStyle.CumulativeDist)));
				StackList.Add(new SelectItemData(PointDspStyle.SP_CumulativeDist,	ToString(PointDspStyle.SP_CumulativeDist)));
				this.TextMain		= Resources.JobManagerPointPrefix_Type;
				this.ViewControlType= ViewControlType.Select;
			}

			/// <summary>データ</summary>
			public PointDspStyle Item
			{
				// The cast assumes the selected entry's Data is a PointDspStyle, which holds for
				// all three entries added in the constructor.
				get { return (PointDspStyle)this.SelectItemData.Data; }
				// Both the value and its display text are passed, so the shown label matches the
				// style.
				set { SetData(value, ToString(value)); }
			}

			/// <summary>文字列に変換して返す</summary>
			public override string ToString()
			{
				// The text shown comes from the current selection, not from the object type.
				return ToString(this.Item);
			}

			/// <summary>文字列に変換して返す</summary>
			private static string ToString(PointDspStyle pointType)
			{
                switch (pointType)
                {
                    case PointDspStyle.NO_AddDist:       //順NO+追加距離
						return Resources.JobManagerPointDspStyle_NO_AddDist;
					case PointDspStyle.CumulativeDist:   //累距
						return Resources.JobManagerPointDspStyle_CumulativeDist;
					case PointDspStyle.SP_CumulativeDist://SP距離＋累距
						return Resources.JobManagerPointDspStyle_SP_CumulativeDist;
				}
				// A value outside the three known styles maps to the empty string.
				return "";
				
			}
		}


		//---------------------------------------------------------------
		//	公開プロパティ
		//---------------------------------------------------------------

		/// <summary>[点DLｽﾀｲﾙ]のビュー</summary>
		public View_PointDspStyle ViewPointDspStyle { get; set; }

		/// <summary>NO　接頭文字一覧</summary>
		public ViewString ViewNO { get; set; }

		/// <summary>IP　接頭文字一覧</summary>
		public ViewString ViewIP { get; set; }

		/// <summary>BC　接頭文字一覧</summary>
		public ViewString ViewBC { get; set; }

		/// <summary>EC　接頭文字一覧</summary>
		public ViewString ViewEC { get; set; }

		/// <summary>KA　接頭文字一覧</summary>
		public ViewString ViewKA { get; set; }

		/// <summary>KE　接頭文字一覧</summary>
		public ViewString ViewKE { get; set; }

		/// <summary>SP　接頭文字一覧</summary>
		public ViewString ViewSP { get; set; }

		//---------------------------------------------------------------
		//	公開メソッド
		//---------------------------------------------------------------

		/// <summary>仕事(画面に表示されてから行われる処理)を実行する</summary>
		public bool DoWork()
		{
			// These initial values are always replaced through GetViewData's out parameters.
			PointDspStyle pointDspStyle		= PointDspStyle.NO_AddDist;
			string prefixNO					= string.Empty;
			string prefixIP					= string.Empty;
			string prefixBC					= string.Empty;
			string prefixEC					= string.Empty;
			string prefixKA					= string.Empty;
			string prefixKE					= string.Empty;
			string prefixSP					= string.Empty;
			// The return value is ignored; GetViewData always returns true.
			GetViewData(out pointDspStyle, out prefixNO, out prefixIP, out prefixBC, out prefixEC, out prefixKA, out prefixKE, out prefixSP);

			//ジョブ管理ロジックを呼び出す
			this.JobLogic.SetJobCreatePrefixView(pointDspStyle, prefixNO, prefixIP, prefixBC, prefixEC, prefixKA, prefixKE, prefixSP);

			// Always returns true; nothing here can report failure.
			return true;
		}

		/// <summary>画面から値を取得する</summary>
		/// <param name="pointDspStyle">[点DLｽﾀｲﾙ]</param>
		/// <param name="prefixNO">NO　接頭文字</param>
		/// <param name="prefixIP">IP　接頭文字</param>
		/// <param name="prefixBC">BC　接頭文字</param>
		/// <param name="prefixEC">EC　接頭文字</param>
		/// <param name="prefixKA">KA　接頭文字</param>
		/// <param name="prefixKE">KE　接頭文字</param>
		/// <param name="prefixSP">SP　接頭文字</param>
		/// <returns>常に true</returns>
		private bool GetViewData(out PointDspStyle pointDspStyle, out string prefixNO, out string prefixIP, out string prefixBC, out string prefixEC, out string prefixKA, out string prefixKE, out string prefixSP)
		{
			pointDspStyle	= this.ViewPointDspStyle.Item;
			// Each prefix is the field's current selection. For CumulativeDist, NO is the empty
			// string, because that is its only option.
			prefixNO		= this.ViewNO.Item;
			prefixIP		= this.ViewIP.Item;
			prefixBC		= this.ViewBC.Item;
			prefixEC		= this.ViewEC.Item;
			prefixKA		= this.ViewKA.Item;
			prefixKE		= this.ViewKE.Item;
			prefixSP		= this.ViewSP.Item;

			// Always true; callers cannot tell a failure from this value.
			return true;
		}

		//---------------------------------------------------------------
		//	継承メソッド
		//---------------------------------------------------------------

		/// <summary>クラスが初期化された時に呼ばれる関数</summary>
		public override void OnInitialzeView()
		{
		}

	}
}
