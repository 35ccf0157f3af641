/*
 * Holds a string for an edit box with half-width alphanumeric input, or for a select list built
 * from given strings. Min and Max are set to 1 and 32 through the base class, and values
 * round-trip through the settings stack unchanged.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 文字列
    /// </summary>
    public class ViewString : ViewObject
    {
        /// <summary>
        /// Pattern starts empty and is not used by the code in this class.
        /// </summary>
        public string Pattern { get; set; } = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewString()
        {
            Initalize();
            InputTextChanged = new BaseViewObject.SyncCommand<SelectItemData>(OnInputTextChangedCommand);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initalize()
        {
            // The limits go through the base Min and Max and are read back as integers with
            // Convert.ToInt32.
            Min = 1;
            Max = 32;
            Item = string.Empty;
            ViewControlType = ViewControlType.Edit;
            InputScopeName = new System.Windows.Input.InputScope
            {
                Names =
                {
                    new System.Windows.Input.InputScopeName
                    {
                        NameValue = System.Windows.Input.InputScopeNameValue.AlphanumericHalfWidth
                    }
                }
            };
        }

        /// <summary>
        /// コンストラクタ（Selectのときのみ使用）
        /// </summary>
        /// <param name="list">文字列リスト</param>
        public ViewString(List<string> list)
        {
            Initalize();
            AddRange(list);
        }

        /// <summary>
        /// 設定スタック用コンストラクタ
        /// </summary>
        /// <param name="dataType">設定スタック用</param>
        public ViewString(StackDataType dataType)
            : base(dataType)
        {
            // The stack-type constructor passes the type to the base class before the same
            // initialization as the other constructors.
            Initalize();
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public string Item
        {
            get
            {
                return (string)SelectItemData.Data;
            }
            set
            {
                // Null becomes an empty string, so Item never returns null from this setter, and
                // data and text always match.
                string temp = value == null ? string.Empty : value;
                SetData(temp, temp);
            }
        }

        /// <summary>
        /// 最小値（Editの時使用）
        /// </summary>
        public new int Min
        {
            get
            {
                // Convert.ToInt32 converts whatever the base stores into an int for this view.
                return Convert.ToInt32(base.Min);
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
                return Convert.ToInt32(base.Max);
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
            // The raw data string is stored with no formatting, the same text OnGetStackItem
            // accepts back.
            var data = SelectItemData.Data as string;
            StackTool.AddStack(data);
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
            // Any stored string is accepted as both data and text, so unlike the numeric views
            // this never returns null.
            return new SelectItemData(item, item);
        }
    }
}
