/*
 * Import file formats numbered 0 (APA_Coord) to 10 (Bellerio_Raw), with no aliases.
 */
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    public enum ImportFormat
    {
        APA_Coord,
        SIMA_Coord,
        CSV_Coord,
        SIMA_Road,
        GTFormControl,
        RXL_Road,
        CSV_CoordGNSSControl,
        LandXML,
        BgiDXF,
        BgiBitmap,
        Bellerio_Raw
    }
}
