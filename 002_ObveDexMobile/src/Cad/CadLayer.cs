namespace ObveDex.Mobile.Cad
{
    using System.Windows.Forms;

    /// <summary>
    /// Cad layer
    /// </summary>
    public class CadLayer
    {

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="colorNumber">color</param>
        /// <param name="lineStyle">line style</param>
        /// <param name="visible">visible/invisible</param>
        public CadLayer(string name, int colorNumber, CadEntity.LineStyle lineStyle, bool visible)
        {
            // The constructor does not validate its values. ForceDrawPoint always starts false and
            // is enabled only through its setter.
            Name = name;
            ColorNumber = colorNumber;
            LineStyle = lineStyle;
            Visible = visible;
            ForceDrawPoint = false;
        }

        /// <summary>
        /// Gets or sets layer name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets layer color
        /// </summary>
        public int ColorNumber { get; set; }
        /// <summary>
        /// Gets or sets layer line style
        /// </summary>
        public CadEntity.LineStyle LineStyle { get; set; }
        /// <summary>
        /// Gets or sets layer visibility
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets layer point forced drawing flag
        /// </summary>
        public bool ForceDrawPoint { get; set; }
    }
}
