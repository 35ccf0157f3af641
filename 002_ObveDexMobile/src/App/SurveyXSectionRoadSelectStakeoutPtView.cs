/*
 * Lets the user choose a stakeout target on the current cross-section, either by picking one of
 * its composed points or by entering a side and a width from the centre, and shows a dotted guide
 * from the centre point to that target. Initialize builds the input controls and wires their
 * change events. OnInitialzeView loads the section from XSecRoadData and resets the inputs, and
 * OnCadControlDrawBase redraws the section and the guide. Tapping a point on the CAD control fills
 * the inputs from that point. DoWork turns the inputs into a SurveyCoordinate and, if
 * CheckSelectCoord accepts it, stores it back in XSecRoadData. The static helpers take the section
 * and controls as parameters and hold no instance state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 杭打入力画面を表すクラスです。
	/// </summary>
	public class SurveyXSectionRoadSelectStakeoutPtView : BaseXSectionCadControlSelectComposedPntMapView
	{
		#region"表示データクラス"
		/// <summary>
		/// 座標入力を表すクラスです。
		/// </summary>
		public class View_StakeoutType : ViewObject
		{
			#region"コンストラクタ"
			/// <summary>
			/// 初期化処理を行います。
			/// </summary>
			public View_StakeoutType()
			{
				// The selector offers exactly two methods, composed point first and width second;
				// InitViewStakeoutPoint later calls SelectFirstStackList on this list.
				ViewControlType = ViewControlType.Select;

				StackList.Add(GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint));
				StackList.Add(GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT.W));
			}
			#endregion

			#region"private stickメソッド"
			private static SelectItemData GetSelectItemData(RoadPlanXSectionInputPrmView.InputTypeT type)
			{
				// Each entry pairs the enum value, as its data, with its display text.
				var data = new SelectItemData(type, ToString(type));
				return data;
			}
			#endregion
			#region "プロパティ"
			/// <summary>
			/// 座標入力を取得、設定を行います。
			/// </summary>
			public RoadPlanXSectionInputPrmView.InputTypeT Item
			{
				get
				{
					// When the selected data is not an InputTypeT, -1 cast to the enum is
					// returned; it matches no case in the view's switches, so those handlers do
					// nothing.
					if (this.SelectItemData.Data.GetType() == typeof(RoadPlanXSectionInputPrmView.InputTypeT))
					{
						return (RoadPlanXSectionInputPrmView.InputTypeT)this.SelectItemData.Data;
					}
					else
					{
						return (RoadPlanXSectionInputPrmView.InputTypeT)(-1);
					}
				}
				set
				{
					// A value not in the list is ignored, and a value equal to the current one
					// does not call SetData. The cast relies on every list entry holding an
					// InputTypeT, which the constructor ensures.
					if (this.StackList.Find(input => (RoadPlanXSectionInputPrmView.InputTypeT)input.Data == value) != null)
					{
						if (((RoadPlanXSectionInputPrmView.InputTypeT)this.SelectItemData.Data) != value)
						{
							this.SetData(value, View_StakeoutType.ToString(value));
						}
					}
				}
			}
			#endregion

			#region"publicメソッド"
			/// <summary>
			/// テキスト項目を表します。
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				// The text comes from the selected item, not from the enum value.
				return SelectItemData.Text;
			}
			#endregion
			#region "スタティックメソットド"

			private static string ToString(RoadPlanXSectionInputPrmView.InputTypeT type)
			{
				switch (type)
				{
					case RoadPlanXSectionInputPrmView.InputTypeT.W:
						return Resources.CommonRoad_Width_FromCenterPoint;

					case RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint:
						return Resources.CommonRoad_ComposedPioint;
				}

				// Any value other than the two listed methods yields an empty label.
				return string.Empty;
			}

			#endregion
		}
		#endregion

		#region "列挙子"

		/// <summary>
		/// メニューの項目を表します。
		/// </summary>
		public enum OptionMenuItem
		{
			/// <summary>
			/// 測定局設定
			/// </summary>
			Station,
			StationSetup = Station,
		};

		#endregion

		#region"コンストラクタ"

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="dataCenter">データ管理クラスのオブジェクト</param>
		/// <param name="xSecRoadData">Xsec道路データ</param>
		public SurveyXSectionRoadSelectStakeoutPtView(DataCenter dataCenter, XSecRoadData xSecRoadData)
			: base(dataCenter, null)
		{
			Data = xSecRoadData;

			// Initialize only builds the controls; the section itself is loaded later in
			// OnInitialzeView.
			this.Initialize();
		}

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		private void Initialize()
		{
			// The section name goes in the top list, while the inputs go in ViewList in the order
			// method, point, side, width.
			this.ViewList = new List<BaseViewObject>();

			ViewTitle = Resources.CommonTitle_StakeoutPointSelect;
			this.LayoutType = LayoutType.Setting;

			//区画情報の初期化処理
			ViewListTop = new List<BaseViewObject>();
			//X断名称
			ViewXSectionName = new ViewDetail();
			ViewXSectionName.TextMain = Resources.CommonRoad_XSectionName;
			ViewListTop.Add(ViewXSectionName);

			//座標入力方法
			ViewStakeoutType = new View_StakeoutType();
			ViewStakeoutType.TextMain = Resources.CommonDetail_InputMethod;
			ViewStakeoutType.SelectedChanged += StakeoutType_SelectedChanged;
			this.ViewList.Add(ViewStakeoutType);

			//杭打点
			ViewStakeoutPoint = new ViewComposedPoint();
			ViewStakeoutPoint.TextMain = Resources.CommonCoordType_SO;
			ViewStakeoutPoint.SelectedChanged += StakeoutPoint_SelectedChanged;
			this.ViewList.Add(ViewStakeoutPoint);
			// Nothing has been added to the point list at this point; InitViewStakeoutPointMain
			// fills it once a section is loaded.
			ViewStakeoutPoint.SelectFirstStackList();

			//左右
			ViewRightLeft = new ViewRightLeft();
			ViewRightLeft.TextMain = Resources.StakeoutOffset_WidthRL;
			ViewRightLeft.SelectedChanged += rightLeht_SelectedChanged;
			this.ViewList.Add(ViewRightLeft);

			//幅
			ViewWidth = new ViewDistance();
			ViewWidth.TextMain = Resources.SurveyLineOffset_OffsetWidth;
			ViewWidth.SelectedChanged += width_SelectedChanged;
			// Width is entered as an unsigned distance from 0 to 9999.99; GetRealWidth combines it
			// with the side selector to get the signed offset.
			ViewWidth.Min = 0.0;
			ViewWidth.Max = 9999.99;
			ViewWidth.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			// Width entries are kept under this stack path, and DoWork writes them only after a
			// successful stakeout.
			ViewWidth.StackPath = StackTool.GetStackPath(null, @"XSecRoad\StakeoutWidth");
			this.ViewList.Add(ViewWidth);
		}
		/// <summary>
		/// 入力方法の変更イベント
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベントハンドラー</param>
		private void StakeoutType_SelectedChanged(object sender, EventArgs e)
		{
			try
			{
				// Width mode shows side and width and hides the point picker, and composed-point
				// mode does the reverse. The -1 fallback changes no visibility.
				switch (this.ViewStakeoutType.Item)
				{
					case RoadPlanXSectionInputPrmView.InputTypeT.W:
						ViewStakeoutPoint.Visible = false;
						ViewRightLeft.Visible = true;
						ViewWidth.Visible = true;
						break;
					case RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint:
						ViewStakeoutPoint.Visible = true;
						ViewRightLeft.Visible = false;
						ViewWidth.Visible = false;
						break;
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		/// <summary>
		/// 杭打点変更イベント
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベントハンドラー</param>
		private void StakeoutPoint_SelectedChanged(object sender, EventArgs e)
		{
			try
			{
				switch (this.ViewStakeoutType.Item)
				{
					case RoadPlanXSectionInputPrmView.InputTypeT.W:
						break;
					case RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint:

						// Copying the picked point into side and width makes width mode start from
						// that point's offset. Example: a CLLength of -3.5 gives a width of 3.5,
						// with the side derived from -3.5 by GetRealRightLeft.
						var p = ViewStakeoutPoint.Item;
						if (p != null)
						{
							//左右の位置を取得
							this.ViewRightLeft.Item = StakeoutRoadSelectPointView.GetRealRightLeft(this.DataCenter, p.CLLength);
							//幅をセット
							this.ViewWidth.Item = Math.Abs(p.CLLength);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 左右の変更イベント
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベントハンドラー</param>
		private void rightLeht_SelectedChanged(object sender, EventArgs e)
		{
			try
			{
				// The remembered tapped point is cleared, and the guide is redrawn from the
				// current side and width.
				ComposedPoint = null;
				this.DrawLineAndIcon(this.CadControl, this.XSection);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 幅の変更イベント
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベントハンドラー</param>
		private void width_SelectedChanged(object sender, EventArgs e)
		{
			try
			{
				// Behaves the same as the side handler: the tapped point is cleared and the guide
				// is redrawn from the new width.
				ComposedPoint = null;
				this.DrawLineAndIcon(this.CadControl, this.XSection);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		#endregion

		#region"プロパティ"

		/// <summary>
		/// Xsec道路データを取得、設定します。
		/// </summary>
		private XSecRoadData Data
		{
			get;
			set;
		}

		/// <summary>
		/// cadコントロールを取得、設定します。
		/// </summary>
		private CadControl CadControl
		{
			get;
			set;
		}
		/// <summary>
		/// 複合点を取得、設定します。
		/// </summary>
		private ComposedPoint ComposedPoint
		{
			get;
			set;
		}

		/// <summary>
		/// X断名詳細を表すプロパティです。
		/// </summary>
		public ViewDetail ViewXSectionName
		{
			get;
			private set;
		}
		/// <summary>
		/// 入力方法を選択を表すプロパティです。
		/// </summary>
		public View_StakeoutType ViewStakeoutType
		{
			get;
			set;
		}
		/// <summary>
		/// 杭打測点を選択を表すプロパティです。
		/// </summary>
		public ViewComposedPoint ViewStakeoutPoint
		{
			get;
			set;
		}
		/// <summary>
		/// 左右を選択を表すプロパティです。
		/// </summary>
		public ViewRightLeft ViewRightLeft
		{
			get;
			set;
		}

		/// <summary>
		/// 幅を選択を表すプロパティです。
		/// </summary>
		public ViewDistance ViewWidth
		{
			get;
			set;
		}
		#endregion
		#region "オーバーライドメソッド"

		/// <summary>
		/// 初期化時の処理を行います。
		/// </summary>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			return true;
		}

		/// <summary>
		/// CADコントロールのデータを書き換えます。
		/// </summary>
		/// <param name="cadControl">CADコントロールのオブジェクト</param>
		public override void OnCadControlDrawBase(CadControl cadControl)
		{
			try
			{

				// Only an XSectionCadControl with a loaded section is redrawn. Otherwise only the
				// control reference is stored, and the change and tap handlers use it later for
				// drawing.
				XSectionCadControl xsecControl = cadControl as XSectionCadControl;
				this.CadControl = cadControl;
				var xSection = this.XSection;
				if (xsecControl != null && xSection != null)
				{
					// All entities are deleted before SetupData so the section is not drawn twice;
					// the guide is then added on top.
					xsecControl.DeleteEntityAll();
					xsecControl.SetupData(this.XSection);

					this.DrawLineAndIcon(cadControl, this.XSection);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// X断情報を表示します。
		/// </summary>
		private void DrawLineAndIcon(CadControl cadControl, XSection xSection)
		{
			// Nothing is drawn when the section has no centre point. In width mode a new point is
			// built with CLLength from side and width and the height copied from the centre. In
			// composed-point mode the selected point is used as it is, and a null selection draws
			// nothing because DrawLineAndIconMain checks for null.
			ComposedPoint centerCmp = FindCenter(xSection);
			if (centerCmp != null)
			{
				ComposedPoint stakeoutCmp = new ComposedPoint();
				switch (this.ViewStakeoutType.Item)
				{
					case RoadPlanXSectionInputPrmView.InputTypeT.W:
						//左右、幅を求める
						stakeoutCmp.CLLength = StakeoutRoadSelectPointView.GetRealWidth(this.DataCenter, this.ViewRightLeft.Item, this.ViewWidth.Item);
						stakeoutCmp.Height = centerCmp.Height;

						DrawLineAndIconMain(cadControl, xSection, centerCmp, stakeoutCmp);
						break;
					case RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint:

						stakeoutCmp = this.ViewStakeoutPoint.Item;

						DrawLineAndIconMain(cadControl, xSection, centerCmp, stakeoutCmp);
						break;
				}
			}
		}

		/// <summary>
		/// 中心点を取得します。
		/// </summary>
		/// <param name="xSection">X断情報</param>
		/// <returns>中心点</returns>
		internal static ComposedPoint FindCenter(XSection xSection)
		{
			if (xSection != null && xSection.ComposedPoints != null)
			{
				// The first point with location type Center is returned; any later centre points
				// are ignored.
				return xSection.ComposedPoints.Find(input =>
				{
					return input.LocationType == ObveDex.Mobile.DBManager.LocationType.Center;
				});
			}

			return null;
		}

		/// <summary>
		/// 杭打間を表示します。
		/// </summary>
		/// <param name="cadControl">CADコントロール</param>
		/// <param name="xSection">X断情報</param>
		/// <param name="centerCmp">中心点</param>
		/// <param name="stakeoutCmp">杭打点</param>
		internal static void DrawLineAndIconMain(CadControl cadControl, XSection xSection, ComposedPoint centerCmp, ComposedPoint stakeoutCmp)
		{
			// If any argument is null, nothing is drawn and the previous guide layer is left in
			// place.
			if (cadControl != null && xSection != null && centerCmp != null && stakeoutCmp != null)
			{
				CadDraw cadDraw = new CadDraw(cadControl);

				// Deleting and recreating the layer replaces the previous guide, so only one
				// target is shown at a time.
				cadDraw.DeleteLayer(@"XSectionRoadStakeout");
				cadDraw.CreateLayer(@"XSectionRoadStakeout");

				//実座標に変更
				var coord1 = FormCtrlCadDraw.GetMapCoord(centerCmp, xSection);
				var coord2 = FormCtrlCadDraw.GetMapCoord(stakeoutCmp, xSection);

				//北距を合わせる
				var coord = new Coordinate(coord1.N, coord2.E, Distance.DataEmpty);
				var line = cadDraw.DrawLine(coord1, coord, CadDraw.CadDrawColor.Blue, CadEntity.LineStyle.DOT);
				line.LineWidth = 2;

				line = cadDraw.DrawLine(coord, coord2, CadDraw.CadDrawColor.Blue, CadEntity.LineStyle.DOT);
				line.LineWidth = 1;

				cadDraw.DrawIcon(DrawableType.Targetpo, coord2);
			}
		}
		/// <summary>
		/// cadコントロールで図形が選択されたときのイベント
		/// </summary>
		/// <param name="entList">選択された図形リスト</param>
		/// <param name="me">マウスイベント引数</param>
		public override bool OnSetEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
		{
			// Every point entity in the selection is tried, and each match overwrites the previous
			// one, so the last match wins. The method returns false in every case.
			if (entList != null)
			{
				foreach (var ent in entList)
				{
					if (ent.Type == CadObject.ObjectType.Point)
					{
						if (ent is CadPointEntity)
						{
							CadPointEntity pt = ent as CadPointEntity;
							if (pt != null)
							{
								var findItem = FindItemFormCoord(this.XSection, pt);
								if (findItem != null)
								{
									SetSelectedItem(this.XSection, findItem);

									Sound.Play(Sound.CommonSound.Pic);
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 座標と一致する複合点を検索します。
		/// </summary>
		/// <param name="xSection">X断面</param>
		/// <param name="pt">座標</param>
		/// <returns>複合点</returns>
		internal static ComposedPoint FindItemFormCoord(XSection xSection, CadPointEntity pt)
		{
			if (xSection != null && xSection.ComposedPoints != null)
			{
				foreach (var cmpPt in xSection.ComposedPoints)
				{
					// A section point matches when its mapped coordinate equals the tapped
					// location under RoundCalc.Equals; the first match in list order is returned.
					if (RoundCalc.Equals(FormCtrlCadDraw.GetMapCoord(cmpPt, xSection), pt.Location))
					{
						return cmpPt;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// 選択されたポイントを設定します。
		/// </summary>
		/// <param name="xSection">X断情報</param>
		/// <param name="cmp">複合点</param>
		private void SetSelectedItem(XSection xSection, ComposedPoint cmp)
		{
			// Without a centre point a tap does nothing. In width mode the tapped offset is split
			// into side and absolute width so the typed inputs reproduce it. In composed-point
			// mode the tapped point becomes the selected list item. Both modes draw the guide
			// straight to the tapped point.
			ComposedPoint centerCmp = FindCenter(xSection);
			if (centerCmp != null && cmp != null)
			{
				switch (this.ViewStakeoutType.Item)
				{
					case RoadPlanXSectionInputPrmView.InputTypeT.W:
						//左右の位置を取得
						this.ViewRightLeft.Item = StakeoutRoadSelectPointView.GetRealRightLeft(this.DataCenter, cmp.CLLength);
						//幅をセット
						this.ViewWidth.Item = Math.Abs(cmp.CLLength);
						this.ComposedPoint = cmp;

						DrawLineAndIconMain(this.CadControl, xSection, centerCmp, cmp);
						break;
					case RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint:
						this.ComposedPoint = cmp;
						this.ViewStakeoutPoint.Item = cmp;

						DrawLineAndIconMain(this.CadControl, xSection, centerCmp, cmp);
						break;
				}
			}

		}

		/// <summary>
		/// X断面杭打を行います。
		/// </summary>
		public bool DoWork()
		{
			//杭打点を求める
			SurveyCoordinate stakeoutPoint = null;
			// Width mode computes a coordinate along the road from the section's cumulative
			// distance and the signed offset, and composed-point mode converts the selected point.
			// Any other method value leaves stakeoutPoint null, so the method returns false.
			switch (this.ViewStakeoutType.Item)
			{
				case RoadPlanXSectionInputPrmView.InputTypeT.W:
					//左右、幅を求める
					Distance clLengthReal = StakeoutRoadSelectPointView.GetRealWidth(this.DataCenter, this.ViewRightLeft.Item, this.ViewWidth.Item);
					stakeoutPoint = CalcStakeoutPoint(this.DataCenter, this.XSection, clLengthReal);
					break;
				case RoadPlanXSectionInputPrmView.InputTypeT.ComposedPioint:
					stakeoutPoint = CalcStakeoutPoint(this.ViewStakeoutPoint.Item);
					break;
			}

			if (stakeoutPoint != null)
			{
				// The coordinate is stored only if CheckSelectCoord accepts it against the current
				// station, and the width history is written only on that path.
				if (StakeoutTools.CheckSelectCoord(stakeoutPoint, this.DataCenter.CurrentStation))
				{
					//測点座標を更新する
					this.Data.StakeoutCoordinate = stakeoutPoint;

					this.ViewWidth.WriteStack();

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 杭打点を算出します。
		/// </summary>
		/// <param name="dataCenter">データ管理</param>
		/// <param name="xSection">X断面情報</param>
		/// <param name="clLengthReal">実座標の中心線起点からの距離</param>
		/// <returns>杭打点</returns>
		internal static SurveyCoordinate CalcStakeoutPoint(DataCenter dataCenter, XSection xSection, Distance clLengthReal)
		{
			if (dataCenter != null && xSection != null)
			{
				// The horizontal position comes from the road calculation's offset coordinate, and
				// the name is built from the section name and the offset. When a centre point
				// exists, the height is then replaced by the centre's height; otherwise the
				// computed coordinate is kept.
				var roadPos = RoadCalc.CalcCoordinate(dataCenter, xSection.CumulativDist, clLengthReal);
				if (roadPos != null)
				{
					//杭打点の座標
					SurveyCoordinate stakeoutpoint = new SurveyCoordinate();
					stakeoutpoint.Coordinate = roadPos.OffsetCoord;
					//杭打点の点名
					stakeoutpoint.PointName = StakeoutRoadSelectPointView.GetStkeoutPointName(dataCenter, xSection.Name, clLengthReal);

					//中心点から標高を求める
					var centerCmp = FindCenter(xSection);
					if (centerCmp != null)
					{
						//中心点の標高を杭打点の標高とします。
						stakeoutpoint.Coordinate = new Coordinate(stakeoutpoint.Coordinate.N, stakeoutpoint.Coordinate.E, centerCmp.Height);
					}

					return stakeoutpoint;
				}
			}

			return null;
		}

		/// <summary>
		/// 杭打点を算出します。
		/// </summary>
		/// <param name="composedPoint">複合点</param>
		/// <returns>杭打点</returns>
		internal static SurveyCoordinate CalcStakeoutPoint(ComposedPoint composedPoint)
		{
			if (composedPoint != null)
			{
				//杭打点の作成
				SurveyCoordinate stakeoutpoint = new SurveyCoordinate();
				//杭打点の点名
				stakeoutpoint.PointName = composedPoint.Code;
				//杭打点の座標
				stakeoutpoint.Coordinate = new Coordinate(composedPoint.Coordinate.N, composedPoint.Coordinate.E, composedPoint.Height);

				return stakeoutpoint;
			}

			return null;
		}
		/// <summary>
		/// 初期化時の処理を行います。
		/// </summary>
		public override void OnInitialzeView()
		{
			try
			{
				// The base initialises first. The section is then fetched from Data and its name
				// shown, side and width are reset to right and 0, and the method and point lists
				// are reinitialised.
				base.OnInitialzeView();
				this.XSection = Data.GetXSection();
				if (this.XSection != null)
				{
					this.ViewXSectionName.TextData = this.XSection.Name;
				}
				// These defaults feed the width-mode guide until the user changes them.
				this.ViewRightLeft.Item = RightLeft.Right;
				this.ViewWidth.Item = 0;
				this.InitViewStakeoutPoint();
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 杭打情報を初期化します
		/// </summary>
		private void InitViewStakeoutPoint()
		{
			// The method selection is reset before the point list is refilled.
			this.ViewStakeoutType.SelectFirstStackList();


			ViewComposedPoint viewStakeoutPoint = this.ViewStakeoutPoint;
			// A local copy is passed by ref and assigned back, because C# cannot pass a property
			// by ref.
			InitViewStakeoutPointMain(this.XSection, ref viewStakeoutPoint);
			this.ViewStakeoutPoint = viewStakeoutPoint;
		}

		/// <summary>
		/// 杭打情報を初期化します
		/// </summary>
		/// <param name="xSection">X断情報</param>
		/// <param name="viewStakeoutPoint">杭打点ビュー</param>
		internal static bool InitViewStakeoutPointMain(XSection xSection, ref ViewComposedPoint viewStakeoutPoint)
		{
			if (xSection != null)
			{
				//初期値を取得します
				string name = string.Empty;

				// The picker is cleared even when the section has no points, so an empty section
				// leaves it empty with nothing selected. Points are added only when Util.Find
				// returns an entry for 0.
				viewStakeoutPoint.Clear();
				if (Util.Find(xSection.ComposedPoints, 0) != null)
				{
					viewStakeoutPoint.AddRange(xSection.ComposedPoints);

					//見つかった場合、その値を返します。
					var foundItem = xSection.ComposedPoints.Find(input =>
					{
						return input.Code == name;
					});

					// name is always empty, so the Code search finds only a point whose code is
					// empty; otherwise the entry Util.Find returns for 0 is selected.
					if (foundItem != null)
					{
						viewStakeoutPoint.Item = foundItem;
					}
					else
					{
						foundItem = Util.Find(xSection.ComposedPoints, 0);
						if (foundItem != null)
						{
							viewStakeoutPoint.Item = foundItem;
						}
					}
				}

				// Returns true for any non-null section, even one with no points, and false only
				// for a null section.
				return true;
			}

			return false;
		}
		/// <summary>
		/// 図形選択イベントを実行します 。
		/// </summary>
		/// <param name="entList">選択図形</param>
		/// <param name="me">マウスイベント引数</param>
		/// <param name="func">コールバック関数</param>
		public override void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me, EventHandler func)
		{

		}

		public override void OnDeleteLayer(CadControl cadControl)
		{

		}

		public async override Task OnSetStackItems(SelectItemData item)
		{
			// Stack picks are applied only while the width input is the selected item; any other
			// item ignores them.
			if (this.SelItem == ViewWidth)
			{
				await ViewWidth.SetStackItem(item);
			}
		}

		#endregion

		#region "オプションメニュー　プロパティ"

		/// <summary>
		/// オプションメニュー項目を取得します。
		/// </summary>
		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				// Station setup is appended to the base menu only when the instrument style is not
				// GNSS.
				var optionMenu = base.OptionMenuDatas;
				if (!ConnectInstrumnetStylePrmIO.IsGNSS)
				{
					SelectItemData.AddMenuItem(
						Resources.MainMenu_StationSetup, SurveyXSectionRoadSelectStakeoutPtView.OptionMenuItem.Station, ref optionMenu);
				}

				return optionMenu;
			}
		}

		#endregion
	}
}
