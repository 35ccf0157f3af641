/*
 * Offers a choice among nineteen plane rectangular coordinate zones, storing the zone number 1..19
 * and showing each zone's name.
 */
namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 平面直角座標系設定
    /// </summary>
    public class View_Zone : ViewObject
    {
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
                // The number is written straight into the current SelectItemData's Data; its Text
                // is left as it was.
                SelectItemData.Data = value;
            }
        }

        /// <summary>
        /// 座標系名称
        /// </summary>
        private readonly string[] CoordStrings = new string[] {
            "第1系：長崎.鹿児島",
            "第2系：福岡.佐賀.熊本.大分...",
            "第3系：山口.島根.広島",
            "第4系：香川.愛媛.徳島.高知",
            "第5系：兵庫.鳥取.岡山",
            "第6系：京都.大阪.福井.滋賀...",
            "第7系：石川.富山.岐阜.愛知",
            "第8系：新潟.長野.山梨.静岡",
            "第9系：東京.福島.栃木.茨城...",
            "第10系：青森.秋田.山形.岩手.宮城",
            "第11系：北海道(1)",
            "第12系：北海道(2)",
            "第13系：北海道(3)",
            "第14系：東京(諸島)",
            "第15系：沖縄(1)",
            "第16系：沖縄(2)",
            "第17系：沖縄(3)",
            "第18系：東京(沖ノ島)",
            "第19系：東京(南鳥島)"
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="zone">平面直角座標系番号</param>
        public View_Zone(int zone)
        {
            // Entry i holds zone number i+1, so the first name maps to 1 and the last to 19.
            for (int i = 0; i < CoordStrings.Length; i++)
            {
                StackList.Add(new SelectItemData((i + 1), CoordStrings[i]));
            }
            // A zone outside 1..19 starts at zone 1, e.g. 0 or 20 both give 1.
            if ((0 < zone) && (zone <= CoordStrings.Length))
            {
                Item = zone;
            }
            else
            {
                Item = 1;
            }
            ViewControlType = ViewControlType.Select;
            TextMain = "座標系";
            IsGoneIcon = true;
        }
    }
}
