/*
 * Loads each icon bitmap once in the constructor through AppResources.GetImage and keeps it in a
 * property that only the constructor sets. GetIconByPiontType first converts a raw point type with
 * CoordinateControl.ConvertPointType. It then maps the converted code to one of the cached
 * coordinate icons. Any code it does not list returns null, so no icon is shown.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;

using System.Windows.Media.Imaging;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ImageIconを取り扱うクラス。
    /// </summary>
    public class ImageIconTool
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageIconTool()
        {
            //アイコン
            ImageIconMore = AppResources.GetImage(DrawableType.Icon_More);
            // The More and the two check icons are only exposed as properties; GetIconByPiontType
            // never returns them.
            ImageIconCheckOn = AppResources.GetImage(DrawableType.CheckOn);
            ImageIconCheckOff = AppResources.GetImage(DrawableType.CheckOff);

            // The coordinate icons from here on are the set that GetIconByPiontType chooses from.
            ImageIconCoordBase = AppResources.GetImage(DrawableType.Icon_CoordBase);
            ImageIconCoordBaseGNSS = AppResources.GetImage(DrawableType.Icon_CoordBaseGNSS);
            ImageIconCoordBM = AppResources.GetImage(DrawableType.Icon_CoordBM);
            ImageIconCoordPrime = AppResources.GetImage(DrawableType.Icon_CoordPrime);
            ImageIconCoordObserve = AppResources.GetImage(DrawableType.Icon_CoordObserve);
            ImageIconCoordSO = AppResources.GetImage(DrawableType.Icon_CoordSO);
            ImageIconCoordCalc = AppResources.GetImage(DrawableType.Icon_CoordCalc);
            ImageIconCoordUndefined = AppResources.GetImage(DrawableType.Icon_CoordUndefined);
        }

        /// <summary>
        /// 選択アイコン
        /// </summary>
        public BitmapFrame ImageIconMore { get; private set; }

        /// <summary>
        /// オン
        /// </summary>
        public BitmapFrame ImageIconCheckOn { get; private set; }

        /// <summary>
        /// オフ
        /// </summary>
        public BitmapFrame ImageIconCheckOff { get; private set; }

        /// <summary>
        /// 基準点アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordBase { get; private set; }

        /// <summary>
        /// 基準点(GNSS)アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordBaseGNSS { get; private set; }

        /// <summary>
        /// 移動点アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordBM { get; private set; }

        /// <summary>
        /// 主点アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordPrime { get; private set; }

        /// <summary>
        /// 観測点アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordObserve { get; private set; }

        /// <summary>
        /// 境界点アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordSO { get; private set; }

        /// <summary>
        /// 計算点アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordCalc { get; private set; }

        /// <summary>
        /// 未定義アイコン
        /// </summary>
        public BitmapFrame ImageIconCoordUndefined { get; private set; }

        /// <summary>
        /// 点種類からアイコンを取り出す。
        /// </summary>
        /// <param name="pointType"></param>
        /// <returns></returns>
        public BitmapFrame GetIconByPiontType(int pointType)
        {
            // The switch tests the converted code, not the argument, so the case values must match
            // what ConvertPointType returns.
            int convptType = CoordinateControl.ConvertPointType(pointType);

            switch (convptType)
            {
                case 1:		//既知点
                    return ImageIconCoordBase;			//基準点アイコン
                case 8193:	//既知点(GNSS)
                    return ImageIconCoordBaseGNSS;			//基準点(GNSS)アイコン
                // Codes 1 and 8 share the base icon, while 8193 has its own GNSS variant.
                case 8:		//基準点
                    return ImageIconCoordBase;			//基準点アイコン
                case 2:		//移動点
                    return ImageIconCoordBM;			//移動点アイコン
                case 4:		//追加計算点
                // Code 4 falls through to 16, so both give the prime-point icon.
                case 16:	//中心線杭
                    return ImageIconCoordPrime;			//主点アイコン
                case 32:	//観測点
                    return ImageIconCoordObserve;			//観測点アイコン
                case 64:	//境界点
                    return ImageIconCoordSO;			//境界点アイコン
                case 256:	//計算点
                    return ImageIconCoordCalc;			//計算点アイコン
                case 0:		//不定
                    return ImageIconCoordUndefined;			//未定義
                default:
                    return null;								//nullを返却→アイコンを表示しない
            }
        }

    }
}
