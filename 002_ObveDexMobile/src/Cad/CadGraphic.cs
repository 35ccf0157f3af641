namespace ObveDex.Mobile.Cad
{
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// This wraps a graphics based object that can be drawn on
    /// </summary>
    internal class CadGraphic : IDisposable
    {
        /// <summary>
        /// The disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CadGraphic"/> class.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        public CadGraphic(CadBitmap bitmap)
        {
            // Canvas and Bitmap stay null when no backing bitmap is given; every drawing method
            // below checks Canvas for null, so such a graphic quietly draws nothing.
            if (bitmap != null && bitmap.Bitmap != null)
            {
                // Graphics.FromImage throws for indexed pixel formats, so the wrapped bitmap must
                // use a non-indexed format.
                this.Canvas = Graphics.FromImage(bitmap.Bitmap);
                this.Bitmap = bitmap;
            }
        }

        /// <summary>
        /// Gets or sets the Canvas of this graphic. see Bitmap for physical access to the Graphics
        /// </summary>
        public Graphics Canvas { get; set; }

        /// <summary>
        /// Gets or sets the bitmap.
        /// </summary>
        /// <value>The bitmap.</value>
        private CadBitmap Bitmap { get; set; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            // Reports 0 rather than throwing when no bitmap is wrapped, so callers sizing a view
            // get an empty area.
            get { return (this.Bitmap == null) ? 0 : this.Bitmap.Height; }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get { return (this.Bitmap == null) ? 0 : this.Bitmap.Width; }
        }

        /// <summary>
        /// Gets the dot pitch in the horizontal direction.
        /// </summary>
        /// <value>The dpi x.</value>
        public float DpiX
        {
            // Unlike Width and Height, this reads Canvas without a null check and throws if the
            // graphic was built without a bitmap or has been disposed.
            get { return this.Canvas.DpiX; }
        }

        /// <summary>
        /// Gets the dot pitch in the vertical direction.
        /// </summary>
        /// <value>The dpi y.</value>
        public float DpiY
        {
            get { return this.Canvas.DpiY; }
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        public void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
        {
            if (this.Canvas != null && pen != null)
            {
                this.Canvas.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void DrawEllipse(Pen pen, int x, int y, int width, int height)
        {
            if (this.Canvas != null && pen != null)
            {
                this.Canvas.DrawEllipse(pen, x, y, width, height);
            }
        }

        /// <summary>
        /// Fills a Rectangle.
        /// </summary>
        /// <param name="solidBrush">The solid brush.</param>
        /// <param name="rect">The rect.</param>
        public void FillRectangle(SolidBrush solidBrush, Rectangle rect)
        {
            FillRectangle(solidBrush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Fills a Rectangle.
        /// </summary>
        /// <param name="solidBrush">The solid brush.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void FillRectangle(SolidBrush solidBrush, int x, int y, int width, int height)
        {
            if (this.Canvas != null && solidBrush != null)
            {
                this.Canvas.FillRectangle(solidBrush, x, y, width, height);
            }
        }

        /// <summary>
        /// Draws a Rectangle.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="rect">The rect.</param>
        public void DrawRectangle(Pen pen, Rectangle rect)
        {
            if (this.Canvas != null && pen != null)
            {
                this.Canvas.DrawRectangle(pen, rect);
            }
        }

        /// <summary>
        /// Measures the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <returns>The size of a string drawn in the specified font.</returns>
        public SizeF MeasureString(string text, Font font)
        {
            if (this.Canvas != null && !string.IsNullOrEmpty(text) && font != null)
            {
                // ToSize truncates each dimension, so a measured 12.7 x 15.2 comes back as 12 x
                // 15; callers get whole pixels in a SizeF.
                Size szFont = this.Canvas.MeasureString(text, font).ToSize();
                return new SizeF(szFont.Width, szFont.Height);
            }

            // Empty or null text, a null font, or no canvas measures as zero rather than throwing.
            return new SizeF(0, 0);
        }

        /// <summary>
        /// Draws the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="layoutRectangle">The layout rectangle.</param>
        /// <param name="format">The format.</param>
        public void DrawString(string text, Font font, SolidBrush brush, RectangleF layoutRectangle, StringFormat format)
        {
            // All references must be non-null, format included; if any is missing the call draws
            // nothing and raises no error.
            if (this.Canvas != null && !string.IsNullOrEmpty(text) && font != null && brush != null && format != null)
            {
                this.Canvas.DrawString(text, font, brush, layoutRectangle, format);
            }
        }

        /// <summary>
        /// Draws the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public void DrawString(string text, Font font, SolidBrush brush, float x, float y)
        {
            if (this.Canvas != null && !string.IsNullOrEmpty(text) && font != null && brush != null)
            {
                this.Canvas.DrawString(text, font, brush, x, y);
            }
        }

        /// <summary>
        /// Draws an icon as a 32x32 image centred on the image's midpoint.
        /// </summary>
        /// <param name="image">The icon image.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public void DrawIcon(BitmapFrame image, int x, int y)
        {
            if (image != null && this.Canvas != null)
            {
                // Offsets are half the image's WPF width and height, truncated. With a 48x48 image
                // at (100, 100), the 32x32 target starts at (108, 108), so it is centred on (124,
                // 124), the image midpoint, not on (x, y).
                int xOffset = (int)(image.Width / 2.0);
                int yOffset = (int)(image.Height / 2.0);
                int iconSize = 32;

                var panDestRect = new Rectangle(x + xOffset - (iconSize / 2), y + yOffset - (iconSize / 2), iconSize, iconSize);

                Bitmap osPanBitmap;
                using (var ms = new MemoryStream())
                {
                    // The WPF frame is re-encoded to PNG in memory so GDI+ can load it as a
                    // System.Drawing.Bitmap.
                    PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                    pngEncoder.Frames.Add(BitmapFrame.Create(image));
                    pngEncoder.Save(ms);
                    ms.Position = 0;

                    // GDI+ keeps reading from a Bitmap's source stream, so the bitmap is drawn
                    // and released while the stream is still open.
                    using (osPanBitmap = new Bitmap(ms))
                    {
                        this.Canvas.DrawImage(osPanBitmap, panDestRect);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the bitmap.
        /// </summary>
        /// <param name="imgEntity">The ImageEntity to be drawn.</param>
        /// <param name="x1">The x coordinate of the start of the rendered image if Rotation 0</param>
        /// <param name="y1">The y coordinate of the start of the rendered image if Rotation 0</param>
        /// <param name="x2">The x coordinate of the end of the rendered image if Rotation 0</param>
        /// <param name="y2">The y coordinate of the end of the rendered image if Rotation 0</param>
        /// <param name="rotation">The rotation angle.</param>
        public void DrawBitmap(CadImageEntity imgEntity, int x1, int y1, int x2, int y2, CadControl.Rotation rotation)
        {
            // The drawing step sits in a local delegate so the cached and freshly-built paths
            // below share the same rectangle and bitmap choice.
            var action = new Action<CadImageEntity, int, int, int, int, CadControl.Rotation>(
                (ent, ltX, ltY, rbX, rbY, rot) =>
                {
                    Rectangle actualRect;

                    //set up destination rectangle

                    int w = Math.Abs(rbX - ltX);
                    // Width and height are taken as absolute spans, so the corner order of the two
                    // input points does not affect the size.
                    int h = Math.Abs(rbY - ltY);

                    switch (rot)
                    {
                        case CadControl.Rotation.R0:
                            // With no rotation the rectangle extends right and down from the first
                            // point.
                            actualRect = new Rectangle(ltX, ltY, w, h);
                            break;
                        case CadControl.Rotation.R90:
                            // At 90 degrees the rectangle is shifted left by its width so it ends
                            // at ltX. For example, ltX = 200 and w = 50 give X = 150.
                            actualRect = new Rectangle(ltX - w, ltY, w, h);
                            break;
                        case CadControl.Rotation.R180:
                            // Negative width and height make GDI+ draw the image mirrored on both
                            // axes, which is the same as a 180 degree turn around the first point.
                            actualRect = new Rectangle(ltX, ltY, -w, -h);
                            break;
                        case CadControl.Rotation.R270:
                            // At 270 degrees the rotated bitmap is mirrored on both axes and
                            // anchored at ltX + w. For example, ltX = 200 and w = 50 give X = 250
                            // with width -50.
                            actualRect = new Rectangle(ltX + w, ltY, -w, -h);
                            break;
                        default:
                            // Any value outside the four quarter turns is drawn as if it were
                            // unrotated.
                            goto case CadControl.Rotation.R0;
                    }

                    switch (rot)
                    {
                        case CadControl.Rotation.R0:
                        case CadControl.Rotation.R180:
                        // 0 and 180 use the unrotated cache. The 180 flip comes from the negative
                        // rectangle size, not from a separate bitmap.
                        default:
                            // have we got an offscreen rendering of this image??

                            if (
                              (this.Canvas != null) &&
                              (ent != null) &&
                              (ent.ImageBigmap != null))
                            {
                                this.Canvas.DrawImage(ent.ImageBigmap, actualRect);
                            }

                            break;
                        case CadControl.Rotation.R90:
                        // 90 and 270 share the bitmap rotated 90 degrees; the 270 case is the same
                        // bitmap with both axes mirrored.
                        case CadControl.Rotation.R270:
                            if (
                              (this.Canvas != null) &&
                              (ent != null) &&
                              (ent.ImageBigmapR90 != null))
                            {
                                this.Canvas.DrawImage(ent.ImageBigmapR90, actualRect);
                            }

                            break;
                    }
                });

            // imgEntity is dereferenced without a null check, so a null entity throws here.
            BitmapFrame imageToDraw = imgEntity.Image;
            Bitmap osBitmapToDraw = imgEntity.ImageBigmap;

            // Nothing is drawn without a source image or a canvas. That includes an existing
            // cached bitmap, because the cache is only consulted when Image is set.
            if (imageToDraw != null && this.Canvas != null)
            {
                if (osBitmapToDraw != null)
                {
                    action(imgEntity, x1, y1, x2, y2, rotation);
                }
                else
                {
                    // need to create an offscreen rendering of this image for drawing and save it as an attribute of the image ie. a bitmap which caches drawing

                    using (var ms = new MemoryStream())
                    {
                        // If encoding or loading fails, both caches are cleared and the delegate
                        // then skips drawing. A bad image is retried on every call, and no
                        // exception reaches the caller.
                        try
                        {
                            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                            pngEncoder.Frames.Add(BitmapFrame.Create(imageToDraw));
                            pngEncoder.Save(ms);
                            ms.Position = 0;

                            // The cached copy does not depend on the stream, which closes after this block.
                            using (var loaded = new Bitmap(ms))
                            {
                                osBitmapToDraw = new Bitmap(loaded);
                            }

                            // The cache lives on the entity, so later draws of the same entity
                            // skip the PNG round trip until ImageBigmap is cleared.
                            imgEntity.ImageBigmap = osBitmapToDraw; // cache bitmap against our image

                            // also create a rendering of this image for each of 90 degree + rotation potential (as GDI could not support rotations other than 90 degrees for flipping ie.90,180,270 degree rotations

                            Bitmap bmr90 = (Bitmap)osBitmapToDraw.Clone();
                            // Only the 90 degree copy is stored, because 180 and 270 come from
                            // flipping the destination rectangle in the delegate.
                            bmr90.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            imgEntity.ImageBigmapR90 = bmr90;
                        }
                        catch (Exception)
                        {
                            osBitmapToDraw = null;  // could not find/load/draw image

                            imgEntity.ImageBigmap = null;
                            imgEntity.ImageBigmapR90 = null;
                        }
                    }

                    action(imgEntity, x1, y1, x2, y2, rotation);
                }
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (this.Bitmap != null)
            {
                Bitmap dotnetBitmap = this.Bitmap.Bitmap;
                if (dotnetBitmap != null)
                {
                    // The coordinates must lie inside the bitmap; Bitmap.SetPixel throws outside
                    // it and also throws on indexed pixel formats.
                    dotnetBitmap.SetPixel(x, y, color);
                }
            }
        }

        public void FillPolygon(SolidBrush brush, Point[] points)
        {
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public void DrawImage(CadBitmap bitmap, int x, int y)
        {
            if (bitmap != null && bitmap.Bitmap != null && this.Canvas != null && bitmap.Bitmap != null)
            {
                this.Canvas.DrawImage(bitmap.Bitmap, x, y);
            }
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="destRect">The dest rect.</param>
        /// <param name="srcRect">The source rect.</param>
        /// <param name="srcUnit">The source unit.</param>
        public void DrawImage(CadBitmap bitmap, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit)
        {
            if (bitmap != null)
            {
                // The third and fourth arguments hold the width and height of each rectangle.
                var rect = new Rectangle(srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height);
                var rect2 = new Rectangle(destRect.X, destRect.Y, destRect.Width, destRect.Height);
                if (this.Canvas != null && bitmap.Bitmap != null)
                {
                    // rect2, built from destRect, is passed as the destination and rect, built from
                    // srcRect, as the source, measured in srcUnit.
                    this.Canvas.DrawImage(bitmap.Bitmap, rect2, rect, srcUnit);
                }
            }
        }

        /// <summary>
        /// Perform application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Dispose managed and unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.Bitmap != null)
                {
                    // The wrapped CadBitmap is disposed with this graphic, so the graphic owns the
                    // bitmap passed to its constructor and the caller must not reuse it
                    // afterwards.
                    this.Bitmap.Dispose();
                    this.Bitmap = null;
                }

                if (this.Canvas != null)
                {
                    this.Canvas.Dispose();
                    this.Canvas = null;
                }
            }

            this.disposed = true;
        }
    }
}
