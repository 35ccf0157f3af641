
/*
 * Export file formats, numbered from 0 in declaration order.
 */
namespace ObveDex.Mobile.DataExchange
{
    public enum ExportFormat
    {
        APA_Coord,
        APA_Raw,
        APA_Tsuikai,
        CSV_Coord,
        CSV_CrossRoadCoord,
        CSV_Surface,

        SIMA_Coord,
        SIMA_CoordXSecMeasure,
        SIMA_CrossRaw,
        SIMA_CrossResult,
        SIMA_CrossRoadResult,
        SIMA_CrossRoadCoord,
        SIMA_Road,
        XSections,
        IntermediatePoint,
        Bellerio_Raw,
        SDR2x_Coord,

        SDR2x_Raw,
        SDR33_Coord,
        SDR33_Raw,

        Log_HTML,
        RXL_Road,
        Scan,
        GNSS_Ledger,
        /// <summary>
        /// Short names alias existing formats (e.g. Raw equals CSV_Coord, 3), so ToString on such a
        /// value may give either name.
        /// </summary>
        Adj = Log_HTML,
        Dat = APA_Coord,
        KOO = SIMA_Coord,
        Raw = CSV_Coord,
        Moss = GNSS_Ledger,
    }
}
