namespace ProjectSally.Converter
{
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Turns an encoded image stream, such as a camera frame, into an image source. A null stream
    /// gives no image.
    /// </summary>
    public class StreamToImageSourceConverter : BaseConverter<Stream, ImageSource>
    {
        protected override ImageSource Convert(Stream stream)
        {
            if (stream == null)
                return null;
            // OnLoad decodes the whole frame at once, so the stream is not read again later.
            return BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
        }
    }
}
