/*
 * Holds an air temperature for an edit box limited to -40..60 with digit input, optionally with a
 * list of preset temperatures. Display text comes from AppResources.ToString, and values
 * round-trip through the settings stack as text formatted with "C8" and parsed back as Celsius.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 気温表示コントロールクラス
    /// </summary>
    public class ViewTemperature : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewTemperature()
        {
            // Only this constructor wires InputTextChanged; the others leave it unset.
            Item = Temperature.DataEmpty;
            Initialize();
            InputTextChanged = new BaseViewObject.SyncCommand<SelectItemData>(OnInputTextChangedCommand);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="item">値</param>
        public ViewTemperature(Temperature item)
        {
            Item = item;
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="item">値</param>
        /// <param name="list">リスト</param>
        public ViewTemperature(Temperature item, List<Temperature> list)
        {
            // Item is stored before the list is added and before the range is applied, so an
            // out-of-range start value is kept as given.
            Item = item;
            AddRange(list);
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="list">リスト</param>
        public ViewTemperature(List<Temperature> list)
        {
            AddRange(list);
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // The -40..60 range is applied after Item in every constructor.
            Min = (Temperature)(-40.0);
            Max = (Temperature)60.0;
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
        public Temperature Item
        {
            get
            {
                return (Temperature)Convert.ToDouble(SelectItemData.Data);
            }
            set
            {
                SetData(value, App.AppResources.ToString(value));
            }
        }

        /// <summary>
        /// 最小値（Editの時使用）
        /// </summary>
        public new Temperature Min
        {
            get
            {
                return (Temperature)base.Min;
            }
            set
            {
                base.Min = value;
            }
        }

        /// <summary>
        /// 最大値（Editの時使用）
        /// </summary>
        public new Temperature Max
        {
            get
            {
                return (Temperature)base.Max;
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
            // The "C8" format is the counterpart of the Celsius parse in OnGetStackItem.
            StackTool.AddStack(Item.ToString("C8"));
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
                Temperature data = Temperature.Parse(item, TemperatureUnit.Celsius);
                string text = string.Empty;
                // The display text is rebuilt with the app's temperature unit and rounding, not
                // taken from the stored string.
                text = RoundEx.ToString(data, ConstantData.TemperatureUnit, ConstantData.TemperatureRound, true);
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
