/*
 * Moves images between streams, System.Drawing images and WPF BitmapImage objects. Every
 * BitmapImage made here passes through ConvertImageToBitmapImage, which re-encodes the GDI+ image
 * as PNG in memory and loads it fully before freezing it. RotateFlip first goes the other way,
 * encoding the WPF image as BMP so a System.Drawing Bitmap can flip it, then returns through
 * ConvertBitmapToBitmapImage. Each public method returns null for a null input.
 */
namespace ObveDex.Mobile.Common.Wrap
{
    using global::System.IO;

    using global::System.Windows.Media.Imaging;

    using BITMAP = global::System.Drawing.Bitmap;
    using IMAGE = global::System.Drawing.Image;

    /// <summary>
    /// 画像の操作を行うクラス
    /// </summary>
    public class GraphicTools
    {
        /// <summary>
        /// Systemのメモリストリームコンテンツ
        /// </summary>
        /// <param name="stream">Systemのメモリストリームコンテンツ</param>
        /// <returns>BitmapSource</returns>
        public static BitmapImage ConvertStreamToBitmapImage(Stream stream)
        {
            if (stream != null)
            {
                using (IMAGE image = IMAGE.FromStream(stream))
                {
                    BitmapImage bitmapImage = ConvertImageToBitmapImage(image);
                    // The caller's stream is disposed here after a successful conversion, so the
                    // caller must not use it afterwards.
                    stream.Dispose();
                    return bitmapImage;
                }
            }
            return null;
        }

        /// <summary>
        /// コンテンツの左右回転
        /// </summary>
        /// <param name="bitmapImage">回転対象コンテンツ</param>
        /// <param name="rotateFlipType">回転条件</param>
        /// <returns>回転コンテンツ</returns>
        public static BitmapImage RotateFlip(BitmapImage bitmapImage, RotateFlipType rotateFlipType)
        {
            if (bitmapImage != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // BitmapImageをBmpBitmapEncoderへ変換
                    BmpBitmapEncoder bitmapEncoder = new BmpBitmapEncoder();
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                    bitmapEncoder.Save(memoryStream);
                    // Rewinds after saving so the Bitmap constructor reads the BMP data from its
                    // start.
                    memoryStream.Position = 0;

                    // Bitmap生成
                    using (BITMAP bitmap = new BITMAP(memoryStream))
                    {
                        global::System.Drawing.RotateFlipType mode = global::System.Drawing.RotateFlipType.Rotate180FlipNone;
                        // Only the two flip cases have their own mapping; any other value,
                        // including a rotation request, becomes a 180° turn.
                        switch (rotateFlipType)
                        {
                            case RotateFlipType.RotateNoneFlipY: // 上下反転
                                // Rotate180FlipX is the same System.Drawing transform as
                                // RotateNoneFlipY, so this flips the image upside down.
                                mode = global::System.Drawing.RotateFlipType.Rotate180FlipX;
                                break;
                            case RotateFlipType.RotateNoneFlipX: // 左右反転
                                mode = global::System.Drawing.RotateFlipType.RotateNoneFlipX;
                                break;
                            default:
                                mode = global::System.Drawing.RotateFlipType.Rotate180FlipNone;
                                break;
                        }

                        bitmap.RotateFlip(mode);

                        // ConvertBitmapToBitmapImage disposes the bitmap once it is converted,
                        // while the memory stream it was read from stays open until then.
                        return ConvertBitmapToBitmapImage(bitmap);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// メモリー保存
        /// </summary>
        /// <param name="bitmap">保存するBitmap</param>
        /// <returns>メモリーストリーム</returns>
        public static MemoryStream ConvertMemoryToStream(BitmapImage bitmap)
        {
            if (bitmap != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    BmpBitmapEncoder bitmapEncoder = new BmpBitmapEncoder();
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));
                    bitmapEncoder.Save(memoryStream);
                    // The BMP bytes are copied into a new stream because the encoding stream is
                    // disposed when the using block ends. The returned stream starts at position
                    // 0, and the caller must dispose it.
                    return new MemoryStream(memoryStream.ToArray());
                }
            }
            return null;
        }

        /// <summary>
        /// Bitmap形式からBitmapImage形式に変換する
        /// </summary>
        /// <param name="bitmap">Bitmap</param>
        /// <returns>BitmapImage</returns>
        private static BitmapImage ConvertBitmapToBitmapImage(BITMAP bitmap)
        {
            // This method disposes the bitmap after converting it, so callers must not use it
            // again.
            BitmapImage bitmapImage = ConvertImageToBitmapImage(bitmap);
            bitmap.Dispose();
            return bitmapImage;
        }

        /// <summary>
        /// Image形式からBitmapImage形式に変換する
        /// </summary>
        /// <param name="image">Bitmap</param>
        /// <returns>BitmapImage</returns>
        private static BitmapImage ConvertImageToBitmapImage(IMAGE image)
        {
            if (image != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // PNG keeps the pixels lossless while giving WPF a format it can decode.
                    image.Save(memoryStream, global::System.Drawing.Imaging.ImageFormat.Png);
                    memoryStream.Position = 0;
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memoryStream;
                    // OnLoad makes EndInit read the whole stream, which lets the using block
                    // dispose the stream on return. Freeze then makes the image read-only so it
                    // can be shared across threads.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
            }
            return null;
        }
    }
}
