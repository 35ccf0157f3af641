/*
 * Picks how the instrument height is measured (true height or bottom notch) and keeps a linked
 * distance control in step with that choice. SetInstance must be called first to attach the
 * distance control, since the InstrumnetHeightData property reads and writes it without a null
 * check. Each change of method runs InstrumentHeightWay_Changed, which resets the label and the
 * allowed range of the distance control, parks an out-of-range height in a backup when switching
 * to bottom notch and may restore it when switching back, then raises the distance control's own
 * SelectedChanged. The chosen method can also be saved through InstrumentHeightWayPrmIO.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;
using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 器械高、目標高の測定方法
    /// </summary>
    public class ViewInstrumentHeightWay : ViewObject
    {
        /// <summary>
        /// 器械高用方法のときのバックアップ用
        /// </summary>
        private Distance _HeightInstBack = Distance.DataEmpty;

        /// <summary>
        /// 器械高
        /// </summary>
        private InstrumnetHeightData _InstrumnetHeightData = new InstrumnetHeightData();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewInstrumentHeightWay()
        {
            // The label combines the instrument-height caption with the method caption in the form
            // "height(method)".
            TextMain = string.Format("{0}({1})", App.Properties.Resources.StationDetail_HeightInstrument, App.Properties.Resources.InstrumentHeight_Way);
            StackList.Add(GetSelectItemData(HeightMeasurementType.TrueHeight));
            StackList.Add(GetSelectItemData(HeightMeasurementType.BottomNotch));
            ViewControlType = ViewControlType.Select;
            // Hooking its own SelectedChanged means every change of selection reapplies the height
            // limits below.
            this.SelectedChanged += new EventHandler(InstrumentHeightWay_Changed);
        }

        /// <summary>
        /// 指定データ情報を取得
        /// </summary>
        /// <param name="type">値</param>
        /// <returns>指定データ情報</returns>
        private static SelectItemData GetSelectItemData(HeightMeasurementType type)
        {
            return new SelectItemData(type, ToString(type));
        }

        /// <summary>
        /// イベント：器械高方法選択変更
        /// </summary>
        private void InstrumentHeightWay_Changed(object sender, EventArgs e)
        {
            try
            {
                if(ViewHeightInst != null)
                {
                    // Any method other than TrueHeight takes the else branch, so only true height
                    // uses the wider signed range.
                    if(this.Item == HeightMeasurementType.TrueHeight)
                    {
						// The backup only has a value after a switch to bottom notch found the
						// height outside its range; e.g. true height -0.5 is backed up and
						// replaced by 0.3, and on switching back 0.3 lies inside (-9.99, 9.99] so
						// 0.3 is kept and the backup is discarded.
						if(_HeightInstBack.HasValue)
						{
							if (((double)ViewHeightInst.Min < (double)ViewHeightInst.Item) && ((double)ViewHeightInst.Item <= (double)ViewHeightInst.Max))
							{
								// 範囲内なら現在の値を使用。
							}
							else
							{
								// 範囲外ならバックアップした値を使用。
								ViewHeightInst.Item = _HeightInstBack;
							}
							// The backup is cleared whether or not it was used, so it is applied
							// at most once per round trip.
							_HeightInstBack = Distance.DataEmpty;
						}
						ViewHeightInst.TextMain = App.Properties.Resources.StationDetail_HeightInstrument;
                        // True height allows -9.99 to 9.99, though the check above treats exactly
                        // -9.99 as out of range because its lower test is strict.
                        ViewHeightInst.Min = (Distance)(-9.99);
                        ViewHeightInst.Max = (Distance)(+9.99);
	                }
	                else
	                {
						ViewHeightInst.TextMain = string.Format("{0}({1})", App.Properties.Resources.StationDetail_HeightInstrument, App.Properties.Resources.CommonDetail_ValueInput);
						// Bottom notch allows only 0.3 to 9.99, both ends included, so a zero or
						// negative height is not accepted here.
						ViewHeightInst.Min = (Distance)0.3;
                        ViewHeightInst.Max = (Distance)(+9.99);
                        // A height outside 0.3..9.99 is saved to the backup before being forced to
                        // the minimum, so the value can come back when switching to true height.
                        if (((double)ViewHeightInst.Min <= (double)ViewHeightInst.Item) && ((double)ViewHeightInst.Item <= (double)ViewHeightInst.Max))
                        {
                            // 範囲内ならそのまま値を使用。
                        }
                        else
                        {
							// 範囲外ならバックアップしておき、Min値を使用。
							_HeightInstBack = ViewHeightInst.Item;
							ViewHeightInst.Item = ViewHeightInst.Min;
						}
	                }
                    // Raising the distance control's event with this object as sender lets its
                    // listeners see the new label, limits and value.
                    if(ViewHeightInst.SelectedChanged != null)
                    {
                        ViewHeightInst.SelectedChanged(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 器高数値の表示コントロール
        /// </summary>
        private ViewDistance ViewHeightInst { get; set; }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public HeightMeasurementType Item
        {
            get
            {
                return (HeightMeasurementType)SelectItemData.Data;
            }
            set
            {
                SetData(value, ToString(value));
            }
        }

        /// <summary>
        /// 器械高データ取得・設定
        /// </summary>
        public InstrumnetHeightData InstrumnetHeightData
        {
            get
            {
                Distance offsetHorizontal = _InstrumnetHeightData.OffsetHorizontal;
                Distance offsetVertical = _InstrumnetHeightData.OffsetVertical;
                // The getter refreshes the stored object from the current height and method while
                // keeping its stored offsets, and returns the same internal instance each time
                // rather than a new one.
                _InstrumnetHeightData.SetInstrumentHeight(ViewHeightInst.Item, offsetHorizontal, offsetVertical, this.Item);
                return _InstrumnetHeightData;
            }
            set
            {
                _InstrumnetHeightData.Copy(value);
                // The backup is cleared first so a height from an earlier edit cannot be restored
                // over the incoming value.
                _HeightInstBack = Distance.DataEmpty;
                ViewHeightInst.Item = value.Height;
                // When the control is read-only the incoming method is ignored and the current one
                // stays, while the height is still taken.
                if(!ReadOnly)
                {
                    Item = value.HeightMeasurementType;
                }
                // Running the change handler directly reapplies the range, so an incoming height
                // outside the current method's limits is backed up and clamped.
                InstrumentHeightWay_Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// インスタンス設定
        /// </summary>
        /// <param name="viewDistance">器高数値コントロールへの参照</param>
        /// <param name="mode">参照モード（Fsクレードル対応）</param>
        public void SetInstance(ViewDistance viewDistance, bool mode = false)
        {
            // The distance control is stored before SetData so the handler applies its limits to
            // it.
            ViewHeightInst = viewDistance;
            // NOTE : Fsクレードル対応 ************************************************
            if (TSControl.IsDataRecorderMode)
            {
                //  器高のイニシャル部分に現行の器械高を設定するモード
                SetData(HeightMeasurementType.TrueHeight, mode);
            }
            // ************************************************
            else
            {
                // 標準アプリ動作
                SetData(HeightMeasurementType.TrueHeight, true);
            }
        }
        /// <summary>
        /// データ設定
        /// </summary>
        /// <param name="heightMeasurementType">器械高を測定する方法</param>
        /// <param name="enable">脚高入力を有効にするためのモードフラグ</param>
        private void SetData(HeightMeasurementType heightMeasurementType, bool enable)
        {
            // Sets the method, sets editability from the flag, zeroes the height, then runs the
            // handler; with true height 0.0 is inside the range and is kept.
            Item = heightMeasurementType;
	        this.ReadOnly = (! enable);
	        if (ViewHeightInst != null)
	        {
	            // The height is reset to zero on every call, discarding whatever the distance
	            // control held.
	            ViewHeightInst.Item = (Distance)0.0;
	        }
            InstrumentHeightWay_Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// 器高計算レジストリへ書き込み
        /// </summary>
        public void WriteReg()
        {
            var instrumentHeightWayPrmIO = new InstrumentHeightWayPrmIO();
            // Existing parameters are read first so that writing back changes only the measuring
            // method.
            instrumentHeightWayPrmIO.Read();
            instrumentHeightWayPrmIO.HeightMeasurementType = Item;
            instrumentHeightWayPrmIO.Write();
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return SelectItemData.Text;
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <param name="type">器械高を測定する方法</param>
        /// <returns>文字列</returns>
        public static string ToString(HeightMeasurementType type)
        {
            switch (type)
            {
                // Every value other than BottomNotch, including undefined ones, shows the
                // true-height text.
                default:
                    return App.Properties.Resources.InstrumentHeight_WayTrueHeight;
                case HeightMeasurementType.BottomNotch:
                    return App.Properties.Resources.InstrumentHeight_WayBottomNotch;
            }
        }
    }
}
