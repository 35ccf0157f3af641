/*
 * Holds a raster image placed over a rectangle given by two world corners, with slots for
 * System.Drawing copies of the image, one rotated a quarter turn. Replacing the source frame
 * clears the plain copy, and GetExtents reports the rectangle.
 */
using System;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD Image entity class
    /// </summary>
    public class CadImageEntity : CadEntity
    {
        #region private variable

        /// <summary>
        /// Backing store for Image; writes go through the property so the cached ImageBigmap is
        /// reset.
        /// </summary>
        BitmapFrame _Image;
        #endregion

        #region internal variable

        //ワークス座標系での座標
        internal IntCoordinate IntLocationStart;
        internal IntCoordinate IntLocationEnd;
        #endregion

        #region default

        #endregion

        #region function

        /// <summary>
        /// 画像エンティティー（矩形)
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="coordStart">配置座標（始点）</param>
        /// <param name="coordEnd">配置座標（終点）</param>
        public CadImageEntity(BitmapFrame image, Common.Coordinate coordStart, Common.Coordinate coordEnd)
        {
            // Image is assigned through its setter, which also clears ImageBigmap; the corner
            // order does not matter to GetExtents.
            Image = image;
            Type = EntityType.Iamge;
            LocationStart = coordStart;
            LocationEnd = coordEnd;
            Offset = new System.Drawing.Size(0, 0);
            SearchBound = SearchBound.BasePoint;
        }

        /// <summary>
        /// 画像エンティティー（矩形)
        /// </summary>
        /// <param name="bitmap">画像</param>
        public CadImageEntity(BitmapFrame bitmap)
        {
            // This overload does not assign LocationStart or LocationEnd.
            Image = bitmap;
            Type = EntityType.Iamge;
            Offset = new System.Drawing.Size(0, 0);
            SearchBound = SearchBound.BasePoint;
        }

        /// <summary>
        /// 配置座標始点
        /// </summary>
        public Common.Coordinate LocationStart
        {
            get;
            set;
        }

        /// <summary>
        /// 配置座標終点
        /// </summary>
        public Common.Coordinate LocationEnd
        {
            get;
            set;
        }

        /// <summary>
        /// 画像
        /// </summary>
        public BitmapFrame Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
                // A new frame drops the converted copy so it is not paired with the wrong frame.
                ImageBigmap = null;
            }
        }

        /// <summary>
        /// 画像（System.Drawing.Bitmap)
        /// </summary>
        public System.Drawing.Bitmap ImageBigmap
        {
            get;
            set;
        }

        /// <summary>
        /// 画像(90度回転)
        /// </summary>
        public System.Drawing.Bitmap ImageBigmapR90
        {
            get;
            set;
        }

        /// <summary>
        /// オフセット
        /// </summary>
        public System.Drawing.Size Offset
        {
            get;
            set;
        }

        /// <summary>
        /// 検索境界の設定
        /// </summary>
        public SearchBound SearchBound
        {
            get;
            set;
        }

        /// <summary>
        /// 画像エンティティーの範囲を返す
        /// </summary>
        /// <returns></returns>
        internal override Extents GetExtents()
        {
            // Min and max are taken per axis, so corners (5,1) and (2,4) give Min (2,1) and Max
            // (5,4).
            return new Extents((double)LocationStart.E, (double)LocationStart.N, (double)LocationEnd.E, (double)LocationEnd.N);
        }
        #endregion
    }
}
