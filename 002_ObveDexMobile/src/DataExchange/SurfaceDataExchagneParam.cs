/*
 * Adds the surface ID that CSVSurfaceState uses to load its points; the ID-only constructor skips
 * all setup that depends on DataCenter.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.DataExchange
{
    public class SurfaceDataExchagneParam : DataExchangeParam
    {
        public SurfaceDataExchagneParam(int surfaceID)
        {
            SurfaceID = surfaceID;
        }

        public SurfaceDataExchagneParam(DataCenter dataCenter, string filePath, int surfaceID):
            base(dataCenter, filePath)
        {
            SurfaceID = surfaceID;
        }

        public int SurfaceID { get; private set; }
    }
}
