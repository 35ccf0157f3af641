/*
 * Offers a choice of wind scale in a select control with six entries, each shown by a localized
 * text.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 風速
    /// </summary>
    public class ViewWind : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewWind()
        {
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // ビュー表示用データを設定
            ViewControlType = ViewControlType.Select;
            // The entries are added in a fixed order from Undefined up to ModerateGale, which is
            // the order they appear in the list.
            StackList.Add(GetSelectItemData(WindScale.Undefined));
            StackList.Add(GetSelectItemData(WindScale.Calm));
            StackList.Add(GetSelectItemData(WindScale.GentleBreeze));
            StackList.Add(GetSelectItemData(WindScale.ModerateBreeze));
            StackList.Add(GetSelectItemData(WindScale.FreshBreeze));
            StackList.Add(GetSelectItemData(WindScale.ModerateGale));
        }

        /// <summary>
        /// 指定データ情報を取得
        /// </summary>
        /// <param name="type">値</param>
        /// <returns>指定データ情報</returns>
        private static SelectItemData GetSelectItemData(WindScale type)
        {
            return new SelectItemData(type, ToString(type));
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public WindScale Item
        {
            get
            {
                // The cast assumes the current data is a WindScale; any other data would throw
                // here.
                return (WindScale)SelectItemData.Data;
            }
            set
            {
                SetData(value, ToString(value));
            }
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
        /// <param name="windScale">風速</param>
        /// <returns>文字列</returns>
        public static string ToString(WindScale windScale)
        {
            switch (windScale)
            {
                case WindScale.Calm: { return App.Properties.Resources.SettingsWindScale_Calm; }             // 無風
                case WindScale.GentleBreeze: { return App.Properties.Resources.SettingsWindScale_GentleBreeze; }    // そよ風
                case WindScale.ModerateBreeze: { return App.Properties.Resources.SettingsWindScale_ModerateBreeze; } // 軟風
                case WindScale.FreshBreeze: { return App.Properties.Resources.SettingsWindScale_FreshBreeze; }     // 和風
                case WindScale.ModerateGale: { return App.Properties.Resources.SettingsWindScale_ModerateGale; }    // 疾風
                // Any value without its own case, including Undefined, shows the undefined text.
                default: { return App.Properties.Resources.SettingsWindScale_Undefined; }      // 未定義
            }
        }
    }
}
