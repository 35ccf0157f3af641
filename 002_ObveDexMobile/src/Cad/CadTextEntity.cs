using System;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD文字エンティティークラス
    /// </summary>
    public class CadTextEntity : CadEntity
    {
        #region 内部変数

        // ワークスベースでの座標
        internal IntCoordinate IntLocation;
        internal int IntHeight;
        #endregion

        #region decralation
        /// <summary>
        /// 文字列のアンカー位置
        /// </summary>
        public enum AnchorPosition
        {
            /// <summary>
            /// HLeft_VTop
            /// </summary>
            HLeft_VTop,
            /// <summary>
            /// HCenter_VTop
            /// </summary>
            HCenter_VTop,
            /// <summary>
            /// HRight_VTop
            /// </summary>
            HRight_VTop,

            /// <summary>
            /// HLeft_VCenter
            /// </summary>
            HLeft_VCenter,
            /// <summary>
            /// HCenter_VCenter
            /// </summary>
            HCenter_VCenter,
            /// <summary>
            /// HRight_VCenter
            /// </summary>
            HRight_VCenter,

            /// <summary>
            /// HLeft_VBottom
            /// </summary>
            HLeft_VBottom,
            /// <summary>
            /// HCenter_VBottom
            /// </summary>
            HCenter_VBottom,
            /// <summary>
            /// HRight_VBottom
            /// </summary>
            HRight_VBottom,
            /// <summary>
            /// Not set
            /// </summary>
            Unknown,

            // Names the DXF importer uses for the same positions.
            TopLeft = HLeft_VTop,
            TopCenter = HCenter_VTop,
            TopRight = HRight_VTop,
            MiddleLeft = HLeft_VCenter,
            MiddleCenter = HCenter_VCenter,
            MiddleRight = HRight_VCenter,
            BottomLeft = HLeft_VBottom,
            BottomCenter = HCenter_VBottom,
            BottomRight = HRight_VBottom
        };
        #endregion

        #region 関数


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="pt">座標</param>
        /// <param name="text">文字列</param>
        /// <param name="height">文字サイズ</param>
        public CadTextEntity(Common.Coordinate pt, string text, Common.Distance height)
        {
            Location = pt;
            Text = text;
            Height = height;
            // The default anchor is bottom-left with no rotation.
            Type = EntityType.Text;
            Anchor = AnchorPosition.HLeft_VBottom;
            Rotation = 0d;
        }

        /// <summary>
        /// Get text drawing location
        /// </summary>
        public Common.Coordinate Location
        {
            get;
            set;
        }

        /// <summary>
        /// Get test string
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Get achor position
        /// </summary>
        public AnchorPosition Anchor
        {
            get;
            set;
        }

        /// <summary>
        /// Get text height
        /// </summary>
        public Common.Distance Height
        {
            get;
            set;
        }

        /// <summary>
        /// テキスト落書き角度（北，東角度：度）
        /// </summary>
        public double Rotation 
        {
            get;
            set;
        }

        /// <summary>
        /// 取得 "Extent"
        /// </summary>
        /// <returns>"Extent"</returns>
        internal override Extents GetExtents()
        {
            // A zero-size extent at the anchor point; text height and rotation are not included.
            return new Extents((double)Location.E, (double)Location.N);
        }
        #endregion
    }
}
