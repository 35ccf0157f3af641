/*
 * Holds an integer for an edit box limited by Min and Max with digit input, or for a select list
 * built from given integers. Values are saved to and reloaded from the settings stack as plain
 * decimal text.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 整数
    /// </summary>
    public class ViewInt : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewInt()
        {
            Initalize();
            // Only the parameterless constructor wires InputTextChanged; the range and list
            // constructors leave it unset.
            InputTextChanged = new BaseViewObject.SyncCommand<SelectItemData>(OnInputTextChangedCommand);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="min">最小値（Edit時のみ使用）</param>
        /// <param name="max">最大値（Edit時のみ使用）</param>
        /// <param name="initValue">初期値</param>
        public ViewInt(int min, int max, int initValue)
        {
            Min = min;
            Max = max;
            // An initial value outside the range falls back to min, e.g. (1, 10, 0) starts at 1.
            if((initValue >= min) && (initValue <= max))
            {
                Item = initValue;
            }
            else
            {
                Item = min;
            }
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
        /// 初期化
        /// </summary>
        private void Initalize()
        {
            Min = int.MinValue;
            Max = int.MaxValue;
            Item = 0;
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
        /// コンストラクタ
        /// </summary>
        /// <param name="list">整数データリスト（Selectのときのみ使用）</param>
        public ViewInt(List<int> list)
        {
            Initalize();
            AddRange(list);
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public int Item
        {
            get
            {
                return (int)SelectItemData.Data;
            }
            set
            {
                if (!string.IsNullOrEmpty(UnitString))
                {
                    // With a unit the text gets a space and the unit appended, e.g. 5 with unit
                    // "m" shows "5 m"; the data stays the bare integer.
                    string text = string.Format("{0} {1}", value.ToString(), UnitString);
                    SetData(value, text);
                }
                else
                {
                    SetData(value, value.ToString());
                }
            }
        }

        /// <summary>
        /// 最小値（Editの時使用）
        /// </summary>
        public new int Min
        {
            get
            {
                // These hide the base Min and Max and cast them to int; the parameterless form
                // starts them at int.MinValue and int.MaxValue.
                return (int)base.Min;
            }
            set
            {
                base.Min = value;
            }
        }

        /// <summary>
        /// 最大値（Editの時使用）
        /// </summary>
        public new int Max
        {
            get
            {
                return (int)base.Max;
            }
            set
            {
                base.Max = value;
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

        /// <summary>
        /// 設定スタックに書き込む。
        /// </summary>
        public override void WriteStack()
        {
            // The value is stored without the unit so OnGetStackItem can parse it straight back.
            StackTool.AddStack(Item.ToString());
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
                // Non-numeric or overflowing text makes int.Parse throw, which is turned into a
                // null result; the item's text is the raw stored string without any unit.
                int data = int.Parse(item);
                return new SelectItemData(data, item);
            }
            catch
            {
                return null;
            }
        }
    }
}
