/*
 * Holds an air pressure for an edit box limited to 533..1332 with digit input, optionally with a
 * list of preset pressures. Display text comes from AppResources.ToString, and values round-trip
 * through the settings stack as text formatted with "H8" and parsed back as hectopascals.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 気圧表示コントロールクラス
    /// </summary>
    public class ViewPressure : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewPressure()
        {
            // Item is set before Initialize, so the empty value is already held when the range and
            // input type are applied.
            Item = Pressure.DataEmpty;
            Initialize();
            InputTextChanged = new BaseViewObject.SyncCommand<SelectItemData>(OnInputTextChangedCommand);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="item">値</param>
        public ViewPressure(Pressure item)
        {
            // Only the parameterless constructor wires InputTextChanged; the other constructors
            // leave it unset.
            Item = item;
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="item">値</param>
        /// <param name="list">リスト</param>
        public ViewPressure(Pressure item, List<Pressure> list)
        {
            Item = item;
            AddRange(list);
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="list">リスト</param>
        public ViewPressure(List<Pressure> list)
        {
            // This form adds the list but sets no Item, so the current value is whatever the base
            // class starts with.
            AddRange(list);
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // The range is set after Item, so a constructor value outside 533..1332 is stored
            // without being clamped here.
            Min = (Pressure)533.0;
            Max = (Pressure)1332.0;
            ViewControlType = ViewControlType.Edit;
            InputScopeName = new System.Windows.Input.InputScope
            {
                Names =
                {
                    new System.Windows.Input.InputScopeName
                    {
                        NameValue = System.Windows.Input.InputScopeNameValue.Digits
                    }
                }
            };
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public Pressure Item
        {
            get
            {
                return (Pressure)Convert.ToDouble(SelectItemData.Data);
            }
            set
            {
                SetData(value, App.AppResources.ToString(value));
            }
        }

        /// <summary>
        /// 最小値（Editの時使用）
        /// </summary>
        public new Pressure Min
        {
            get
            {
                return (Pressure)base.Min;
            }
            set
            {
                base.Min = value;
            }
        }

        /// <summary>
        /// 最大値（Editの時使用）
        /// </summary>
        public new Pressure Max
        {
            get
            {
                return (Pressure)base.Max;
            }
            set
            {
                base.Max = value;
            }
        }

        /// <summary>
        /// 設定スタックに書き込む。
        /// </summary>
        public override void WriteStack()
        {
            // The value is written with the "H8" format, the counterpart of the hectopascal parse
            // in OnGetStackItem.
            StackTool.AddStack(Item.ToString("H8"));
            StackTool.WriteStack();
        }

        /// <summary>
        /// 設定スタック内容でビュー用選択データを作成。
        /// 作成できない場合はnullを返す。
        /// </summary>
        /// <param name="item">設定スタック内容</param>
        /// <returns>ビュー用選択データ</returns>
        public override SelectItemData OnGetStackItem(string item)
        {
            try
            {
                // Unparsable text throws and is turned into a null result by the catch below.
                Pressure data = Pressure.Parse(item, PressureUnit.HechtPascal);
                string text = string.Empty;
                // The display text is rebuilt with the app's pressure unit and rounding, so it can
                // differ from the stored string.
                text = RoundEx.ToString(data, ConstantData.PressureUnit, ConstantData.PressureRound, true);
                return new SelectItemData(data, text);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// テキストボックス入力形式
        /// </summary>
        public new System.Windows.Input.InputScope InputScopeName
        {
            get
            {
                return base.InputScopeName;
            }
            set
            {
                base.InputScopeName = value;
            }
        }
    }
}
