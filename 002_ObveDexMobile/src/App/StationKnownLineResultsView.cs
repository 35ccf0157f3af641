/*
 * Shows the result of a known-line station setup: a backsight selector with computed coordinate
 * rows, and a map of the instrument point and resection points. OnInitialzeView picks the default
 * backsight from settings and fills the selector. Changing the backsight recomputes the backsight
 * angle, reruns the calculation through ReinitializeListView and may request a redraw. DoWork runs
 * ResectionSetStation, which sets up the station, stores it, updates the map, sends it to the
 * instrument and writes the log; the callback runs only when this succeeds. Map drawing stores
 * ListMapData and TSIconEntity, which the entity-selection methods later compare against.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 標定・既知点　既知点計算結果のViewを扱うビューのクラスです。
	/// </summary>
	public class StationKnownLineResultsView : BaseCoordSelectMapView
	{
		/// <summary>
		/// インスタンスの作成
		/// </summary>
		/// <param name="stationknownLineLogicData">標定・直線後方交会データの計算に使用するデータ。</param>
		public StationKnownLineResultsView(StationknownLineLogicData stationknownLineLogicData) : base(stationknownLineLogicData.DataCenter)
		{
			// Intialize only builds view objects, so it can run before Data is assigned.
			// ListMapData is created here so that DrawData's null check passes.
			Intialize();

			Data = stationknownLineLogicData;
			ListMapData = new List<StationResectionPointSelectMapView.MapData>();
		}

		/// <summary>画面の再描画を要求する処理。</summary>
		public Action Invalidate;

		/// <summary>
		/// 初期化。
		/// </summary>
		private void Intialize()
		{
			// ViewListTop stays empty until a backsight change fills it through
			// ReinitializeListView.
			ViewListTop = new List<BaseViewObject>();

			ViewList = new List<BaseViewObject>();

			ViewTitle = Properties.Resources.StationTitle_Result;

			LayoutType = LayoutType.Setting;

			ViewBSSelect = new ViewObject();
			ViewBSSelect.ViewControlType = ViewControlType.Select;
			ViewBSSelect.TextMain = Properties.Resources.CommonCaption_BS;
			ViewBSSelect.SelectedChanged += BSSelect_SelectedChanged;
		}

		/// <summary>
		/// BSが変更されたときに実行するイベント。
		/// </summary>
		private void BSSelect_SelectedChanged(object sender, EventArgs e)
		{
			// Errors in this handler are shown as unexpected-error messages and not rethrown.
			try
			{
				StationknownLineLogicData data = Data;

				// 選択したDataのindexを選択。
				SelectedIndex = data.ResectionArray.FindIndex(item => item.Coord.PointName == (ViewBSSelect.SelectItemData.Data as SurveyCoordinate).PointName);

				// 未選択
				if (SelectedIndex == -1)
				{
					// Going through the setter, index 0 also updates TSRawData whenever Util.Find
					// returns an entry for 0.
					SelectedIndex = 0; // BSを1番目に変更する。
				}

				// 器械高の計算
				SetAngleBS(TSRawData, ref data);

				// The property is copied to a local because a property cannot be passed by ref. It
				// is written back after the call.
				List<BaseViewObject> listView = ViewListTop;
				StationKnownLineResultsView.ReinitializeListView(data, TSRawData, ViewBSSelect, ref listView);
				ViewListTop = listView;

				if (ViewBSSelect.SelectItemData.IsSame == false)
				{
					Invalidate?.Invoke();
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 表示できるデータかどうか
		/// </summary>
		private static bool ReinitializeListView(StationknownLineLogicData data,TSRawData tsRawData, ViewObject viewBSSelect, ref List<BaseViewObject> listView)
		{
			// Nothing changes when the calculation precondition fails. The list is cleared only
			// after IsCalcMain passes, so if CalcMain then fails, false is returned with the list
			// left empty.
			if (data != null && listView != null)
			{
				if (StationResectionTools.IsCalcMain(data.ResectionArray))
				{
					CoordinateResources res = new CoordinateResources();

					listView.Clear();

					if (StationKnowLineTools.CalcMain(true, data))
					{
						// The backsight selector becomes the first row, followed by the coordinate
						// rows.
						listView.Add(viewBSSelect);

						// 標定結果一覧に座標の行を作る
						StationKnownPointResultsView.AddListCoordInst(data, res, false, ref listView);

						foreach (var t in listView)
						{
							// Every row, the selector included, is set to the small size.
							t.ViewControlSize = ViewControlSize.Small;
						}
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>標定・直線後方交会データ。</summary>
		public StationknownLineLogicData Data { get; private set; }

		/// <summary>
		/// -1 means no entry is selected.
		/// </summary>
		private int m_SelectedIndex = -1;

		/// <summary>選択しているデータのindex 範囲に入っているか確認し、子クラスへも代入</summary>
		private int SelectedIndex
		{
			get { return this.m_SelectedIndex; }
			// A value is accepted only when Util.Find returns an entry for it, and TSRawData then
			// follows that entry. Otherwise the index becomes -1 and TSRawData keeps its old
			// value. With no Data or no ResectionArray, nothing changes.
			set
			{
				if (Data != null)
				{
					if (Data.ResectionArray != null)
					{
						var data = Util.Find(Data.ResectionArray, value);
						if (data != null)
						{
							m_SelectedIndex = value;
							TSRawData = data.TSRawData;
							return;
						}
						m_SelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>選択しているTSRAwDataの代入</summary>
		private TSRawData TSRawData { get; set; }

		/// <summary>局所座標系で考える点名の選択。</summary>
		public ViewObject ViewBSSelect { get; private set; }

		/// <summary>
		/// 初期化処理。
		/// </summary>
		public override void OnInitialzeView()
		{
			// Runs the base initialization before the default backsight is chosen.
			base.OnInitialzeView();

			StationSetupPrmIO param = new StationSetupPrmIO();
			param.Read();

			// The setting picks the first checked entry or the last checked one as the default
			// backsight.
			if (param.ResectionBSDefaultPoint == StationSetupPrmIO.ResectionBSDefaultPointType.FirstPoint)
			{
				SelectedIndex = Data.ResectionArray.FindIndex(item => item.Checked); // 1番目のデータを表示。
			}
			else
			{
				SelectedIndex = Data.ResectionArray.FindLastIndex(item => item.Checked); // 最後のデータを表示。
			}

			// IDの選択肢を作成
			ViewObject ViewBSSelectTemp = ViewBSSelect;
			// AddStack builds the selector options from the resection list, with SelectedIndex as
			// the starting choice.
			StationResectionPointResultsView.AddStack(Data.ResectionArray, SelectedIndex, ref ViewBSSelectTemp);
			ViewBSSelect = ViewBSSelectTemp;
		}

		/// <summary>
		/// 次のビューへ遷移する処理をおこなう。
		/// </summary>
		/// <param name="tsControl">TS機器。</param>
		/// <param name="porojectSallyStationCallBack">標定を点検へコピーを行うためのコールバック。</param>
		/// <returns>標定ができているかどうか。</returns>
		public async Task<bool> DoWork(TSControl tsControl, Action<Station,List<ResectionArray>> porojectSallyStationCallBack)
		{
			// A local copy is used because SetAngleBS takes the data by ref.
			StationknownLineLogicData data = Data;

			// 標定を行う
			if (TSRawData != null)
			{
				// 器械高の計算
				SetAngleBS(TSRawData, ref data);

				// 個別の計算ができていない場合、標定の注視点計算を行う事ができない。
				if (StationResectionTools.IsCalcMain(data.ResectionArray) == false)
				{
					//個別の計算が終わっていません。
					MesBox.ShowWarning(Properties.Resources.StationMessage_NotComplete);
					return false;
				}

				// BSに使用する　点名
				int indx = StationResectionPointResultsView.FindBSIndex(data.ResectionArray, data.ResectionArray.ElementAt(SelectedIndex).Coord.PointName);

				bool ret = await ResectionSetStation(TSRawData, tsControl, Data, indx);
				if (ret)
				{
					// The callback receives the station and the resection list only after
					// ResectionSetStation has returned true.
					porojectSallyStationCallBack?.Invoke(data.Station, data.ResectionArray);
				}
				return ret;
			}

			return false;
		}

		/// <summary>
		/// 器械高の計算
		/// </summary>
		private static void SetAngleBS(TSRawData tsRawData, ref StationknownLineLogicData data)
		{
			// The angle starts empty, and data.AngleBS is assigned only when both inputs are
			// present.
			Angle angleBS = Angle.DataEmpty;

			// 標定を行う
			if (tsRawData != null && data != null)
			{
				// 器械高の計算
				StationResectionPointResultsView.GetAngleBS(tsRawData, data.KnownLineResult.deltaHA, ref angleBS);

				// データ代入
				data.AngleBS = angleBS;
			}
		}

		/// <summary>
		/// 標定の計算を行う。
		/// </summary>
		private static async Task<bool> ResectionSetStation(TSRawData tsRawData,TSControl tsControl, StationknownLineLogicData stationknownLineLogicData, int index)
		{
			// Each null check leads to false, and so does any failing step below.
			if (stationknownLineLogicData != null)
			{
				List<ResectionArray> arraryData = stationknownLineLogicData.ResectionArray;
				Common.Calculation.KnownLineResult calcResult = stationknownLineLogicData.KnownLineResult;

				if (arraryData != null)
				{
					if (calcResult != null)
					{
						List<SurveyCoordinate> coordList;
						List<TSRawData> tsRawDataList;
						// 座標点と視準値を取り出す。
						if (StationResectionPointResultsView.GetResectionCoordAndTSRaw(arraryData, out coordList, out tsRawDataList))
						{
							StationknownLineLogicData data = stationknownLineLogicData;

							// 標定オブジェクト作成
							Station station = data.DataCenter.CurrentStation;

							// 標定計算する
							if (StationSetupTools.SetStationData_Resection(tsControl, tsRawData,
									 data.CoordInst, data.InstrumnetHeightData, calcResult.deltaHA,
									 coordList[index].PointName,
									 tsRawData.DeltaF1F2,
									 data.DataCenter.JobInfo.JobType, data.Dimention, data.IsUseControlAndBMPoint, ref station))
							{
								#region 標定点の取り込み完了フラグを立てる

								// 標定点の取り込み完了フラグを立てる
								data.Station.SetSetupDone(true);
								data.Station.EquipmentType = StationKnownPointResultsView.GetEquipmentType(tsControl);

								#endregion 標定点の取り込み完了フラグを立てる

								#region DB処理

								//標定点、標定点高さ、視準値をDBに追加する
								StationControl.AddToDBResection(
									data.DataCenter,
									station,
									coordList,
									tsRawDataList,
									index);

								#region トータルステーションに標定情報を送る

								//トータルステーションに標定情報を送る　必要なデータ：標定点番号、標定点座標、標定点高さ、視準値
								//引数：標定で使用した点、標定で使用したmodel、標定に使用したオブジェクト、標定点の計算データ

								SortItemData sortItemData = new SortItemData();
								// The map's visible entities are updated only when the sort
								// setting enables instrument coordinates.
								sortItemData.ReadSortType(data.DataCenter);
								if (sortItemData.UseInstrumentCoord)
								{
									// 地図上の表示を設定に合わせて更新する。
									data.DataCenter.SetVisibleMapEntitiy(sortItemData);
								}

								// Without an instrument control, sending to the instrument is
								// skipped, but logging still happens and the method still returns
								// true.
								if (tsControl != null)
								{
									await tsControl.SetStationInfoToTS(station);
								}

								// The instrument point name is passed empty, so
								// Log_Resection_XResc writes an empty name for it.
								Log_Resection_XResc(data, string.Empty, coordList[index].PointName, index);

								TargetSetReg.LogOutTargetSet(data.DataCenter);
								#endregion トータルステーションに標定情報を送る

								#endregion DB処理
								MesBox.ShowStationSetupMessage();
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// オプションメニューに表示するデータ。
		/// </summary>
		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				// A new empty list is returned on each access, so this screen shows no option menu
				// items.
				return new List<SelectItemData>();
			}
		}

		/// <summary>
		/// 標定・既知線の結果をログに出力する。
		/// </summary>
		/// <param name="data">標定・直線後方交会データ。</param>
		/// <param name="iPointName">器械点の点名。</param>
		/// <param name="bsName">後視点の点名。</param>
		/// <param name="index">後視点のindex。</param>
		public static void Log_Resection_XResc(StationknownLineLogicData data,string iPointName,string bsName, int index)
		{
			// LogStart and LogEnd bracket every value written to this record.
			LogRecord log = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
			log.LogStart(TagNo.StnSetKln);

			// (1)に座標データ出力
			iPointName = !string.IsNullOrEmpty(iPointName) ? iPointName : string.Empty;
			// The instrument position written here is the known-line result's tsPos.
			log.LogOutCoord(iPointName, data.KnownLineResult.tsPos, AtrNo.StnData_IP, AtrNo.StnData_Ni, AtrNo.StnData_Ei, AtrNo.StnData_Zi);

			// (2)３次元の場合
			if (data.Dimention == Dimention.Dimention_3D)
			{
				// The instrument height is logged only in 3D and only when the instrument Z is
				// set.
				if (data.CoordInst.Coordinate.Z != Distance.DataEmpty)
				{
					// (3)に器械高点名、器械高データ出力
					log.LogOutInstrumnetHeightData(data.InstrumnetHeightData);
				}
			}

			// (4)に後視方位角出力
			bsName = !string.IsNullOrEmpty(bsName) ? bsName : string.Empty;
			log.LogOutValue(AtrNo.StnData_BP, bsName);
			log.LogOutValue(AtrNo.StnData_AZ, data.AngleBS);
			// ConvertHA receives the backsight angle as both arguments.
			log.LogOutValue(AtrNo.StnData_BS, AppResources.ConvertHA(data.AngleBS, data.AngleBS));
			log.LogOutValue(AtrNo.StnData_OT, data.DataCenter.CurrentStation.SetupDate);

			//(9)に計算方法出力
			log.LogOutAtrb(AtrNo.StnKln_StdAxInstMethod, (int)data.KnownLineSetupWay);

			//　計算方法に選択されてるもの

			if (data.KnownLineSetupWay == KnownLineSetupWay.Resection)
			{
				// (10)に点P1,P2がなす水平距離の差分出力(XXX_N_dHD)
				Distance dDH = CaldP1P2dHD(data);
				// The helper returns DataEmpty when there are fewer than two points or either
				// sighting is missing, and that value is then written to the log.
				log.LogOutValue(AtrNo.StnKln_dHD, dDH);

				// (11)に点P1,P2がなす垂直距離の差分出力(XXX_N_dZ)
				Distance dDZ = CaldP1P2dZ(data);
				log.LogOutValue(AtrNo.StnKln_dZ, dDZ);
			}
			else
			{
				// (12)に水平角出力(XXX_N_HAngle)
				log.LogOutValue(AtrNo.StnKln_StdAxHAngle, data.AngleHA);

				// 計算に必要な標定パラメータと視準済みのターゲットの座標
				Station resultStation = new Station();
				// The other method builds a temporary station from the instrument coordinate and
				// height to compute P2 from the second sighting. At least two resection entries
				// are needed.
				resultStation.SetInstrumentCoordinate(data.CoordInst.Coordinate);
				resultStation.SetInstrumentHeight(data.InstrumnetHeightData);

				// 標定した距離で求められる座標
				Coordinate coordP2 = resultStation.GetTargetCoordinate(data.ResectionArray[1].TSRawData);

				// (13)に水平距離出力(XXX_N_HD)
				Distance hdP1P2 = data.ResectionArray[0].Coord.Coordinate.CalcHorizontalDistance(coordP2);
				// The horizontal distance from the known P1 to the computed P2.
				log.LogOutValue(AtrNo.StnKln_HD, hdP1P2);

				// (14)に垂直距離出力(XXX_N_VD)
				Distance zdP1P2 = data.ResectionArray[0].Coord.Coordinate.CalcVerticalDistance(coordP2);
				log.LogOutValue(AtrNo.StnKln_VD, zdP1P2);
			}

			log.LogEnd();
		}

		/// <summary>
		/// 標定・既知点　計算結果の点P1,P2がなす水平距離の差分(XXX_N_dHD)を求める
		/// </summary>
		/// <param name="data">標定・直線後方交会データの計算に使用するデータ。</param>
		/// <returns>差</returns>
		private static Distance CaldP1P2dHD(StationknownLineLogicData data)
		{
			// Both differences need two entries and both sightings. Without them the method
			// returns DataEmpty.
			if (data.ResectionArray != null && data.ResectionArray.Count >= 2) // 2点以上選択が必要
			{
				// 表示しているデータ
				Coordinate coordP1 = data.ResectionArray[0].Coord.Coordinate;
				Coordinate coordP2 = data.ResectionArray[1].Coord.Coordinate;

				// The known horizontal distance, taken from the stored coordinates of P1 and P2.
				Distance hd = coordP1.CalcHorizontalDistance(coordP2);

				// 局所座標上での座標
				Station resultStation = data.Station;
				TSRawData tsRaw1 = data.ResectionArray[0].TSRawData;
				TSRawData tsRaw2 = data.ResectionArray[1].TSRawData;

				if (tsRaw1 != null && tsRaw2 != null)
				{
					// Both points are recomputed from the set-up station. The result is measured
					// distance minus known distance: for example 50.012 - 50.000 = 0.012.
					Coordinate localCoordP1 = resultStation.GetTargetCoordinate(tsRaw1);
					Coordinate localCoordP2 = resultStation.GetTargetCoordinate(tsRaw2);

					// 水平距離計算
					return localCoordP1.CalcHorizontalDistance(localCoordP2) - hd;
				}
			}
			return Distance.DataEmpty;
		}

		/// <summary>
		/// 標定・既知点　計算結果の点P1,P2がなす垂直距離の差分(XXX_N_dZ)を求める
		/// </summary>
		/// <param name="data">標定・直線後方交会データの計算に使用するデータ。</param>
		/// <returns>垂直距離の差分</returns>
		private static Distance CaldP1P2dZ(StationknownLineLogicData data)
		{
			if (data.ResectionArray != null && data.ResectionArray.Count >= 2) // 2点以上選択が必要
			{
				// 表示しているデータ
				Coordinate coordP1 = data.ResectionArray[0].Coord.Coordinate;
				Coordinate coordP2 = data.ResectionArray[1].Coord.Coordinate;

				// 局所座標上での座標
				Station resultStation = data.Station;
				TSRawData tsRaw1 = data.ResectionArray[0].TSRawData;
				TSRawData tsRaw2 = data.ResectionArray[1].TSRawData;

				if (tsRaw1 != null && tsRaw2 != null)
				{
					// Each point's Z minus its vertical distance from the station gives an implied
					// reference height. For example, 10.0 - 2.0 = 8.0 for P1 and 12.0 - 4.01 =
					// 7.99 for P2, so the result is 0.01.
					Distance dHt1 = resultStation.GetTargetVerticalDistance(tsRaw1);
					Distance dHt1Cal = coordP1.Z - dHt1;

					Distance dHt2 = resultStation.GetTargetVerticalDistance(tsRaw2);
					Distance dHt2Cal = coordP2.Z - dHt2;

					// 垂直距離の差分計算
					return dHt1Cal - dHt2Cal;
				}
			}
			return Distance.DataEmpty;
		}

		/// <summary>
		/// ロジックデータを元に画面に表示する文言を取得して、ビューに追加する。
		/// </summary>
		/// <param name="data">画面に表示するデータ。</param>
		/// <param name="index">異常データを画面から除外したDataのうち、何番目のデータか。</param>
		/// <param name="viewList">文言を追加するビュー。</param>
		/// <returns>使用できるデータならtrue</returns>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			// Returns false for every input.
			return false;
		}

		/// <summary>
		/// 地図上の器械点のアイコン。
		/// </summary>
		private Cad.CadIconEntity TSIconEntity { get; set; }

		/// <summary>
		/// 画面表示用クラスのリスト
		/// </summary>
		private List<StationResectionPointSelectMapView.MapData> ListMapData { get; set; }

		/// <summary>
		/// 地図系のビュー共通の地図に描画する処理。
		/// </summary>
		/// <param name="cadcontrol">地図コントロール。</param>
		public override void OnCadControlDrawBase(Cad.CadControl cadcontrol)
		{
			try
			{
				// 用途に合わせてキャストしたもの
				RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
				// Drawing happens only for a RoadCadControl, and other control types are ignored.
				if (roadCadControl != null)
				{
					this.RoadCadControl = roadCadControl;

					this.CadDraw = new CadDraw(roadCadControl);

					List<StationResectionPointSelectMapView.MapData> listMapData = ListMapData;
					Cad.CadIconEntity tsIconEntity = TSIconEntity;
					// Locals are used because properties cannot be passed by ref. Their new values
					// are stored back afterwards.
					DrawData(this.CadDraw, Data, ref listMapData, ref tsIconEntity);

					cadcontrol.SetExtentMargin(30);

					ListMapData = listMapData;
					TSIconEntity = tsIconEntity;

					// ズーム設定
					CadDrawFindArea cadDrawFindArea = StationResectionPointSelectMapView.SetZoom(Data.CoordInst, Data.ResectionArray);
					if (cadDrawFindArea != null)
					{
						this.RoadCadControl.ZoomWindow(cadDrawFindArea.CoordStart, cadDrawFindArea.CoordEnd);
					}
				}
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// データを表示する。
		/// </summary>
		private static bool DrawData(CadDraw cadDraw, StationknownLineLogicData resectionPointData, ref List<StationResectionPointSelectMapView.MapData> listMapData, ref Cad.CadIconEntity tsIconEntity)
		{
			// Returns false and draws nothing when the draw helper, the data or the list is
			// missing.
			if (cadDraw != null && resectionPointData != null && listMapData != null)
			{
				listMapData.Clear();

				// Reset before drawing so no icon from an earlier draw is kept.
				tsIconEntity = null;

				// プロトコル点、
				StationResectionPointSelectMapView.CreateLayer(cadDraw);

				// The instrument icon is drawn only when the instrument point has a 2D position.
				if (resectionPointData.CoordInst.IsExist2D())
				{
					// アイコン
					tsIconEntity = cadDraw.DrawIcon(DrawableType.TS, resectionPointData.CoordInst);
				}

				for (int i = 0; i < resectionPointData.ResectionArray.Count; i++)
				{
					ResectionArray resectionArray = resectionPointData.ResectionArray[i];

					StationResectionPointSelectMapView.MapData item = new StationResectionPointSelectMapView.MapData();

					// 標定座標描画
					item.CadPointEntity = cadDraw.DrawPoint(resectionArray.Coord);

					item.Coord = resectionArray.Coord;
					// The index links each map item back to its position in ResectionArray.
					item.Index = i;
					item.Checked = resectionArray.Checked;

					// 選択点の描画
					StationResectionPointSelectMapView.ReDrawSelectIcon(cadDraw, ref item);

					listMapData.Add(item);
				}

				// プロトコル同士の線
				StationResectionPointSelectMapView.ReDrawLine(cadDraw, resectionPointData.CoordInst, listMapData, ref tsIconEntity);

				return true;
			}
			return false;
		}

		/// <summary>
		/// 主に地図コントロールにレイヤーを削除させるための処理行う。
		/// </summary>
		/// <param name="cadControl">地図コントロール。</param>
		public override void OnDeleteLayer(Cad.CadControl cadControl)
		{
			try
			{
				// Uses the CadDraw created by the most recent OnCadControlDrawBase call.
				StationResectionPointSelectMapView.DeleteLayer(this.CadDraw);
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 地図上で対象のエンティティを選択。
		/// </summary>
		/// <param name="entList">選択したエンティティ。</param>
		/// <param name="me">マウスの押下状態</param>
		public bool SetEntitySelected(List<Cad.CadEntity> entList, MouseEventArgs me)
		{
			if (entList != null)
			{
				// Only the first non-null entity of a handled type is used. The method returns
				// true whenever the list is non-null, whether or not anything matched.
				foreach (Cad.CadEntity ent in entList)
				{
					if (ent != null)
					{
						if (ent.Type == Cad.CadEntity.EntityType.Point)
						{
							Cad.CadPointEntity pointEnt = ent as Cad.CadPointEntity;
							SelectPointEntity(pointEnt);
							break;
						}
						else if (ent.Type == Cad.CadEntity.EntityType.Line)
						{
							Cad.CadLineEntity lineEnt = ent as Cad.CadLineEntity;
							SelectLineEntity(lineEnt);
							break;
						}

						else if (ent.Type == Cad.CadEntity.EntityType.Icon)
						{
							Cad.CadIconEntity iconEnt = ent as Cad.CadIconEntity;
							SelectIconEntity(iconEnt);
							break;
						}
					}
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 指定された標定座標を選定する。
		/// </summary>
		private bool SelectPointEntity(Cad.CadPointEntity pt)
		{
			bool ret = false;

			foreach (StationResectionPointSelectMapView.MapData pos in this.ListMapData)
			{
				// Matches by reference against the entities saved at draw time.
				if (pt == pos.CadPointEntity)
				{
					Sound_Pic();
					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// 指定された標定線分を選定する。
		/// </summary>
		private bool SelectLineEntity(Cad.CadLineEntity lt)
		{
			bool ret = false;

			foreach (StationResectionPointSelectMapView.MapData pos in this.ListMapData)
			{
				if (lt == pos.CadLineEntity)
				{
					Sound_Pic();
					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// 指定された標定座標を選定する。
		/// </summary>
		private bool SelectIconEntity(Cad.CadIconEntity it)
		{
			bool ret = false;

			CadDraw cadDraw = this.CadDraw;
			List<StationResectionPointSelectMapView.MapData> listMapData = this.ListMapData;
			Cad.CadIconEntity tsIconEntity = this.TSIconEntity;

			for (int i = 0; i < ListMapData.Count; i++)
			{
				// Only an icon match redraws: the selection icon and the connecting lines are
				// redrawn, and the updated list and icon are stored back.
				StationResectionPointSelectMapView.MapData mapData = Util.Find(ListMapData, i);

				if (it == mapData.CadIconEntity)
				{
					Sound_Pic();
					ret = true;
					StationResectionPointSelectMapView.ReDrawSelectIcon(cadDraw, ref mapData);
					StationResectionPointSelectMapView.ReDrawLine(cadDraw, Data.CoordInst, listMapData, ref tsIconEntity);
					this.ListMapData = listMapData;
					this.TSIconEntity = tsIconEntity;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// ピッという音を発する。
		/// </summary>
		private static void Sound_Pic()
		{
			Sound.Play(Sound.CommonSound.Pic);
		}

		/// <summary>
		/// ブッブッという音を発する。
		/// </summary>
		private static void Sound_Fail()
		{
			Sound.Play(Sound.CommonSound.Fail);
		}
	}
}
