/*
 * Holds four camera video settings that are set once through the constructor, in the order zoom,
 * sharpness, brightness and white balance, and are read-only afterwards.
 */
namespace ProjectSally.Ssi
{
    /// <summary>
    /// Video信息
    /// </summary>
    public class VideoStatus
    {
        public int ZoomLevel { get; private set; }

        public int Sharpness { get; private set; }

        public int Brightness { get; private set; }

        public int WhiteBalance { get; private set; }

        public VideoStatus(int z, int s, int b, int w)
        {
            ZoomLevel = z;
            Sharpness = s;
            Brightness = b;
            WhiteBalance = w;
        }
    }
}
