/*
 * Keeps the reticle drawing settings: line width, line length and circle size. The constructor
 * sets the defaults, and Read and Write go through RegistryMgr under Settings\VideoReticle. Both
 * also copy the three values into static properties, so code without an instance sees the values
 * last read or written by any instance.
 */
namespace ObveDex.Mobile.Common
{
    public class VideoReticlePrmIO
    {
        #region enum

        public enum LineWidthType
        {
            Bold = 0,
            Normal = 1,
            Thin = 2
        }

        public enum LineLengthType
        {
            Long = 0,
            Normal = 1,
            Short = 2
        }

        public enum CircleSizeType
        {
            Big = 0,
            Normal = 1,
            Small = 2
        }

        /// <summary>
        /// Circle size defaults to Big, while both line settings default to Normal.
        /// </summary>
        private class DefaultValue
        {
            public static readonly LineWidthType LineWidth = LineWidthType.Normal;
            public static readonly LineLengthType LineLength = LineLengthType.Normal;
            public static readonly CircleSizeType CircleSize = CircleSizeType.Big;
        }
        #endregion
        private const string keyName = @"Settings\VideoReticle";
        private const string LineWidthReg = "LineWidth";
        private const string LineLengthReg = "LineLength";
        private const string CircleSizeReg = "CircleSize";

        public VideoReticlePrmIO()
        {
            LineWidth = DefaultValue.LineWidth;
            LineLength = DefaultValue.LineLength;
            CircleSize = DefaultValue.CircleSize;
        }

        // プロパティ
        public LineWidthType LineWidth { get; set; }
        public LineLengthType LineLength { get; set; }
        public CircleSizeType CircleSize { get; set; }

        /// <summary>
        /// Setting the instance properties does not update these; only Read and Write do. Before
        /// either runs, they hold each enum's zero value: Bold, Long and Big.
        /// </summary>
        public static LineWidthType StaticLineWidth { get; set; }
        public static LineLengthType StaticLineLength { get; set; }
        public static CircleSizeType StaticCircleSize { get; set; }

        /// <summary>
        /// レジストリから読み込み
        /// </summary>
        public void Read()
        {
            LineWidth = RegistryMgr.GetValue<LineWidthType>(keyName, LineWidthReg, DefaultValue.LineWidth);
            LineLength = RegistryMgr.GetValue<LineLengthType>(keyName, LineLengthReg, DefaultValue.LineLength);
            CircleSize = RegistryMgr.GetValue<CircleSizeType>(keyName, CircleSizeReg, DefaultValue.CircleSize);
            // Copied after all three reads, so the statics match what was loaded.
            StaticLineWidth = LineWidth;
            StaticLineLength = LineLength;
            StaticCircleSize = CircleSize;
        }

        /// <summary>
        /// レジストリから書き込み
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<LineWidthType>(keyName, LineWidthReg, LineWidth, DefaultValue.LineWidth);
            RegistryMgr.SetValue<LineLengthType>(keyName, LineLengthReg, LineLength, DefaultValue.LineLength);
            RegistryMgr.SetValue<CircleSizeType>(keyName, CircleSizeReg, CircleSize, DefaultValue.CircleSize);
            // Copied after writing, so the statics also pick up values changed on the instance
            // since the last Read.
            StaticLineWidth = LineWidth;
            StaticLineLength = LineLength;
            StaticCircleSize = CircleSize;
        }
    }
}
