/*
 * Holds one traverse point: its control settings, a list of per-set items with face 1 (R) and face
 * 2 (L) readings, and the differences computed from those readings together with their limits and
 * over-limit flags. SetCtrlData and the SetItemData methods fill the point from raw total-station
 * records. The ClrObserves methods undo a face, and ChkItemHangle tests a face by its raw-data ID.
 * CalHaKekka writes HaBaikak and HaKakusa on each item, which CalBaikakusa, CalKansokusa and
 * CalHkakusa then read, so it has to run first. The Over flags are set only to true by the Cal
 * methods and go back to false only in Clear.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// トラバースで使用する点情報を保持するクラス.
	/// </summary>
	public class TraversePointData
	{
		/// <summary>
		/// コンストラクタ.<br />
		/// 初期化処理を行う.
		/// </summary>
		public TraversePointData()
		{
			// Clear runs here so that both lists exist and every result starts null; the methods
			// below index PointItemList without checking it for null.
			Clear();
		}

		/// <summary>設定データ：ポイント種類</summary>
		public DBManager.TkSurveyType TkSurveyType { get; set; }

		/// <summary>ポイント名</summary>
		public string PointName { get; set; }

		/// <summary>ターゲット高</summary>
		public Distance TargetHeight { get; set; }

		/// <summary>反射プリズムのタイプ</summary>
		public MeasureTarget TargetType { get; set; }

		/// <summary>観測タイプ情報（標高、水平距離）</summary>
		public DBManager.TkPointType PointType { get; set; }

		/// <summary>ポイントコード</summary>
		public string PointCode { get; set; }

		/// <summary>測定実施区分</summary>
		public Record_Kind RecordKind { get; set; }

		/// <summary>選択セット</summary>
		public int CurrentSelected { get; set; }

		/// <summary>観測精密度</summary>
		public MeasureAccuracy Accuracy { get; set; }

		/// <summary>プリズム定数</summary>
		public Distance PrismConst { get; set; }

		/// <summary>
		/// 記録区分<br />
		/// 　※未使用フィールド.
		/// </summary>
		public TargetSetData.TargetRecordType RecordType { get; set; }

		/// <summary>項目情報</summary>
		public List<TraversePointItemData> PointItemList { get; set; }

		/// <summary>写真撮影待ち状態で取得した原データ</summary>
		public List<TsuikaiOrgData> RmrOrgData { get; set; }

		/// <summary>結果データ：　セット内較差：右</summary>
		public int? SetnaiKakusaR { get; set; }

		/// <summary>結果データ：　セット内較差：左</summary>
		public int? SetnaiKakusaL { get; set; }

		/// <summary>結果データ：　セット間較差</summary>
		public int? SetkanKakusa { get; set; }

		/// <summary>結果データ：　高度角差</summary>
		public int? KoudoJosu { get; set; }

		/// <summary>結果データ：　倍角差</summary>
		public int? Baikakusa { get; set; }

		/// <summary>結果データ：　観測差</summary>
		public int? Kansokusa { get; set; }

		/// <summary>結果データ：　水平角観測差</summary>
		public int? Hkakusa { get; set; }

		/// <summary>限界値：　セット内較差</summary>
		public int? LimitSetnaiKakusa { get; set; }

		/// <summary>限界値：　セット間較差</summary>
		public int? LimitSetkanKakusa { get; set; }

		/// <summary>限界値：　高度角差</summary>
		public int? LimitKoudoJosu { get; set; }

		/// <summary>結果データ：　セット内較差：右</summary>
		public bool OverSetnaiKakusaR { get; set; }

		/// <summary>結果データ：　セット内較差：左</summary>
		public bool OverSetnaiKakusaL { get; set; }

		/// <summary>結果データ：　セット間較差</summary>
		public bool OverSetkanKakusa { get; set; }

		/// <summary>結果データ：　高度角差</summary>
		public bool OverKoudoJosu { get; set; }

		/// <summary>
		/// 測定実施区分
		/// </summary>
		public enum Record_Kind
		{
			/// <summary>未選択</summary>
			Dummy = -1,

			/// <summary>水平角＋鉛直角＋斜距離</summary>
			HaVaSd,

			/// <summary>水平角＋鉛直角</summary>
			HaVa,

			/// <summary>水平角のみ</summary>
			Ha
		};

		/// <summary>
		/// クリアー処理.
		/// </summary>
		public void Clear()
		{
			TkSurveyType = DBManager.TkSurveyType.Traverse;
			PointName = string.Empty;
			TargetHeight = Distance.DataEmpty;
			PointType = DBManager.TkPointType.Normal;
			PointCode = string.Empty;
			RecordKind = Record_Kind.HaVaSd;
			CurrentSelected = 0;
			TargetType = MeasureTarget.Prism;
			Accuracy = MeasureAccuracy.Normal;
			PrismConst = (Distance)0d;
			RecordType = TargetSetData.TargetRecordType.Manual;
			// New empty lists replace the old ones rather than emptying them, so a list reference
			// taken earlier keeps its items.
			PointItemList = new List<TraversePointItemData>();
			RmrOrgData = new List<TsuikaiOrgData>();

			// 結果情報
			SetnaiKakusaR = null;
			SetnaiKakusaL = null;
			SetkanKakusa = null;
			KoudoJosu = null;
			Baikakusa = null;
			Kansokusa = null;
			Hkakusa = null;
			LimitSetnaiKakusa = null;
			LimitSetkanKakusa = null;
			LimitKoudoJosu = null;
			// Clear is the only place where the Over flags return to false, because the Cal
			// methods never reset them.
			OverSetnaiKakusaR = false;
			OverSetnaiKakusaL = false;
			OverSetkanKakusa = false;
			OverKoudoJosu = false;
		}

		/// <summary>
		/// コントロールデータのセット.
		/// </summary>
		/// <param name="traverseTsRawData">トラバース情報(生データ)</param>
		public void SetCtrlData(TsuikaiTSRawData traverseTsRawData)
		{
			// Copies the control fields from the raw record; RecordKind, the item list and the
			// results are left unchanged.
			TkSurveyType = traverseTsRawData.SurveyType;
			PointName = traverseTsRawData.PointName;
			TargetHeight = traverseTsRawData.TargetHeight;
			PointType = (DBManager.TkPointType)traverseTsRawData.PointType;
			PointCode = traverseTsRawData.PointCode;
			// CurrentSelected and RecordType come from TargetSetReg's current selection rather
			// than from the raw record, so they reflect whatever is selected when this runs.
			CurrentSelected = TargetSetReg.CurrentSelected;
			TargetType = traverseTsRawData.TargetType;
			Accuracy = traverseTsRawData.Accuracy;
			PrismConst = traverseTsRawData.PrismConst;

			TargetSetData targetSet = TargetSetReg.ReadCurrent();
			RecordType = targetSet.RecordType;
		}

		/// <summary>
		/// コントロールデータのセット.
		/// </summary>
		/// <param name="rawData">トラバース情報(生データ)</param>
		public void GetCtrlData(ref TsuikaiTSRawData rawData)
		{
			// Only target height, point type and point code are written back; point type is stored
			// as an int in the raw record and is cast in both directions.
			rawData.TargetHeight = TargetHeight;
			rawData.PointType = (int)PointType;
			rawData.PointCode = PointCode;
		}

		/// <summary>
		/// アイテムデータのセット(1視準目).
		/// </summary>
		/// <param name="tIndex">トラバース情報.<br />
		/// 　＜ 0＞ ：エラー.<br />
		/// 　＜0以上＞：項目番号.
		/// </param>
		/// <param name="traverseTSRawData">導線情報(生データ)</param>
		public void SetItemDataF1(int tIndex, TsuikaiTSRawData traverseTSRawData)
		{
			// Nothing changes when Find gives no item or the raw data is null. Face 1 fills the R
			// fields and also both input flags, which SetItemDataF2 leaves untouched.
			TraversePointItemData pointItemData = Util.Find<TraversePointItemData>(PointItemList, tIndex);
			if ((pointItemData != null) && (traverseTSRawData != null))
			{
				pointItemData.InputSD = traverseTSRawData.InputSD;
				pointItemData.InputVA = traverseTSRawData.InputVA;
				pointItemData.RawDataIdR = traverseTSRawData.MsrPntID;
				pointItemData.HAngleR = traverseTSRawData.HorizontalAngle;
				pointItemData.VAngleR = traverseTSRawData.VerticalAngle;
				pointItemData.SDistance1R = traverseTSRawData.SlopeDistance;
				pointItemData.SDistance2R = traverseTSRawData.SlopeDistance2;
			}
		}

		/// <summary>
		/// アイテムデータのセット(2視準目).
		/// </summary>
		/// <param name="tIndex">トラバース情報.<br />
		/// 　＜ 0＞ ：エラー.<br />
		/// 　＜0以上＞：項目番号.
		/// </param>
		/// <param name="traverseTSRawData">導線情報(生データ)</param>
		public void SetItemDataF2(int tIndex, TsuikaiTSRawData traverseTSRawData)
		{
			// Fills the L fields of the same item; a nonzero RawDataIdL is what later marks face 2
			// as measured.
			TraversePointItemData pointItemData = Util.Find<TraversePointItemData>(PointItemList, tIndex);
			if ((pointItemData != null) && (traverseTSRawData != null))
			{
				pointItemData.RawDataIdL = traverseTSRawData.MsrPntID;
				pointItemData.HAngleL = traverseTSRawData.HorizontalAngle;
				pointItemData.VAngleL = traverseTSRawData.VerticalAngle;
				pointItemData.SDistance1L = traverseTSRawData.SlopeDistance;
				pointItemData.SDistance2L = traverseTSRawData.SlopeDistance2;
			}
		}

		/// <summary>
		/// HAngleチェック.
		/// </summary>
		/// <param name="tIndex">トラバース情報.<br />
		/// 　＜   　0＞ ：エラー.<br />
		/// 　＜0以上＞：項目番号.
		/// </param>
		/// <param name="faceDirection">観測面情報</param>
		/// <returns>判定[true:あり(OK),false:なし(NG)]</returns>
		public bool ChkItemHangle(int tIndex, TraverseData.FaceDirectionType faceDirection)
		{
			// An index at or past the list's count is reported as OK, so it returns true rather
			// than false.
			if (tIndex >= PointItemList.Count) return true;

			TraversePointItemData pointItemData = Util.Find<TraversePointItemData>(PointItemList, tIndex);
			if (pointItemData != null)
			{
				// Presence is judged only by nonzero raw-data IDs, not by the angle values; None
				// requires both faces, and any other face value is judged on face 1.
				switch (faceDirection)
				{
						case TraverseData.FaceDirectionType.Face1: return (pointItemData.RawDataIdR) != 0;
						case TraverseData.FaceDirectionType.Face2: return (pointItemData.RawDataIdL) != 0;
						case TraverseData.FaceDirectionType.None: return ((pointItemData.RawDataIdR) != 0 && (pointItemData.RawDataIdL) != 0);
						default: return (pointItemData.RawDataIdR) != 0;
				}
			}
			return false;
		}

		/// <summary>
		/// 測定値クリアー(1視準目).
		/// </summary>
		/// <param name="tIndex">トラバース情報.<br />
		/// 　＜  0＞ ：エラー.<br />
		/// 　＜0以上＞：項目番号.
		/// </param>
		/// <param name="clrMode">測定値クリア判定[true:測定値クリア実施 false:測定値クリア未実施]</param>
		/// <param name="MsrMode">測定モード(0:異常気象モード、1:通角再測定モード)</param>
		/// <returns>測定データID</returns>
		public int ClrObservesF1(int tIndex, bool clrMode, TraverseData.MeasureMode MsrMode)
		{
			int retId = 0;

			// Returns the previous ID and zeroes it, so ChkItemHangle then reports face 1 as
			// missing. The measured values are emptied only when clrMode is true and the mode is
			// WeatherMode; otherwise they stay. The result is 0 when no item is found.
			TraversePointItemData itemPointItem = Util.Find<TraversePointItemData>(PointItemList, tIndex);
			if (itemPointItem != null)
			{
				retId = itemPointItem.RawDataIdR;
				itemPointItem.RawDataIdR = 0;
				if ((clrMode == true) && 
					(MsrMode == TraverseData.MeasureMode.WeatherMode))
				{
					itemPointItem.HAngleR = Angle.DataEmpty;
					itemPointItem.VAngleR = Angle.DataEmpty;
					itemPointItem.SDistance1R = Distance.DataEmpty;
					itemPointItem.SDistance2R = Distance.DataEmpty;
				}
			}
			return retId;
		}

		/// <summary>
		/// 測定値クリアー(2視準目).
		/// </summary>
		/// <param name="tIndex">トラバース情報.<br />
		/// 　＜  0＞ ：エラー.<br />
		/// 　＜0以上＞：項目番号.
		/// </param>
		/// <param name="clrMode">測定値クリア判定[true:測定値クリア実施 false:測定値クリア未実施]</param>
		/// <param name="MsrMode">測定モード(0:異常気象モード、1:通角再測定モード)</param>
		/// <returns>測定データID</returns>
		public int ClrObservesF2(int tIndex, bool clrMode, TraverseData.MeasureMode MsrMode)
		{
			int retId = 0;

			// Same as ClrObservesF1, applied to the L fields and RawDataIdL.
			TraversePointItemData itemPointItem = Util.Find<TraversePointItemData>(PointItemList, tIndex);
			if (itemPointItem != null)
			{
				retId = itemPointItem.RawDataIdL;
				itemPointItem.RawDataIdL = 0;
				if ((clrMode == true) && 
					(MsrMode == TraverseData.MeasureMode.WeatherMode))
				{
					itemPointItem.HAngleL = Angle.DataEmpty;
					itemPointItem.VAngleL = Angle.DataEmpty;
					itemPointItem.SDistance1L = Distance.DataEmpty;
					itemPointItem.SDistance2L = Distance.DataEmpty;
				}
			}
			return retId;
		}

		/// <summary>
		/// セット内較差の再計算(反射プリズム)
		/// </summary>
		/// <param name="limitKakusa">限界値：　セット内較差　ミリ秒単位(1ミリ秒=10秒)</param>
		public void CalSetnaiKakusa(int? limitKakusa)
		{
			// DISTANCE_MEASURE_ROUNDの設定値により、限界較差の計算方法を変更
			double measureRound = ConstantData.DistanceMeasureRound;
			// Example: if DistanceMeasureRound is 0.001, the scale below is 1000 and a limit of 5
			// stays 5; with 0.0001 the scale becomes 10000, so the limit becomes 50 to match the
			// scaled difference.
			if ((null != limitKakusa) && (0.0001 == measureRound)) limitKakusa = limitKakusa * 10;
			this.LimitSetnaiKakusa = limitKakusa;

			// Multiplying a distance by 1/measureRound counts it in rounding steps; for example,
			// 0.003 with a step of 0.001 gives 3.
			Distance wk_measureRound = (Distance)(1.0 / measureRound);

			// Only item 0 is used for this check.
			TraversePointItemData pointItem = Util.Find<TraversePointItemData>(PointItemList, 0);
			if (pointItem != null)
			{
				if (pointItem.SDistance1R.HasValue)
				{
					// Example: distances 1.234 and 1.231 with a step of 0.001 give 0.003 × 1000 =
					// 3; the int cast truncates any fraction. If either distance is missing,
					// SetnaiKakusaR keeps its earlier value.
					if (pointItem.SDistance2R.HasValue)
					{
						// 水平距離(右)
						SetnaiKakusaR = (int)(double)((Distance)Math.Abs((double)RoundCalc.Subtract(pointItem.SDistance1R, pointItem.SDistance2R)) * wk_measureRound);

						if (LimitSetnaiKakusa != null)
						{
							if(SetnaiKakusaR > LimitSetnaiKakusa)
							{
								// セット内較差
								this.OverSetnaiKakusaR = true;
							}
						}
					}
				}
				
				// The right side is computed whenever both of its distances exist, while the left
				// side also requires RawDataIdL to be positive.
				if (pointItem.RawDataIdL > 0)
				{
					if (pointItem.SDistance1L.HasValue)
					{
						if (pointItem.SDistance2L.HasValue)
						{
							// 水平距離(左)
							SetnaiKakusaL = (int)(double)((Distance)Math.Abs((double)RoundCalc.Subtract(pointItem.SDistance1L, pointItem.SDistance2L)) * wk_measureRound);

							if( LimitSetnaiKakusa != null)
							{
								if(SetnaiKakusaL > LimitSetnaiKakusa)
								{
									// セット内較差
									this.OverSetnaiKakusaL = true;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// セット間較差の再計算(反射プリズム)
		/// </summary>
		/// <param name="limitKakusa">限界値：　セット間較差　ミリ秒単位(1ミリ秒=10秒)</param>
		public void CalSetkanKakusa(int? limitKakusa)
		{
			// DISTANCE_MEASURE_ROUNDの設定値により、限界較差の計算方法を変更
			double measureRound = ConstantData.DistanceMeasureRound;
			// The limit is scaled the same way as in CalSetnaiKakusa.
			if ((null != limitKakusa) && (0.0001 == measureRound)) limitKakusa = limitKakusa * 10;

			LimitSetkanKakusa = limitKakusa;
			Distance sdr = Distance.DataEmpty;
			Distance sdl = Distance.DataEmpty;

			TraversePointItemData pointItem = Util.Find<TraversePointItemData>(PointItemList, 0);
			if (pointItem != null)
			{
				// For each face, the value is the mean of both distances when both exist,
				// otherwise the first distance alone. A face whose ID is zero stays DataEmpty.
				if (pointItem.RawDataIdR > 0)
				{
					if (pointItem.SDistance1R.HasValue && pointItem.SDistance2R.HasValue)
					{
						// Example: 1.234 and 1.236 give 1.235.
						sdr = (pointItem.SDistance1R + pointItem.SDistance2R) / (Distance)2.0;
					}
					else if (pointItem.SDistance1R.HasValue) sdr = pointItem.SDistance1R;
				}

				if (pointItem.RawDataIdL > 0)
				{
					if (pointItem.SDistance1L.HasValue && pointItem.SDistance2L.HasValue)
					{
						sdl = (pointItem.SDistance1L + pointItem.SDistance2L) / (Distance)2.0;
					}
					else if (pointItem.SDistance1L.HasValue) sdl = pointItem.SDistance1L;
				}

				// Both faces are needed; otherwise SetkanKakusa keeps its earlier value.
				if ((sdr != Distance.DataEmpty) && (sdl != Distance.DataEmpty))
				{
					Distance wk_measureRound = (Distance)(1.0 / measureRound);

					// Example: sdr 1.235 and sdl 1.232 with a step of 0.001 give 3.
					Distance sdAvgDist = (Distance)Math.Abs((double)RoundCalc.Subtract(sdr, sdl)) * wk_measureRound;
					SetkanKakusa = (int)(double)(sdAvgDist);

					if( LimitSetkanKakusa != null)
					{
						if(SetkanKakusa > LimitSetkanKakusa)
						{
							// セット間較差
							this.OverSetkanKakusa = true;
						}
					}
				}
			}
		}
	
		/// <summary>
		/// 高度角差の再計算
		/// </summary>
		/// <param name="limitKakusa">限界値：　高度角差　ミリ秒単位(1ミリ秒=10秒)</param>
		public void CalKoudoJosu(int? limitKakusa)
		{
			// This limit is stored as given, without the ×10 scaling used by the distance checks.
			this.LimitKoudoJosu = limitKakusa;
			TraversePointItemData itemPointItem = Util.Find<TraversePointItemData>(PointItemList, 0);

			if (itemPointItem != null && itemPointItem.RawDataIdR > 0)
			{
				// Requires both raw-data IDs to be positive and both vertical angles to have
				// values; otherwise KoudoJosu keeps its earlier value.
				if (itemPointItem.VAngleR.HasValue && itemPointItem.RawDataIdL > 0)
				{
					if (itemPointItem.VAngleL.HasValue)
					{
						int ia  = CnvRadToSec(itemPointItem.VAngleR);
						int ib  = CnvRadToSec(itemPointItem.VAngleL);
						int isa = ia + ib;
						// The two converted vertical angles are summed and 1296000 is subtracted.
						// For example, a sum of 1296012 gives 12 and a sum of 1295990 gives −10;
						// the absolute value is then compared with the limit.
						this.KoudoJosu = isa - 1296000;

						int wk_kakusa = Math.Abs((int)KoudoJosu);

						if (LimitKoudoJosu != null)
						{
							if (wk_kakusa > LimitKoudoJosu)
							{
								// 高度角差
								this.OverKoudoJosu = true;
							}
						}
					}
				}
            }
		}

		/// <summary>
		/// CnvRadToSec.<br />
		/// Radian値を秒数に変換
		/// </summary>
		/// <param name="angle">Radian値を秒数</param>
		/// <returns>調整後の秒数</returns>
		private static int CnvRadToSec(Angle angle)
		{
			// Rounds the angle with the configured unit and step, passes it through
			// Angle.RadianToDms, adds 0.5 and truncates to int.
			return (int)(double)(Angle)(Angle.RadianToDms((double)angle.Round(ConstantData.AngleUnit, ConstantData.AngleRound)) + 0.5);
		}

		/// <summary>
		/// 器械高、及び、ターゲット高の制度によるトラバース計算結果の差を計算
		/// </summary>
		/// <param name="kPoint">基点</param>
		/// <param name="rkPoint">逆点</param>
		public void CalHaKekka(TraversePointData kPoint, TraversePointData rkPoint)
		{
			// The loop runs over this point's items but indexes kPoint's list, and rkPoint's when
			// one is given, directly, so those lists need at least as many items as this one.
			for (int itemIndex = 0; itemIndex < PointItemList.Count; itemIndex++)
			{
				int? bhHaV = null;
				int? shHaV = null;

				Angle HAngleR = kPoint.PointItemList[itemIndex].HAngleR;
				Angle HAngleL = kPoint.PointItemList[itemIndex].HAngleL;
				// For each face separately, rkPoint's angle replaces kPoint's only where rkPoint
				// has a value.
				if (rkPoint != null)
				{
					if (rkPoint.PointItemList[itemIndex].HAngleR.HasValue)
					{
						HAngleR = rkPoint.PointItemList[itemIndex].HAngleR;
					}
					if (rkPoint.PointItemList[itemIndex].HAngleL.HasValue)
					{
						HAngleL = rkPoint.PointItemList[itemIndex].HAngleL;
					}
				}

				TraversePointItemData itemPointItem = Util.Find<TraversePointItemData>(PointItemList, itemIndex);
				if (itemPointItem != null)
				{
					if (itemPointItem.HAngleL.HasValue)
					{
						shHaV = CalcHangle(itemPointItem.HAngleL, HAngleL);
					}
				
					if (itemPointItem.HAngleR.HasValue)
					{
						bhHaV = CalcHangle(itemPointItem.HAngleR, HAngleR);
					}

					// HaBaikak is the sum and HaKakusa the difference of the two face results; for
					// example, 7000 and 6990 give 13990 and 10. If either face is missing, both
					// are set to null, so the later Cal methods stop at this item.
					if (bhHaV != null && shHaV != null)
					{
						itemPointItem.HaBaikak = (bhHaV + shHaV);
						itemPointItem.HaKakusa = (bhHaV - shHaV);
					}
					else
					{
						itemPointItem.HaBaikak = null;
						itemPointItem.HaKakusa = null;
					}
				}
			}
		}

		/// <summary>
		/// hAngle計算
		/// </summary>
		/// <param name="kanHAngle"></param>
		/// <param name="bakHangle"></param>
		/// <returns></returns>
		private static int CalcHangle(Angle kanHAngle, Angle bakHangle)
		{
			int ia  = CnvRadToSec(kanHAngle);
			int ib  = CnvRadToSec(bakHangle);
			int ic = ia - ib;
			int id = 1296000;

			// Integer division truncates toward zero, so this removes whole multiples of 1296000
			// while keeping ic's sign.
			int ie = ic / id;
			if (ie != 0) ic -= id * ie;

			//水平角逆観測修正
			if (ic > (id / 2)) ic -= id;
			// Together with the line above, this folds ic into −648000..648000. Example: ia 1000
			// and ib 1290000 give ic −1289000, which has no whole multiple to remove and is below
			// −648000, so it becomes 7000.
			if (ic < (-1 * (id / 2))) ic += id;

			return ic;
		}
		
		/// <summary>
		/// 倍角差の再計算
		/// </summary>
		public void CalBaikakusa()
		{
			// Despite their names, maxHKak tracks the smallest value and minBKak the largest; the
			// starting bounds of ±2592000 allow for HaBaikak being a sum of two angle values.
			int maxHKak = 2592000;
			int minBKak = -2592000;
			int itemCnt = 0;

			foreach (TraversePointItemData item in PointItemList)
			{
				if (item == null) break;
				// The scan stops at the first null, so later items are ignored.
				if (item.HaBaikak == null) break;

				if (maxHKak > item.HaBaikak) maxHKak = (int)item.HaBaikak;
				if (minBKak < item.HaBaikak) minBKak = (int)item.HaBaikak;
				itemCnt++;
			}

			// Example: values 10, −4 and 6 give 10 − (−4) = 14. With fewer than two values,
			// Baikakusa is left unchanged.
			if (itemCnt >= 2)
			{
				Baikakusa = minBKak - maxHKak;
			}
		}

		/// <summary>
		/// 倍角差の再計算
		/// </summary>
		/// <param name="rmsrData">写真撮影待ちで取得した測定値</param>
		public void CalBaikakusa(List<TraversePointItemData> rmsrData)
		{
			int maxHKak = 2592000;
			int minBKak = -2592000;
			int i;
			// Each value from rmsrData takes priority; when it is null, the value at the same
			// index in PointItemList is used, so that list must be at least as long. The loop
			// stops where both are null, leaving i as the count of values used.
			for (i = 0; i < rmsrData.Count; ++i)
			{
				int? haBaikak = rmsrData[i].HaBaikak;
				if (null == haBaikak)
				{
					haBaikak = PointItemList[i].HaBaikak;
					if (null == haBaikak) break;
				}
				if (maxHKak > haBaikak) maxHKak = (int)haBaikak;
				if (minBKak < haBaikak) minBKak = (int)haBaikak;
			}

			if (i >= 2)
			{
				Baikakusa = minBKak - maxHKak;
			}
		}
	
		/// <summary>
		/// 観測差の再計算
		/// </summary>
		public void CalKansokusa()
		{
			// Same spread calculation as CalBaikakusa, applied to HaKakusa with bounds of
			// ±1296000.
			int maxHKak = 1296000;
			int minBKak = -1296000;
			int itemCnt = 0;

			foreach (TraversePointItemData item in PointItemList)
			{
				if (item == null) break;
				if (item.HaKakusa == null) break;

				if (maxHKak > item.HaKakusa) maxHKak = (int)item.HaKakusa;
				if (minBKak < item.HaKakusa) minBKak = (int)item.HaKakusa;
				itemCnt++;
			}

			if (itemCnt >= 2)
			{
				Kansokusa = minBKak - maxHKak;
			}
		}

		/// <summary>
		/// 観測差の再計算
		/// </summary>
		/// <param name="pointItemList">写真撮影待ちで取得した測定値</param>
		public void CalKansokusa(List<TraversePointItemData> pointItemList)
		{
			int maxHKak = 1296000;
			int minBKak = -1296000;
			int i;
			// Uses the same fallback to PointItemList and the same stop rule as the CalBaikakusa
			// overload.
			for (i = 0; i < pointItemList.Count; ++i)
			{
				int? haKakusa = pointItemList[i].HaKakusa;
				if (null == haKakusa)
				{
					haKakusa = PointItemList[i].HaKakusa;
					if (null == haKakusa) break;
				}
				if (maxHKak > haKakusa) maxHKak = (int)haKakusa;
				if (minBKak < haKakusa) minBKak = (int)haKakusa;
			}

			if (i >= 2)
			{
				Kansokusa = minBKak - maxHKak;
			}
		}
		
		/// <summary>
		/// 水平角観測差の再計算
		/// </summary>
		public void CalHkakusa()
		{
			// Finds the largest absolute HaKakusa up to the first null. Unlike the other results,
			// Hkakusa is always assigned, so it becomes −1 when the list is empty or the first
			// item has no value.
			int maxHKak = -1;
			foreach (TraversePointItemData item in PointItemList)
			{
				if (item == null) break;
				if (item.HaKakusa == null) break;
				int? dVal = Math.Abs((int)item.HaKakusa);
				if (maxHKak < dVal) maxHKak = (int)dVal;
			}
			Hkakusa = maxHKak;
		}

		/// <summary>
		/// 水平角観測差の再計算
		/// </summary>
		/// <param name="pointItemList">写真撮影待ちで取得した測定値</param>
		public void CalHkakusa(List<TraversePointItemData> pointItemList)
		{
			int maxHKak = -1;
			// Prefers the given list and falls back through Find at the same index; the scan stops
			// when no item is found or that item has no HaKakusa.
			for (int i = 0; i < pointItemList.Count; ++i)
			{
				int? haKakusa = pointItemList[i].HaKakusa;
				if (null == haKakusa)
				{
					TraversePointItemData item = Util.Find<TraversePointItemData>(PointItemList, i);
					if (item == null) break;
					if (item.HaKakusa == null) break;
					haKakusa = item.HaKakusa;
				}
				int? dVal = Math.Abs((int)haKakusa);
				if (maxHKak < dVal) maxHKak = (int)dVal;
			}
			Hkakusa = maxHKak;
		}
	}
}
