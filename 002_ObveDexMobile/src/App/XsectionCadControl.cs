/*
 * Draws a cross section into one CAD layer named "section" and turns selections on that drawing
 * into a text message held in SelectedItemMessage. SetupData rebuilds the layer and copies the
 * section's composed points into m_cpList. It then draws segments between consecutive points, a
 * marker and icon for each point, and centre lines whose vertical extent comes from a MaxMin box.
 * DrawXSection fills that box and CalcMaxMin adjusts it. Every drawn coordinate puts height first
 * and the centre-line offset second, and the offset is negated for river structure types.
 * Selection handlers read m_XSection and m_cpList, so they depend on an earlier successful
 * SetupData.
 */
#region Using Directives

using System;
using System.Windows;
using System.Collections.Generic;
using System.Drawing;
using Cad = ObveDex.Mobile.Cad;
using Common = ObveDex.Mobile.Common;
using DBManager = ObveDex.Mobile.DBManager;

#endregion

namespace ObveDex.Mobile.App
{
	public class XSectionCadControl : BaseCadControl
	{
		#region クラス定義
		private class DefaultValue
		{
			public readonly static bool InfoVisible = false;
			public readonly static bool ChangeControlSectColor = true;

		}
		#endregion

		#region メンバー変数
		/// <summary>
		/// Set only after SetupData's input checks pass, so an early return keeps the previous
		/// section here even though the layer has been emptied.
		/// </summary>
		private XSection m_XSection;

		// 断面出力レイヤ名称
		private const string Const_SectionLayerName = "section";
		/// <summary>
		/// Null whenever no layer exists; CreateLayer and DeleteLayer take it by ref so this field
		/// and the control's layer list stay in step.
		/// </summary>
		private Cad.CadLayer m_LayerSection;

		/// <summary>
		/// Selection indexes this list with a line entity's DataHandle, and DrawXSection passes
		/// each segment's start index to DrawStraightLine.
		/// </summary>
		private List<ComposedPoint> m_cpList = new List<ComposedPoint>();
		#endregion

		#region コンストラクタ
		public XSectionCadControl()
		{
			this.InfoVisible				= DefaultValue.InfoVisible;
			this.ChangeControlSectColor		= DefaultValue.ChangeControlSectColor;

			MenuItemAzimuth = false;
			MenuItemNameType = false;
		}
		#endregion

        #region デリゲート
		/// <summary>
		/// These let the static selection routines call back into instance methods that set
		/// SelectedItemMessage.
		/// </summary>
		delegate bool SelectedPointEntityDelegate(XSection xSection, ComposedPoint cp);
		delegate bool SelectedLineEntityDelegate(XSectionLineInfoEx input);
        #endregion//デリゲート

		#region 表示非表示
		public bool InfoVisible { get; set; }
		#endregion

		#region 始点となる表示状態変更
		public bool ChangeControlSectColor { get; set; }
		#endregion

		#region 断面レイヤ
		public string LayerName_XSection { get { return Const_SectionLayerName; } } 
		#endregion

		#region 中心線長さの方向
		/// <summary>
		/// Multiplying a CLLength by this mirrors the section horizontally: on a River section, a
		/// point at 3.5 is drawn at -3.5. With no section loaded it is 1.
		/// </summary>
		public Common.Distance CLLengthDirection { get { return IsStructureTypeRiver(m_XSection) ? -1 : 1; } }

		public static bool IsStructureTypeRiver(XSection xSection)
		{
			if (xSection != null)
			{
				return xSection.StructureType == DBManager.StructureType.River || xSection.StructureType == DBManager.StructureType.PaviorRiver;
			}
			return false;
		}
		#endregion

		#region 選択情報メッセージ
		public string SelectedItemMessage { get; set; }
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// データセット
		/// </summary>
		public void SetupData(XSection xSection)
		{
			this.SetupData(xSection, false, false);
		}
		public void SetupData(XSection xSection, bool iconDisp, bool black)
		{
			// The layer is cleared before any input check, so a null section or one without points
			// leaves an empty layer on screen.
			this.DeleteLayer(ref m_LayerSection);
			this.CreateLayer(ref m_LayerSection);

			if (xSection == null
				|| m_cpList == null)
			{
				return;
			}

			if (xSection.ComposedPoints == null)
			{
				return;
			}

			if (xSection.ComposedPoints.Count == 0)
			{
				return;
			}
			m_XSection = xSection;
			// データのコピー
			m_cpList.Clear();
			// Copying into the reused list means later additions or removals in the section's own
			// list do not change m_cpList, though both lists share the same point objects.
			for (int i = 0; i < xSection.ComposedPoints.Count; i++)
			{
				m_cpList.Add(xSection.ComposedPoints[i]);
			}

			// prm starts at inverted infinities. DrawXSection narrows it to the data, so it must
			// run before DrawCenterLine reads it.
			MaxMin prm = new MaxMin();
			//断面線の描画
			this.DrawXSection(black, ref prm, m_LayerSection);

			//起工測桿の描画
			this.DrawComposedPoint(iconDisp, m_LayerSection);

			// 中心線描画
			this.DrawCenterLine(new System.Drawing.Size(50, 50), ref prm, m_LayerSection);

			AdjustPointSize();

			this.ZoomExtent();
		}

		/// <summary>
		/// レイヤーの生成
		/// </summary>
		private void CreateLayer(ref Cad.CadLayer layer)
		{
			// Creates a layer only when none exists, so a repeated call does not add a second one.
			if (layer == null)
			{
				layer = CreateCadLayer(LayerName_XSection, true);
				AddLayer(layer);
			}
		}

		/// <summary>
		/// レイヤーの削除
		/// </summary>
		private void DeleteLayer(ref Cad.CadLayer layer)
		{
			if (layer != null)
			{
				// The field is nulled after removal by name so that the next CreateLayer builds a
				// fresh layer.
				DeleteLayer(layer.Name);
				layer = null;
			}
		}

		/// <summary>
		/// 断面線
		/// </summary>
		private void DrawXSection(bool black, ref MaxMin prm, Cad.CadLayer layer)
		{
			List<ComposedPoint> cpList = m_cpList;
			XSection xSection = m_XSection;
			if (cpList == null
				|| xSection == null)
			{
				return;
			}

			if (cpList.Count > 0)
			{
				// Seeds the bounds from the first point, with an empty height counted as 0, so the
				// first Set cannot be compared against infinities.
				prm.Init(cpList[0].Height == Common.Distance.DataEmpty ? (Common.Distance)0 : cpList[0].Height, cpList[0].CLLength);
			}

			// Draws Count - 1 segments: a single point draws none and leaves prm as Init set it.
			for (int i = 0; i < cpList.Count - 1; i++)
			{
				ComposedPoint cp0 = cpList[i];
				Common.Distance height = cp0.Height;
				// Points with no height are drawn at height 0, and that value is also fed to
				// prm below.
				if (height == Common.Distance.DataEmpty)
				{
					height = 0;
				}
				Common.Coordinate coord0 = new Common.Coordinate(height, CLLengthDirection * cp0.CLLength);

				ComposedPoint cp1 = cpList[i + 1];
				Common.Distance height1 = cp1.Height;
				if (height1 == Common.Distance.DataEmpty)
				{
					height1 = 0;
				}
				Common.Coordinate coord1 = new Common.Coordinate(height1, CLLengthDirection * cp1.CLLength);
				int colorIndex;
				// The colour index is 1 only for a ControlSect section drawn with black false; in
				// every other case it is 0.
				if (xSection.ControlSect)
				{
					colorIndex = black ? 0 : 1;
				}
				else
				{
					colorIndex = 0;
				}

				// prm is updated even for skipped segments, so gaps still count toward the extent.
				if (this.IsDrawXSection(i))
				{
					DrawStraightLine(coord0, coord1, i, colorIndex, layer);
				}

				// The width stored is the unsigned CLLength; only DiffWidth is read later, and the
				// mirror does not change it.
				prm.Set(height, cp0.CLLength);
				// The loop only visits start points, so the last pass also adds the end point:
				// with 3 points, i = 1 adds both point 1 and point 2.
				if (i == cpList.Count - 2)
				{
					prm.Set(height1, cp1.CLLength);
				}
			}
		}

		/// <summary>
		/// モノの描画
		/// </summary>
		private bool IsDrawXSection(int i)
		{
			List<ComposedPoint> cpList = m_cpList;
			ComposedPoint thisComp = Common.Util.Find(cpList, i);
			ComposedPoint nextComp = Common.Util.Find(cpList, i + 1);

			if (thisComp != null
				&& nextComp != null)
			{
				if (thisComp.CLLength > nextComp.CLLength)
				{
					if (thisComp.ComposedPnt.BuildFormID != nextComp.ComposedPnt.BuildFormID)
					{
						//モノの終点
						return false;
					}
					else
					{
						//要素の終点
						return true;
					}
				}
				else
				{
					//要素の始点
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 起工測桿の描画
		/// </summary>
		private bool DrawComposedPoint(bool iconDisp, Cad.CadLayer layer)
		{
			XSection xsection = m_XSection;
			if (xsection != null
				&& xsection.ComposedPoints != null)
			{
				int i = 0;
				foreach (ComposedPoint pt in xsection.ComposedPoints)
				{
					Common.Distance height = pt.Height;
					if (height == Common.Distance.DataEmpty)
					{
						height = 0;
					}
					Common.Coordinate coord = new Common.Coordinate(height, CLLengthDirection * pt.CLLength);

					DrawPoint(coord, pt.Code, i, layer, string.Empty);

					if (iconDisp)
					{
						DrawIcon(pt, coord, layer);
					}
					else
					{
						DrawIconComposedPnt(pt, coord, layer);
					}

					i++;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// アイコンの描画
		/// </summary>
		private void DrawIcon(ComposedPoint pt, Common.Coordinate coord, Cad.CadLayer layer)
		{
			if (pt != null)
			{
				System.Windows.Media.Imaging.BitmapFrame image = null;

				// MeasuredFormCtrl is tested first, so a point with both flags gets the green
				// image, and a point with neither gets no icon.
				if (pt.MeasuredFormCtrl)
				{
					//緑
					image = AppResources.GetImage(DrawableType.PointGreen);
				}
				else if (pt.Control)
				{
					//赤
					image = AppResources.GetImage(DrawableType.PointRed);
				}

				if (image != null)
				{
					DrawIcon(coord, image, layer);
				}
			}
		}

		/// <summary>
		/// アイコンの描画
		/// </summary>
		private void DrawIconComposedPnt(ComposedPoint pt, Common.Coordinate coord, Cad.CadLayer layer)
		{
			if (pt != null)
			{
				System.Windows.Media.Imaging.BitmapFrame image = null;

				// Every point gets the same image, tagged with its ComposedPntID.
				image = AppResources.GetImage(DrawableType.Icon_CoordBase);
				if (image != null)
				{
					DrawIcon(coord, image, pt.ComposedPntID, layer);
				}
			}
		}


		/// <summary>
		/// 中心線の描画
		/// </summary>
		private void DrawCenterLine(System.Drawing.Size clientSize, ref MaxMin prm, Cad.CadLayer layer)
		{
			XSection xsection = m_XSection;
			if (xsection != null
				&& xsection.ComposedPoints != null
				&& xsection.ComposedPoints.Count > 0
				&& prm != null
				&& CalcMaxMin(clientSize, ref prm))
			{
				// A solid vertical line at offset 0 spanning the adjusted heights; nothing is
				// drawn when CalcMaxMin returns false.
				DrawStraightLine(new Common.Coordinate(prm.MaxHeight, 0), new Common.Coordinate(prm.MinHeight, 0), layer);

				// Takes the first Center point off offset 0, which avoids drawing the dotted line
				// on top of the solid one.
				ComposedPoint cp = xsection.ComposedPoints.Find(delegate(ComposedPoint cp2) { return (cp2.LocationType == DBManager.LocationType.Center) && (cp2.CLLength != (Common.Distance)0); });
				if (cp != null)
				{
					DrawStraightLine(new Common.Coordinate(prm.MaxHeight, CLLengthDirection * cp.CLLength), new Common.Coordinate(prm.MinHeight, CLLengthDirection * cp.CLLength), layer).LineStyle = Cad.CadEntity.LineStyle.DOT;
				}
			}
		}
		#region 補助クラス

		/// <summary>
		/// Running bounds of height and CL offset; the inverted infinities let the first Set
		/// replace both ends.
		/// </summary>
		internal class MaxMin
		{
			public MaxMin()
			{
				this.MaxHeight = double.NegativeInfinity;
				this.MinHeight = double.PositiveInfinity;
				this.MaxWidth = double.NegativeInfinity;
				this.MinWidth = double.PositiveInfinity;
			}

			public double MaxHeight { get; set; }

			public double MinHeight { get; set; }

			public double MaxWidth { get; set; }

			public double MinWidth { get; set; }

			public double DiffHeight { get { return this.MaxHeight - this.MinHeight; } }

			public double DiffWidth { get { return this.MaxWidth - this.MinWidth; } }

			public void Init(double height, double width)
			{
				this.MinHeight = this.MaxHeight = height;
				this.MinWidth = this.MaxWidth = width;
			}
			public void Set(double height, double width)
			{
				this.MaxHeight = Math.Max(this.MaxHeight, height);
				this.MinHeight = Math.Min(this.MinHeight, height);

				this.MaxWidth = Math.Max(this.MaxWidth, width);
				this.MinWidth = Math.Min(this.MinWidth, width);
			}

			/// <summary>
			/// 初期化(±無限大の場合は変更する)
			/// </summary>
			public void InitAsInfinit()
			{
				if (Double.IsInfinity(this.MaxHeight) || Double.IsNaN(this.MaxHeight))
				{
					this.MaxHeight = 0;
				}

				if (Double.IsInfinity(this.MinHeight) || Double.IsNaN(this.MinHeight))
				{
					this.MinHeight = 0;
				}
			}

		}

		#endregion

		/// <summary>
		/// 最高高/最低高の調整
		/// </summary>
		internal static bool CalcMaxMin(System.Drawing.Size clientSize, ref MaxMin prm)
		{
			prm.InitAsInfinit();

			if (clientSize.Width != 0)
			{
				double clientAscept = (double)((double)clientSize.Height / (double)clientSize.Width);

				double diffWidth = prm.DiffWidth;
				double diffHeight = prm.DiffHeight;
				double prmAscept = 0;
				if (diffWidth != 0)
				{
					prmAscept = diffHeight / diffWidth;
				}
				if (clientAscept > prmAscept)
				{
					double mid = (prm.MaxHeight + prm.MinHeight) / 2;
					prm.MaxHeight = mid + diffWidth * clientAscept / 2;
					prm.MinHeight = mid - diffWidth * clientAscept / 2;
				}

				// This tests the height span measured before the widening above, so both
				// adjustments can apply.
				if (diffHeight == 0)
				{
					prm.MaxHeight += clientSize.Height / 4.0;
					prm.MinHeight -= clientSize.Height / 4.0;
				}

				return true;
			}
			return false;
		}

		public void DeleteSetupData()
		{
			// Removes only the layer: m_XSection and m_cpList remain, so selections still resolve
			// against that section.
			DeleteLayer(ref m_LayerSection);
		}

		public static XSectionLineInfo CalcXSectionLineInfo(ComposedPoint composedPointBase, ComposedPoint composedPoint)
		{
			return XSectionLineInfo.CalcXSectionLineInfo(composedPointBase, composedPoint);
		}

		/// <summary>
		/// Height is passed through as stored, DataEmpty included, whereas the drawing routines
		/// substitute 0. A null point gives a default Coordinate.
		/// </summary>
		public Common.Coordinate ConvertCoordinate(ComposedPoint pnt)
		{
			if (pnt == null)
			{
				return new Common.Coordinate();
			}
			else
			{
				return new Common.Coordinate(pnt.Height, CLLengthDirection * pnt.CLLength);
			}
		}

        /// <summary>
        /// イベント引数からXSectionを更新する
        /// </summary>
        /// <param name="e">カスタムイベント引数</param>
        /// <returns></returns>
		public bool SetSelectedItemInfo(Cad.CadControl.SelectEntityEventArgs e)
		{
			bool isSelected = SetSelectedItemInfoMain(m_XSection,
                e, m_cpList, this.SelectedPointEntityFunction, this.SelectedLineEntityFunction);
            
			// On success the handler has already set SelectedItemMessage, so it only needs
			// clearing here.
			if (!isSelected)
			{
                //選択して何も起こらなかったら形状のメッセージを消す
				this.SelectedItemMessage = string.Empty;
			}
			return isSelected;
		}

        /// <summary>
        /// SetSelectedItemInfoの実態
        /// </summary>
        /// <param name="xSection">更新する断面</param>
        /// <param name="e">イベント引数 null不可</param>
        /// <param name="cpList">ComposedPコードのリスト</param>
        /// <param name="funcA">点要素が選択されたときの動作</param>
        /// <param name="funcB">線要素が選択されたときの動作</param>
        /// <returns></returns>
		private static bool SetSelectedItemInfoMain(XSection xSection, 
            Cad.CadControl.SelectEntityEventArgs e, List<ComposedPoint> cpList,
            SelectedPointEntityDelegate funcA, SelectedLineEntityDelegate funcB)
		{
			// If the selection holds any point entity, it is handled only when exactly one is
			// present and it has a non-empty Name; otherwise the result is false without trying
			// lines. Lines are tried only when no point entity is present.
			if (xSection != null && e != null)
			{
				List<Cad.CadEntity> list = e.EntityList.FindAll(
					delegate(Cad.CadEntity input)
					{
						return input.Type == Cad.CadEntity.EntityType.Point;
					}
				);
				if (list != null && list.Count >= 1)
				{
					Cad.CadPointEntity pt = Common.Util.Find(list, 0) as Cad.CadPointEntity;
					// 点付の算杭
					if (list.Count == 1 && pt != null && pt.Name != string.Empty)
					{
						return SetSelectedItemInfoPoint(xSection, pt, funcA);
					}
				}
				else
				{
                    return SetSelectedItemInfoItem(e, cpList, funcB);
				}
			}
			return false;
		}

		/// <summary>
		/// 点の選択
		/// </summary>
		private static bool SetSelectedItemInfoPoint(XSection xSection, Cad.CadPointEntity pt, SelectedPointEntityDelegate funcA)
		{
			if (pt != null && xSection != null && xSection.ComposedPoints != null)
			{
				// Matches the first point whose Code equals the entity's Name; funcA's result
				// becomes the result.
				ComposedPoint cp = xSection.ComposedPoints.Find(delegate(ComposedPoint input) { return input.Code == pt.Name; });
				if (cp != null && funcA != null)
				{
					return funcA(xSection, cp);
				}
			}
			return false;
		}


		/// <summary>
		/// モノの選択
		/// </summary>
		private static bool SetSelectedItemInfoItem(Cad.CadControl.SelectEntityEventArgs e, List<ComposedPoint> cpList, SelectedLineEntityDelegate funcB)
		{
            if (e != null && cpList != null)
			{
				// This placeholder is what gets used when the selection holds no line entity.
				Cad.CadLineEntity pl = new Cad.CadLineEntity(new Common.Coordinate(), new Common.Coordinate());
				// 線
				foreach (Cad.CadEntity ent in e.EntityList)
				{
					if (ent.Type == Cad.CadEntity.EntityType.Line)
					{
						pl = ent as Cad.CadLineEntity;
						break;
					}
				}

				ComposedPoint cpBase = Common.Util.Find(cpList, pl.DataHandle);
				if (cpBase != null)
				{
					foreach (ComposedPoint cp in cpList)
					{
						// The range test does not depend on cp, so this in effect checks that some
						// point coded with "F" exists. The first such point's CLLength is passed,
						// and true is returned whatever SetSelectedItemInfoItemMain returns.
						if (cp.Code.StartsWith("F") && 0 <= pl.DataHandle && pl.DataHandle < cpList.Count)
						{
							SetSelectedItemInfoItemMain(pl, cpList, funcB, cp.CLLength, cpBase.CLLength);

                            return true;
						}
					}
				}

			}
			return false;
		}

		private static bool SetSelectedItemInfoItemMain(Cad.CadLineEntity pl, List<ComposedPoint> cpList, SelectedLineEntityDelegate funcB, double clOffset0, double clOffset1)
		{
			if (pl != null && cpList != null)
			{
				XSectionLineInfo info;
				//手前と先で傾きが上か下かで、始終点の取り方を適宜変更する
				if (clOffset0 > clOffset1)
				{
					info = CalcXSectionLineInfo(cpList[pl.DataHandle + 1], cpList[pl.DataHandle]);
				}
				else
				{
					info = CalcXSectionLineInfo(cpList[pl.DataHandle], cpList[pl.DataHandle + 1]);
				}

				if (info != null)
				{
					// The wrapper supplies the formatted strings that SelectedLineEntityMain
					// reads.
					XSectionLineInfoEx infoEx = new XSectionLineInfoEx(info);
					if (funcB != null)
					{
						return funcB(infoEx);
					}
				}
			}
			return false;
		}


        /// <summary>
		/// 点付の算杭の選択
		/// </summary>
        /// <param name="xSection">選択点が属する断面</param>
        /// <param name="cp">選択点 null不可</param>
        /// <returns>成功 or 失敗</returns>
		internal bool SelectedPointEntityFunction(XSection xSection, ComposedPoint cp)
		{
			this.SelectedItemMessage = SelectedPointEntityMain(xSection, cp);

			// An empty message counts as failure.
			return !String.IsNullOrEmpty(this.SelectedItemMessage);
		}

		/// <summary>
		/// 算杭の点の情報選択
		/// </summary>
		/// <param name="cmpName">算杭名称</param>
		/// <returns></returns>
		public bool SetSelectedItemInfoPoint(string cmpName)
		{
            // A temporary entity carrying only the name lets a lookup by code go through the same
            // path as a click.
            Cad.CadPointEntity pt = new Cad.CadPointEntity(new Common.Coordinate(), cmpName, string.Empty);
			
			bool isSuccess = SetSelectedItemInfoPoint(m_XSection, pt, this.SelectedPointEntityFunction);

            return isSuccess;
        }

		/// <summary>
		/// 点の詳細情報文字列取得
		/// </summary>
        /// <param name="xSection">選択点が属する断面</param>
        /// <param name="cp">選択点 null不可</param>
        /// <returns>テキスト 失敗したらempty</returns>
		private static string SelectedPointEntityMain(XSection xSection, ComposedPoint cp)
		{
			if (xSection != null && cp != null)
			{
				string nameStr = GetString(Properties.Resources.CommonDetail_PointName, cp.Code);

				double clDirection = IsStructureTypeRiver(xSection) ? -1 : 1;
				// The sign follows the same river rule as CLLengthDirection, so the text matches
				// the drawn side.
				string cllengthStr = GetString(Properties.Resources.CommonRoad_CLWidth, AppResources.ToString((Common.Distance)clDirection * cp.CLLength));

				// Height is shown relative to the centre's Z, with an empty Z counted as 0: a
				// point at 12.3 with centre Z 10.0 shows 2.3.
				Common.Distance centerHeight = xSection.CenterCoordinate.Z == Common.Distance.DataEmpty ? 0 : xSection.CenterCoordinate.Z;
				string heightStr = GetString(Properties.Resources.CommonRoad_CLVD, AppResources.ToString(cp.Height - centerHeight));

				CoordinateResources resouoceText = new CoordinateResources();
				string eleStr = GetString(Properties.Resources.CommonDetail_Elevation, AppResources.ToString(resouoceText.GetCoordinateThird(cp.Coordinate)));

				string northingStr = GetString(resouoceText.GetLabelFirstAxis(), AppResources.ToString(resouoceText.GetCoordinateFirst(cp.Coordinate), false));
				// The second-axis line omits CRLF, so the message has no trailing line break.
				string eastingStr = GetString(resouoceText.GetLabelSecondAxis(), AppResources.ToString(resouoceText.GetCoordinateSecond(cp.Coordinate), false), false);

				return nameStr + cllengthStr + heightStr + eleStr + northingStr + eastingStr;
			}
			return string.Empty;
		}

		internal static string GetString(string strTitle, string strData, int tabNum = 2)
		{
			return GetString(strTitle, strData, true, tabNum);
		}

		/// <summary>
		/// Builds the title, tabNum tabs and the data, plus CRLF unless addCRLF is false. For
		/// example, ("A", "1") gives "A\t\t1\r\n". An empty title or null data yields an empty
		/// string, which drops that line from a concatenated message.
		/// </summary>
		internal static string GetString(string strTitle, string strData, bool addCRLF, int tabNum = 2)
		{
			if (!string.IsNullOrEmpty(strTitle) && strData != null)
			{
				string strWhite = string.Empty;
				for (int i = 0; i < tabNum; i++)
				{
					strWhite += "\t";
				}
				string strOut = string.Format("{0}{1}{2}", strTitle, strWhite, strData);
				if (addCRLF)
				{
					strOut += "\r\n";
				}
				return strOut;
			}
			return string.Empty;
		}

		/// <summary>
		/// モノの詳細情報文字列取得
		/// </summary>
        /// <returns>成功 or 失敗</returns>
		public bool SelectedLineEntityFunction(XSectionLineInfoEx data)
		{
			this.SelectedItemMessage = SelectedLineEntityMain(data);
			return !String.IsNullOrEmpty(this.SelectedItemMessage);
		}

		/// <summary>
		/// モノの詳細情報文字列取得
		/// </summary>
        /// <returns>テキスト 失敗したらempty</returns>
		internal static string SelectedLineEntityMain(XSectionLineInfoEx data)
		{
			if (data != null)
			{
				string lengthStr = GetString(Properties.Resources.RoadManagerXSection_Length, data.LengthStr);
				string heightStr = GetString(Properties.Resources.CommonRoad_RelativeHeight, data.HeightStr);
				string slopeStr = GetString(Properties.Resources.CommonRoad_Slope, data.SlopeStr);
				string slopeRatioStr = GetString(Properties.Resources.CommonRoad_SlopeRatio, data.SlopeRatioStr, 1);
				string widthStr = GetString(Properties.Resources.CommonRoad_HD_XSectionItem, data.LineWidthStr, false);

				return lengthStr + heightStr + slopeStr + slopeRatioStr + widthStr;
			}
			return string.Empty;
		}
		#endregion

	}

}
