using System;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD Icon entity class
    /// </summary>
    public class CadIconEntity : CadEntity
    {
        #region internal variable

        //ワークス座標系での座標
        internal IntCoordinate IntLocation;
        #endregion

        #region function

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pt">Coordinate</param>
        /// <param name="icon">Icon data</param>
        public CadIconEntity(Common.Coordinate pt, BitmapFrame icon)
        {
            Icon = icon;
            Type = EntityType.Icon;
            Location = pt;
            Offset = new System.Drawing.Size(0, 0);
            SearchBound = SearchBound.BasePoint;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="icon">Icon data</param>
        public CadIconEntity(BitmapFrame icon)
        {
            Icon = icon;
            Type = EntityType.Icon;
            Offset = new System.Drawing.Size(0, 0);
            SearchBound = SearchBound.BasePoint;
        }

        /// <summary>
        /// Get drawing coordinates
        /// </summary>
        public Common.Coordinate Location
        {
            get;
            set;
        }

        /// <summary>
        /// Get icon data
        /// </summary>
        public BitmapFrame Icon
        {
            get;
            set;
        }

        /// <summary>
        /// Get icon offset
        /// </summary>
        public System.Drawing.Size Offset
        {
            get;
            set;
        }

        /// <summary>
        /// Get the setting of search range
        /// </summary>
        public SearchBound SearchBound
        {
            get;
            set;
        }

        /// <summary>
        /// Get "Extens" value of image entity.
        /// </summary>
        /// <returns>"Extens"class</returns>
        internal override Extents GetExtents()
        {
            // A point extent only, since the icon's pixel size is not in map units.
            return new Extents((double)Location.E, (double)Location.N);
        }
        #endregion
    }
}
