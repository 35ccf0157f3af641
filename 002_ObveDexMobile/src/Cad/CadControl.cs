/*
 * Renders a list of CAD entities into off-screen bitmaps and handles pan, zoom, rotation and
 * hit-testing over them. World coordinates (N/E) are turned into integers relative to the view
 * extents' center, using a rate kept in m_CadCoreParameter. The visible area is an integer
 * viewport built from m_CadCenter, m_CadScale and m_CurrentZoom. Mouse and touch input arrives
 * through the On* methods, which change state and raise InvalidateCallback. OnPaint sizes the
 * bitmaps, draws a frame through DrawMain and _Draw, and gives it to a WPF Image as a BMP stream.
 * Entities must be added in list order, because vertex arcs and integer conversion read the entity
 * before each one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Threading;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// Holds both drawing surfaces, the entity list, the layer table and the view state. Most
    /// public mutators end in UpdateScreen, which only raises InvalidateCallback, so nothing is
    /// drawn until OnPaint runs.
    /// </summary>
    public class CadControl : IDisposable
    {
        // Entitiy 일치여부
        private enum ResultOverlap
        {
            Separated = 0,         // 분리되어 있습니다.
            DestIncludedInBase,    // 대상영역은 기준영역에 포함되어 있습니다.
            BaseIncludedInDest,    // 기준영역은 대상영역에 포함되어 있습니다.
            Overlapped,            // 부분적으로 겹쳐지고 있습니다.
        }

        public enum OpeMode       //maps mouse action
        {
            /// <summary>
            /// None combines SelectPoint's picking on press and release with Pan's dragging, so one
            /// gesture can both report entities and pan the view.
            /// </summary>
            None = 0,
            Pan,
            ZoomWindow,
            SelectPoint,
            SelectWindow,
        };

        /// <summary>
        /// Outcode bits for the clipping tests. A point left of the viewport gets ClipLeft, right
        /// of it ClipRight, below Min.Y ClipTop and above Max.Y ClipBottom. When both endpoints
        /// share a bit, the segment lies wholly on one side.
        /// </summary>
        private const int ClipLeft   = 0x01;
        private const int ClipRight  = 0x02;
        private const int ClipTop    = 0x04;
        private const int ClipBottom = 0x08;
        
        /// <summary>
        /// Result of ClippingLine. Clipped means the segment crosses the viewport boundary,
        /// NotNeeded means both ends lie inside, and OutOfArea means it misses the viewport;
        /// selection only checks for OutOfArea.
        /// </summary>
        private enum ClippingResult
        {
            Clipped = 0x00,
            NotNeeded = 0x01,
            OutOfArea = 0x02,
        }

        //마우스이벤트 인수전달용
        public class SelectEntityEventArgs : EventArgs
        {
            /// <summary>
            /// Never null for an instance built through the public constructor, which replaces a
            /// null list with an empty one.
            /// </summary>
            public List<CadEntity> EntityList;
            public MouseEventArgs mea;

            /// <summary>
            /// Kept private so every instance goes through the constructor that guarantees a
            /// non-null list.
            /// </summary>
            private SelectEntityEventArgs() { }

            public SelectEntityEventArgs(List<CadEntity> entityList, MouseEventArgs e)
            {
                this.EntityList = entityList;
                this.mea = e;
                if (this.EntityList == null) this.EntityList = new List<CadEntity>();
            }
        }

        // Event handler setting
        public delegate void EntitySelectedHandler(List<CadEntity> entList, MouseEventArgs me);
        /// <summary>
        /// Raised on a press in SelectPoint or None mode with the hits near the pointer, which are
        /// null when nothing is found. Also raised on release in SelectWindow mode, only with a
        /// non-null list of entities inside the dragged box.
        /// </summary>
        public EntitySelectedHandler EntitySelected;
        /// <summary>
        /// Raised on every release in SelectPoint or None mode after a search around the release
        /// point; the list is null when nothing lies within the search margin.
        /// </summary>
        public EntitySelectedHandler EntityClicked;
        /// <summary>
        /// The only way redraw requests leave this class: Invalidate and UpdateScreen raise it, and
        /// they do nothing visible when it is unset.
        /// </summary>
        public EventHandler InvalidateCallback;

        /// <summary>
        /// Pixel position of the last press, left unchanged while no bitmap exists.
        /// </summary>
        private System.Drawing.Point m_MouseDown;
        /// <summary>
        /// Latest pointer position, reset to the press position on every press, so the drag offset
        /// is always m_MouseMove minus m_MouseDown.
        /// </summary>
        private System.Drawing.Point m_MouseMove;
        /// <summary>
        /// Set while a zoom or select window is dragged; DrawMain then draws the dashed box instead
        /// of the overlays.
        /// </summary>
        private Boolean m_DrawDragArea;
        /// <summary>
        /// Set while dragging in Pan or None mode; DrawMain then shifts the last full frame instead
        /// of redrawing entities.
        /// </summary>
        private Boolean m_DrawDynamicPan;
        /// <summary>
        /// When set, moves only invalidate and the release applies m_DynamicZoomRate; every release
        /// clears it.
        /// </summary>
        private Boolean m_DrawDynamicZoom;
        /// <summary>
        /// Percent change that DrawDynamicZoom derives from the vertical drag; positive values zoom
        /// in on release, negative values zoom out.
        /// </summary>
        private int m_DynamicZoomRate;
        private OpeMode m_OperationMode;
        /// <summary>
        /// Touch pair stored by OnMouseDwonMulti and replaced by each OnDynamicZoom step, so every
        /// pinch step compares with the step before it.
        /// </summary>
        private Coordinate m_PrimaryCoord;
        private Coordinate m_SecondaryCoord;

        public int Width
        {
            // 0 until OnPaint or ReInitSize creates the main bitmap; the scale bar and zoom pad
            // place themselves against these sizes.
            get { return m_Bitmap == null ? 0 : m_Bitmap.Width; }
        }

        public int Height
        {
            get { return m_Bitmap == null ? 0 : m_Bitmap.Height; }
        }

        /// <summary>
        /// Setting the mode invalidates, because DrawMain shows the zoom pad only in Pan and
        /// ZoomWindow modes.
        /// </summary>
        public OpeMode OperationMode
        {
            get
            {
                return m_OperationMode;
            }
            set
            {
                m_OperationMode = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Overlay switches read by DrawMain on each full redraw; they have no effect during a pan
        /// or dynamic-zoom preview.
        /// </summary>
        public bool ShowScale { get; set; }
        public bool ShowAzimuth { get; set; }
        public bool EnableZoomPad { get; set; }
        /// <summary>
        /// _Draw checks this before every entity; when true the pass stops and returns false, so
        /// OnPaint does not replace the image.
        /// </summary>
        public bool PaintCancel { get; set; }

        /// <summary>
        /// Raises InvalidateCallback when one is attached; the redraw flag itself is set by
        /// UpdateScreen.
        /// </summary>
        public void Invalidate()
        {
            if (InvalidateCallback != null) InvalidateCallback(this, EventArgs.Empty);
        }

        /// <summary>
        /// Records the press and, in SelectPoint or None mode, searches a square reaching
        /// m_SearchPointMargin pixels on each side of it. Returns true only when that search hit
        /// something, so the caller can tell a pick from an empty press.
        /// </summary>
        public bool OnMouseDown(MouseEventArgs e)
        {
            if (m_Bitmap != null)
            {
                m_MouseDown.X = e.X;
                m_MouseDown.Y = e.Y;
            }

            // Resetting the move point here gives a press without any move a zero drag offset on
            // release.
            m_MouseMove = m_MouseDown;

            if (this.OperationMode == OpeMode.SelectPoint || this.OperationMode == OpeMode.None)
            {
                List<CadEntity> entList = this.SearchEntity(m_MouseDown, m_SearchPointMargin);

                // The handler runs even when nothing was found, with a null list in that case.
                if (this.EntitySelected != null) EntitySelected(entList, e);

                return (entList == null ? false : true);

            }

            return false;
        }

        /// <summary>
        /// Only stores the position and sets the preview flag DrawMain needs; the view itself does
        /// not change until the release.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            if (m_Bitmap != null)
            {
                m_MouseMove.X = e.X;
                m_MouseMove.Y = e.Y;

                // Dynamic zoom takes precedence over the operation mode, so a zoom drag never also
                // starts a pan or a drag box.
                if (m_DrawDynamicZoom)
                {
                    Invalidate();
                    return;
                }

                // None behaves like Pan here, so dragging in None mode pans while press and
                // release still pick entities.
                switch (this.OperationMode)
                {
                    case OpeMode.Pan:
                    case OpeMode.None:
                        {
                            m_DrawDynamicPan = true;
                            Invalidate();
                        }
                        break;
                    case OpeMode.ZoomWindow:
                    case OpeMode.SelectWindow:
                        m_DrawDragArea = true;
                        Invalidate();
                        break;
                    case OpeMode.SelectPoint:
                        break;
                }
            }
        }

        /// <summary>
        /// Finishes the gesture begun in OnMouseDown. It applies the dynamic zoom, pan, zoom window
        /// or window selection, raises EntityClicked in SelectPoint and None modes, then clears
        /// every preview flag.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e)
        {
            if (this.m_Bitmap != null)
            {
                this.m_MouseMove.X = e.X;
                this.m_MouseMove.Y = e.Y;

                if (m_DrawDynamicZoom)
                {
                    // A rate of 0 means the drag never changed the scale, so the view is left
                    // alone.
                    if (m_DynamicZoomRate != 0)
                    {
                        if (m_DynamicZoomRate > 0)
                            this.ZoomIn(this.m_DynamicZoomRate);
                        else
                            this.ZoomOut(-this.m_DynamicZoomRate);
                    }
                }
                else
                {
                    switch (this.OperationMode)
                    {
                        case OpeMode.Pan:
                        case OpeMode.None:
                            if (m_DrawDynamicPan)
                            {
                                // Both drag ends are converted under the same viewport, so their
                                // difference is the drag in world units. The center moves the
                                // opposite way so the drawing follows the pointer. Example: a drag
                                // from N 10, E 5 to N 12, E 8 shifts the center by N -2 and E -3.
                                Coordinate c1 = DeviceToCoordinate(m_MouseDown);
                                Coordinate c2 = DeviceToCoordinate(m_MouseMove);

                                // Read before Pan changes anything, so it is the center that was
                                // in place during the drag.
                                Coordinate cd = GetCurrentViewCenter();

                                cd.N -= (c2.N - c1.N);
                                cd.E -= (c2.E - c1.E);

                                Pan(cd);

                            }
                            break;

                        case OpeMode.ZoomWindow:
                            //! Zoom In by Result
                            if (m_DrawDragArea)
                            {
                                {
                                    // Drags shorter than 10 pixels on both axes count as clicks
                                    // and do not zoom; this also avoids the huge factor a tiny box
                                    // would give.
                                    int xTmp = Math.Abs(m_MouseMove.X - m_MouseDown.X);
                                    int yTmp = Math.Abs(m_MouseMove.Y - m_MouseDown.Y);
                                    if (xTmp >= 10 || yTmp >= 10)
                                    {
                                        this.ZoomWindow(m_MouseDown, m_MouseMove);
                                    }
                                }
                            }
                            break;

                        case OpeMode.SelectWindow:
                            {
                                // The press point doubles as the selection point and as one
                                // corner. SearchEntity orders the corners itself, so the box can
                                // be dragged in any direction.
                                List<CadEntity> entList = this.SearchEntity(m_MouseDown, m_MouseDown, m_MouseMove);

                                if (entList != null && this.EntitySelected != null) EntitySelected(entList, e);
                            }
                            break;
                    }

                    // Runs after the switch, so in None mode one release both finishes a pan and
                    // reports a click.
                    if (this.OperationMode == OpeMode.SelectPoint || this.OperationMode == OpeMode.None)
                    {
                        Point p = e.Location;

                        List<CadEntity> entList = this.SearchEntity(p, m_SearchPointMargin);

                        if (this.EntityClicked != null) EntityClicked(entList, e);
                    }
                }

                //! Common Exit
                m_DrawDragArea = false;
                m_DrawDynamicPan = false;
                m_DrawDynamicZoom = false;
                // Flags are cleared even when nothing was applied, so this invalidate leads to a
                // full frame in place of the drag preview.
                Invalidate();
            }
        }

        /// <summary>
        /// Ends a touch pan without applying it; only the pan preview flag is cleared and the view
        /// center is untouched.
        /// </summary>
        public void OnTuchUp()
        {
            m_DrawDynamicPan = false;
        }

        /// <summary>
        /// Paints into the WPF Image at the size of its parent element. Returns false when the
        /// image, its parent or a measured size is missing, when the temporary bitmap cannot be
        /// created, or when drawing fails. Returns true once a new frame has been assigned to the
        /// image.
        /// </summary>
        public bool OnPaint(System.Windows.Controls.Image imageControl)
        {
            if (imageControl == null) return false;

            System.Windows.FrameworkElement parent = imageControl.Parent as System.Windows.FrameworkElement;

            if (parent == null) return false;

            // NaN sizes mean the parent has not been measured yet, so nothing can be sized.
            if (double.IsNaN(parent.ActualWidth) || double.IsNaN(parent.ActualHeight))
                return false;
            //! Convert Size
            int width = (int)(parent.ActualWidth);
            int height = (int)(parent.ActualHeight);
            //! MainBitmap
            if (m_Bitmap == null && height != 0 && width != 0)
                SetBitmapSize(width, height);

            // The main bitmap is only created here; an existing one keeps its size, and ReInitSize
            // is what resizes it.
            if (m_Bitmap == null) InitializeBitmap(ref m_Bitmap, ref m_CadGraphic, new Size(width, height));
            //! TempBitmap
            bool? testTempResult = InitializeBitmap(ref m_BitmapTemp, ref m_CadGraphicTemp, new Size(width, height));
            if (testTempResult == null)
            {
                this.RegenExtents();
                this.m_RedrawRequest = true;
            }
            if (testTempResult == null || testTempResult == true)
            {
                m_DrawingWidth = width;
                m_DrawingHeight = height;

                SetBitmapSize(width, height);
                // The search margin becomes 15 logical pixels, replacing the 5 that SetBitmapSize
                // just set. It doubles to 30 only on a doubled-resolution system with
                // EnableHighResolution off.
                m_SearchPointMargin = ConvertToDeviceLength(15, true);
            }
            else
            {
                return false;
            }

            //! DrawMain()
            bool result = false;
            if (m_BitmapTemp != null)
            {
                result = DrawMain(m_CadGraphicTemp);

                // The frame reaches WPF through an in-memory BMP; the stream is rewound so
                // BitmapImage reads it from the start.
                if (result)
                {
                    MemoryStream ms = new MemoryStream();
                    m_BitmapTemp.Bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    ms.Position = 0;
                    System.Windows.Media.Imaging.BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = ms;
                    bi.EndInit();
                    imageControl.Source = bi;
                }
            }
            return result;
        }


        #region [Initailization]


        /// <summary>
        /// Initializes the bitmap.s
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="graphic">The graphic.</param>
        /// <param name="size">The size.</param>
        /// <returns>bool?.</returns>
        private static bool? InitializeBitmap(ref CadBitmap bitmap, ref CadGraphic graphic, Size size)
        {
            // Returns true when a usable bitmap exists or was just created, false when the size is
            // zero and none exists, and null when an existing bitmap was rebuilt for a new size.
            // OnPaint treats null as a resize that needs extents regenerated.
            if (graphic != null && graphic.Canvas != null)
            {
                // When the graphic already has a canvas, both references are cleared, so the code
                // below builds a new pair and returns true.
                graphic = null;
                bitmap = null;
            }
            //! Before Initialize
            if (bitmap == null)
            {
                if (size.Width != 0 && size.Height != 0)  //! Initailized
                {
                    bitmap = new CadBitmap(size.Width, size.Height);
                    graphic = new CadGraphic(bitmap);
                    return true;
                }
                return false;
            }
            else if (bitmap.Size != size)
            {
                // The graphic is bound to the bitmap it was built on, so both are replaced
                // together at the new size.
                bitmap.Dispose();
                graphic.Dispose();

                bitmap = new CadBitmap(size.Width, size.Height);
                graphic = new CadGraphic(bitmap);
                return null;
            }
            return true;
        }


        #endregion

        #region [Draw Graphic]



        /// <summary>
        /// Draws the main.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <returns>System.Boolean.</returns>
        private bool DrawMain(CadGraphic gr)
        {
            // Draws into gr, which OnPaint passes as the temporary graphic. A pan or dynamic-zoom
            // drag only transforms the main bitmap, which holds the last full frame. Otherwise
            // entities are redrawn, copied into the main bitmap for later previews, and the drag
            // box or overlays are added in gr alone. Returns false only when Redraw fails.
            if (gr != null)
            {
                if (m_DrawDynamicPan)
                    DrawPan(
                                gr,
                                this.m_Bitmap as CadBitmap,
                                m_MouseMove,
                                m_MouseDown,
                                BackgroundColor
                            );
                else if (m_DrawDynamicZoom)
                    DrawDynamicZoom(
                                gr, this.m_Bitmap as CadBitmap,
                                m_MouseMove,
                                m_MouseDown,
                                BackgroundColor,
                                ref m_DynamicZoomRate
                            );
                else
                {
                    // Only this branch refreshes the main bitmap, and the copy is taken before the
                    // box or overlays are drawn, so previews never carry them.
                    if (!Redraw(gr))
                        return false;
                    //! Copy From TempBitmap
                    m_CadGraphic.DrawImage(
                        m_BitmapTemp, 0, 0);

                    // Overlays are left out while a box is being dragged.
                    if (m_DrawDragArea)
                    {
                        // BaseColor.White resolves to black or white depending on the background,
                        // so the box shows on either.
                        using (Pen pen = new Pen(ColorNubmerToRGB((int)CadControl.BaseColor.White)))
                        {
                            pen.DashStyle = DashStyle.Dash;
                            // Left and top come from the smaller coordinates, so the box draws
                            // correctly whatever the drag direction.
                            int left = m_MouseDown.X <= m_MouseMove.X ? m_MouseDown.X : m_MouseMove.X;
                            int top = m_MouseDown.Y <= m_MouseMove.Y ? m_MouseDown.Y : m_MouseMove.Y;
                            Rectangle rectangle = new Rectangle(left, top,
                                                                Math.Abs(m_MouseMove.X - m_MouseDown.X),
                                                                Math.Abs(m_MouseMove.Y - m_MouseDown.Y));
                            gr.DrawRectangle(pen, rectangle);
                        }
                    }
                    else
                    {
                        // The scale bar is skipped for an empty drawing, where the viewport has no
                        // meaningful size.
                        if (ShowScale && m_EntityList.Count != 0)
                            DrawScale(gr);

                        if (ShowAzimuth)
                            DrawAzimuth(gr);

                        if (EnableZoomPad)
                        {
                            // The pad is drawn in the normal color only; the selected color is not
                            // used here.
                            if (OperationMode == OpeMode.Pan
                                || OperationMode == OpeMode.ZoomWindow)
                                DrawZoomPad(gr, ZoomPadColorNormal);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Draws the pan.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="mouseMove">The mouse move.</param>
        /// <param name="mouseDown">The mouse down.</param>
        /// <returns>System.Boolean.</returns>
        private static bool DrawPan(CadGraphic gr, CadBitmap bitmap
            , Point mouseMove, Point mouseDown, Color backgroundColor)
        {
            // Fills gr with background and draws the last full frame shifted by the drag offset,
            // so uncovered edges show background. Example: a drag from (100, 100) to (130, 90)
            // draws the frame at (30, -10).
            if (gr != null && bitmap != null)
            {
                using (SolidBrush sb = new SolidBrush(backgroundColor))
                {
                    Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

                    gr.FillRectangle(sb, rect);
                    gr.DrawImage(bitmap, mouseMove.X - mouseDown.X, mouseMove.Y - mouseDown.Y);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws the dynamic zoom.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="mouseMove">The mouse move.</param>
        /// <param name="mouseDown">The mouse down.</param>
        /// <returns>System.Boolean.</returns>
        private static bool DrawDynamicZoom(CadGraphic gr, CadBitmap bitmap,
            Point mouseMove, Point mouseDown, Color backgroundColor, ref int dynamicZoomRate)
        {
            // Turns the vertical drag into a scale factor: dragging up by half the bitmap height
            // doubles the size. Example: a 400 pixel high bitmap and a 100 pixel drag upward give
            // rate 0.5, an image 150 percent wide centred on the bitmap, and dynamicZoomRate 50.
            if (gr != null && bitmap != null)
            {
                double rate = ((mouseDown.Y - mouseMove.Y) * 2) / (double)bitmap.Height;
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                int width = rect.Width + (int)(rate * rect.Width);
                int height = rect.Height + (int)(rate * rect.Height);

                // Negative offsets for an enlarged image and positive ones for a reduced image
                // both keep it centred.
                int left = (rect.Width - width) / 2;
                int top = (rect.Height - height) / 2;

                // Factors that shrink the image below 10 pixels are not drawn and leave the
                // previous rate, so the release applies the last accepted value.
                if (width >= 10 && height >= 10)
                {
                    // The scaled frame is built in a scratch bitmap filled with background, then
                    // copied to gr in one call.
                    using (CadBitmap bmp = CadBitmap.CreateBitmap(bitmap.Width, bitmap.Height))
                    {
                        using (CadGraphic g = new CadGraphic(bmp))
                        {
                            using (SolidBrush sb = new SolidBrush(backgroundColor))
                            {
                                g.FillRectangle(sb, rect);

                                Rectangle dest = new Rectangle(left, top, width, height);
                                Rectangle src = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
                                g.DrawImage(bitmap, dest, src, GraphicsUnit.Pixel);
                                gr.DrawImage(bmp, 0, 0);
                            }
                        }
                    }
                    dynamicZoomRate = (int)(rate * 100 + 0.5f);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws the scale.
        /// </summary>
        /// <param name="gr">The gr.</param>
        private void DrawScale(CadGraphic gr)
        {
            // Draws a bar of about 40 logical pixels labelled with a rounded distance. The ground
            // length of 40 pixels in the chosen unit is rounded up to one significant digit and
            // the bar is stretched to match. Example: 0.37 per pixel gives 14.8, rounded up to 20,
            // and a bar of 40 × 20 / 14.8 = 54 pixels.
            double scale = GetCurrentScale();   //200m
            double cur_scale = scale;
            char unit = 'm';
            // Feet units convert the per-pixel size before rounding, so the label and bar length
            // are rounded in feet.
            switch (this.DistanceUnit)
            {
                case DistanceUnit.IFeet:
                    cur_scale = Distance.MeterToIFeet(scale);
                    unit = 'f';
                    break;
                case DistanceUnit.UFeet:
                    cur_scale = Distance.MeterToUFeet(scale);
                    unit = 'F';
                    break;
                default:
                    break;
            }

            cur_scale *= 40;            //8000m
            int stringPixel = 40;
            // Nothing is drawn when 40 pixels span more than DefaultIntRate units or less than
            // 0.01.
            if (cur_scale > CadControl.DefaultIntRate) return;

            if (cur_scale < 0.01) return;
            // Rounding applies from 1 upward; smaller values keep their size and are printed with
            // one or two decimals.
            if (cur_scale >= 1)
            {
                // len is the number of digits before the point and scl the place value of the
                // first one; 14.8 gives len 2 and scl 10.
                int len = (int)Math.Log10(cur_scale) + 1;
                double scl = Math.Pow(10, (len - 1));
                double i = Math.Ceiling(cur_scale / scl) * scl;
                stringPixel = (int)((double)stringPixel * i / cur_scale);
                cur_scale = i;
            }
            string str;
            if (cur_scale >= 1)
                str = string.Format("{0:.}{1}", cur_scale, unit);
            else if (cur_scale >= 0.1)
                str = string.Format("{0:0.#}{1}", cur_scale, unit);
            else
                str = string.Format("{0:0.##}{1}", cur_scale, unit);

            // Bar and label sit near the bottom-left corner, in logical lengths turned into device
            // pixels: a baseline, ticks 5 units high at both ends, and the label in a box above.
            using (Pen pen1 = new Pen(ScaleLineColor, ConvertToDeviceLength(1, false)))
            {
                int left = ConvertToDeviceLength(2, false); ;
                int MARGIN = 2;
                int bottom = Height - ConvertToDeviceLength(2 + MARGIN, false);

                gr.DrawLine(pen1, left, bottom,
                    left + ConvertToDeviceLength(stringPixel, false),
                    bottom);

                gr.DrawLine(pen1, left, bottom, left, bottom - ConvertToDeviceLength(5, false));

                gr.DrawLine(pen1, left + ConvertToDeviceLength(stringPixel, false), bottom, left + ConvertToDeviceLength(stringPixel, false), bottom - ConvertToDeviceLength(5, false));

                RectangleF rect = new RectangleF();
                rect.X = left;
                rect.Y = bottom - ConvertToDeviceLength(14, false);
                rect.Width = left + ConvertToDeviceLength(stringPixel, false);
                rect.Height = ConvertToDeviceLength(20, false);
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;

                    using (Font font = new Font("Tahoma", 7, System.Drawing.FontStyle.Regular))
                    {
                        SolidBrush sb = new SolidBrush(ColorNubmerToRGB((int)CadControl.BaseColor.White));
                        gr.DrawString(str, font, sb, rect, sf);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the azimuth.
        /// </summary>
        /// <param name="gr">The gr.</param>
        private void DrawAzimuth(CadGraphic gr)
        {
            //正北
            int[, , ,] loca =
            {{{{4,11},{4,1}},{{4,1},{2,7}},{{2,7},{5,7}}},
             {{{0,5},{10,5}},{{10, 5},{4,3}},{{4,3},{4,6}}},
             {{{4,1},{4,11}},{{4,11},{6,5}},{{6,5},{3,5}}},
             {{{10,5},{0,5}},{{0,5},{6,7}},{{6,7},{6,4}}}};
            // Three segments come from the row of loca chosen by CurrentRotation, whose value runs
            // 0 to 3; each endpoint is a pair of logical lengths converted to device pixels.
            using (Pen pen = new Pen(this.AzimuthLineColor, ConvertToDeviceLength(1, false)))
            {
                for (int i = 0; i < 3; ++i)
                {
                    gr.DrawLine(pen,
                        ConvertToDeviceLength(loca[(int)CurrentRotation, i, 0, 0], false),
                        ConvertToDeviceLength(loca[(int)CurrentRotation, i, 0, 1], false),
                        ConvertToDeviceLength(loca[(int)CurrentRotation, i, 1, 0], false),
                        ConvertToDeviceLength(loca[(int)CurrentRotation, i, 1, 1], false));
                }
            }
        }

        /// <summary>
        /// Draws the zoom pad.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="cr">The cr.</param>
        private void DrawZoomPad(CadGraphic gr, Color cr)
        {
            // Draws a vertical control at the right edge: a circled plus near the top, a circled
            // minus near the bottom, an upward triangle below the plus, a downward one above the
            // minus, and a bar joining them.
            int cx = Width - ConvertToDeviceLength(10, false);
            int cyUp = ConvertToDeviceLength(26, false);
            int cyDown = Height - ConvertToDeviceLength(26, false);
            int r01 = ConvertToDeviceLength(5, false);

            Pen pen = new Pen(cr, ConvertToDeviceLength(1, false));


            //upper
            gr.DrawEllipse(pen, cx - r01, cyUp - r01, r01 * 2, r01 * 2);
            gr.DrawLine(pen, cx - ConvertToDeviceLength(3, false), cyUp, cx + ConvertToDeviceLength(3, false), cyUp);
            gr.DrawLine(pen, cx, cyUp - ConvertToDeviceLength(3, false), cx, cyUp + ConvertToDeviceLength(3, false));
            //lower
            gr.DrawEllipse(pen, cx - r01, cyDown - r01, r01 * 2, r01 * 2);
            gr.DrawLine(pen, cx - ConvertToDeviceLength(3, false), cyDown, cx + ConvertToDeviceLength(3, false), cyDown);

            SolidBrush sb = new SolidBrush(cr);
            Point[] p7 =
            {
                new Point(cx, cyUp + ConvertToDeviceLength(7, false)),
                new Point(cx - ConvertToDeviceLength(5, false), cyUp + ConvertToDeviceLength(13, false)),
                new Point(cx + ConvertToDeviceLength(5, false), cyUp + ConvertToDeviceLength(13, false)),
            };
            gr.FillPolygon(sb, p7);

            Point[] p8 =
            {
                new Point(cx, cyDown - ConvertToDeviceLength(7, false)),
                new Point(cx - ConvertToDeviceLength(4, false), cyDown - ConvertToDeviceLength(12, false)),
                new Point(cx + ConvertToDeviceLength(5, false), cyDown - ConvertToDeviceLength(12, false)),
            };
            gr.FillPolygon(sb, p8);

            // The bar starts 12 units below the upper center and ends 12 units above the lower
            // one, between the two triangles.
            gr.FillRectangle(sb, cx - ConvertToDeviceLength(1, false), cyUp + ConvertToDeviceLength(12, false), ConvertToDeviceLength(3, false), cyDown - cyUp - ConvertToDeviceLength(24, false));

            pen.Dispose();

            sb.Dispose();
        }


        #endregion

        #region [Dynamic Operations]



        /// <summary>
        /// Ons the dynamic zoom.
        /// </summary>
        /// <param name="primaryCoordNow">The primary coord now.</param>
        /// <param name="secondaryCoordNow">The secondary coord now.</param>
        /// <returns>System.Boolean.</returns>
        public bool OnDynamicZoom(Coordinate primaryCoordNow,
            Coordinate secondaryCoordNow)
        {
            // Applies one pinch step. The change in distance between the two touch points since
            // the last step is halved, capped at 20 and used as a ZoomIn or ZoomOut percentage.
            // Example: a pair moving from 100 to 130 units apart zooms in by 15 percent. Returns
            // false without any change when either pair lacks a value.
            if (IsHasValue(primaryCoordNow, secondaryCoordNow)
                && IsHasValue(m_PrimaryCoord, m_SecondaryCoord))
            {
                Distance distance1 = m_PrimaryCoord.CalcHorizontalDistance(m_SecondaryCoord);
                Distance distance2 = primaryCoordNow.CalcHorizontalDistance(secondaryCoordNow);
                // Equal distances take the zoom-out branch with 0 percent, and ZoomOut then still
                // lowers the zoom by one.
                if (distance1 < distance2)
                {
                    Distance dis = (distance2 - distance1) / 2;
                    if (dis > 20) dis = 20; //restrict for stabilizing
                    this.ZoomIn((int)dis);
                }
                else
                {
                    Distance dis = (distance1 - distance2) / 2;
                    if (dis > 20) dis = 20;
                    this.ZoomOut((int)dis);
                }

                // The new pair becomes the baseline, so the next step measures only the further
                // change.
                m_PrimaryCoord = primaryCoordNow;
                m_SecondaryCoord = secondaryCoordNow;

                // Pinching clears the pan preview so the next paint shows a redrawn frame instead
                // of a shifted one.
                m_DrawDynamicPan = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified primary coord has value.
        /// </summary>
        /// <param name="primaryCoord">The primary coord.</param>
        /// <param name="secondaryCoord">The secondary coord.</param>
        /// <returns><c>true</c> if the specified primary coord has value; otherwise, <c>false</c>.</returns>
        private static bool IsHasValue(Coordinate primaryCoord,
            Coordinate secondaryCoord)
        {
            // Both coordinates need both axes; a missing axis on either makes the pair unusable.
            return primaryCoord.N.HasValue
                    && primaryCoord.E.HasValue
                    && secondaryCoord.N.HasValue
                    && secondaryCoord.E.HasValue;
        }

        /// <summary>
        /// Ons the mouse dwon multi.
        /// </summary>
        /// <param name="primaryCoord">The primary coord.</param>
        /// <param name="secondaryCoord">The secondary coord.</param>
        /// <returns>System.Boolean.</returns>
        public bool OnMouseDwonMulti(Coordinate primaryCoord,
            Coordinate secondaryCoord)
        {
            // Starts a pinch by storing the pair the first OnDynamicZoom call compares with;
            // returns false and keeps the old pair when either point lacks a value.
            if (IsHasValue(primaryCoord, secondaryCoord))
            {
                this.m_PrimaryCoord = primaryCoord;
                this.m_SecondaryCoord = secondaryCoord;
                return true;
            }
            return false;
        }


        #endregion

        #region [Dispose]

        private bool disposed = false;

        //Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the graphics before the bitmaps they draw on and nulls each field; the disposed
        /// flag makes repeated calls do nothing. Calls with disposing false free nothing and do not
        /// set the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // Free any other managed objects here.
                if (this.m_CadGraphic != null)
                {
                    this.m_CadGraphic.Dispose();
                    this.m_CadGraphic = null;
                }

                if (this.m_CadGraphicTemp != null)
                {
                    this.m_CadGraphicTemp.Dispose();
                    this.m_CadGraphicTemp = null;
                }

                if (this.m_Bitmap != null)
                {
                    this.m_Bitmap.Dispose();
                    this.m_Bitmap = null;
                }

                if (this.m_BitmapTemp != null)
                {
                    this.m_BitmapTemp.Dispose();
                    this.m_BitmapTemp = null;
                }

                disposed = true;
            }
        }


        #endregion

        #region [Properties]

        public Color BackgroundColor { get; set; }
        public Color SelectionColor { get; set; }
        public int SelectionLineWidth { get; set; }
        public Color ScaleLineColor { get; set; }
        public Color AzimuthLineColor { get; set; }
        public Color ZoomPadColorNormal { get; set; }
        public Color ZoomPadColorSelected { get; set; }
        public bool ShowPointName { get; set; }
        public int PointNameFontSize { get; set; }
        /// <summary>
        /// Stored in m_CadCoreParameter, so controls that share it through Duplicate share the
        /// point size too.
        /// </summary>
        public Distance PointSize
        {
            get
            {
                return this.m_CadCoreParameter.PointSize;
            }
            set
            {
                this.m_CadCoreParameter.PointSize = value;
            }
        }
        /// <summary>
        /// Percent stretch applied to the north axis by the WithDisplayScale conversions; 100
        /// (DefaultScale) means none. Only SetDisplayRate and Duplicate change it.
        /// </summary>
        public int DisplayRate { get; private set; }
        public bool ForceDrawPoint { get; set; }
        /// <summary>
        /// Changed through SetRotation, which also recomputes the rotated bitmap size.
        /// </summary>
        public Rotation CurrentRotation { get; private set; }
        public bool EnableHighResolution { get; set; }
        public DistanceUnit DistanceUnit { get; set; }
        /// <summary>
        /// The live list, not a copy; entities changed or added through it skip the extents and
        /// bulge setup that AddEntity, EditEntity and Regen perform.
        /// </summary>
        public List<CadEntity> EntityList
        {
            get { return this.m_EntityList; }
        }

        #endregion


        #region [API]



        //! ### Add CadEntity(Point, Line and so on)
        /// <summary>
        /// Adds the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void AddEntity(CadEntity entity)
        {
            // Setup runs before the add so bulge handling can read m_PrevCadEntity, the entity
            // added just before; vertices added in a row form one arc chain.
            this.InitializeEntity(entity);

            this.m_EntityList.Add(entity);

            // The new entity becomes the predecessor for the next add.
            m_PrevCadEntity = entity;
            UpdateScreen(true);
        }

        /// <summary>
        /// Moves the entities for which the predicate is true to the front, keeping the relative
        /// order within both groups. Nothing changes when all or none match. Example: A, b, C, d
        /// with a predicate true for capitals becomes A, C, b, d.
        /// </summary>
        public void SwapEntityToFirst(Func<CadEntity, bool> isFirstEntityFunc)
        {
            List<CadEntity> firstEntityList = new List<CadEntity> { };
            List<CadEntity> otherEntityList = new List<CadEntity> { };
            foreach (CadEntity cadEntity in this.m_EntityList)
            {
                if (isFirstEntityFunc.Invoke(cadEntity))
                    firstEntityList.Add(cadEntity);
                else
                    otherEntityList.Add(cadEntity);
            }

            if (firstEntityList.Count != 0 && otherEntityList.Count != 0)
            {
                firstEntityList.AddRange(otherEntityList);
                m_EntityList = firstEntityList;

                // The predecessor becomes the new last entity, as it would be after adding the
                // list in this order.
                m_PrevCadEntity = m_EntityList.Last();
                UpdateScreen(true);
            }
        }

        //! ####### REDRAW FUNCTION PRE ##########



        /// <summary>
        /// Redraws the specified gr.
        /// </summary>
        /// <param name="gr">The gr.</param>
        private bool Redraw(CadGraphic gr)
        {
            // Before the first frame this fits the view to the extents and then applies a zoom
            // window requested while drawing was not yet possible. Exceptions from drawing are
            // reported through MesBox and returned as false.
            if (m_Bitmap == null)
            {
                //NOTE: some painting routine draws without bitmap.
                return false;
            }

            if (!this.m_CanDraw)
            {
                this.ZoomExtent();
                if (this.m_ReserveZoomWindow)
                {
                    this.ZoomWindow(m_ReserveZoomWindow_StartPt, m_ReserveZoomWindow_EndPt);
                    this.m_ReserveZoomWindow = false;
                }
            }

            m_RedrawRequest = false;
            try
            {
                return _Draw(gr);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
        }

        //! ####### REDRAW FUNCTION PRE ##########
        public void Redraw() { }



        /// <summary>
        /// Resizes the specified size.
        /// </summary>
        /// <param name="imageControl">The image control.</param>
        public void ReInitSize(System.Windows.Controls.Image imageControl)
        {
            // Resizes the drawing area and the main bitmap to the parent of imageControl; a zero
            // width or height leaves both as they were.
            if (imageControl == null)
                return;
            System.Windows.FrameworkElement parent = imageControl.Parent as System.Windows.FrameworkElement;
            int width = (int)parent.ActualWidth;
            int height = (int)parent.ActualHeight;

            if (height != 0 && width != 0)
            {
                SetBitmapSize(width, height);
                InitializeBitmap(ref m_Bitmap, ref m_CadGraphic, new Size(width, height));
            }
        }

        /// <summary>
        /// Sets the display rate.
        /// </summary>
        /// <param name="rate">The rate.</param>
        public void SetDisplayRate(int rate)
        {
            // A new rate changes every north value in integer units, so every entity is marked for
            // reconversion and the view is refitted. With no entities only the rate is stored.
            this.DisplayRate = rate;
            if (this.m_EntityList.Count != 0)
            {
                this.ResetIntegerlized();
                this.ZoomExtent();
                UpdateScreen(true);
            }
        }


        /// <summary>
        /// Defines the <see cref="regen" />.
        /// </summary>
        public void Regen()
        {
            // Rebuilds both extents and every bulge parameter by setting up entities again in list
            // order, with m_PrevCadEntity tracking the entity before each one; then refits the
            // view. An empty list leaves everything untouched.
            if (this.m_EntityList.Count != 0)
            {
                this.m_CadCoreParameter.EntitiesExtents.Init();
                this.m_CadCoreParameter.EntitiesViewExtents.Init();

                m_PrevCadEntity = null;
                foreach (CadEntity entity in this.m_EntityList)
                {
                    this.InitializeEntity(entity);
                    m_PrevCadEntity = entity;
                }
                this.ZoomExtent();
                UpdateScreen(true);
            }
        }

        /// <summary>
        /// Defines the <see cref="regenExtents" />.
        /// </summary>
        public void RegenExtents()
        {
            // Recomputes both extents from the entities without touching bulge parameters or
            // integer values. The pending-update flag is cleared even when the list is empty.
            if (this.m_EntityList.Count != 0)
            {
                this.m_CadCoreParameter.EntitiesExtents.Init();
                this.m_CadCoreParameter.EntitiesViewExtents.Init();

                for (int i = 0; i < this.m_EntityList.Count; i++)
                {
                    AddExtents(this.m_EntityList[i]);
                }
            }
            m_CadCoreParameter.ExtentsUpdateRequest = false;
        }

        /// <summary>
        /// Sets the show point name.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetShowPointName(bool value)
        {
            this.ShowPointName = value;
            UpdateScreen(true);
        }

        /// <summary>
        /// Zooms the in.
        /// </summary>
        /// <param name="percent">The percent.</param>
        /// <returns>System.Boolean.</returns>
        public bool ZoomIn(int percent)
        {
            // Raises m_CurrentZoom by percent of itself; when integer division leaves it unchanged
            // it still grows by one. Example: 150 with 10 percent gives 165; 5 with 10 percent
            // gives 5 + 0, bumped to 6. The step is refused above 100000 or when one pixel would
            // cover 0 integer units or less.
            if (!this.m_CanDraw)
            {
                this.ZoomExtent();
            }

            if (this.m_CanDraw)
            {
                int zoom = this.m_CurrentZoom;

                zoom += (this.m_CurrentZoom * percent) / CadControl.DefaultScale;
                if (zoom == this.m_CurrentZoom) ++zoom;
                // A refused step leaves the zoom as it was and returns false.
                if (zoom > 100000 || this.CalcDrawingScale(zoom) <= 0) return false;
                this.m_CurrentZoom = zoom;
                UpdateScreen(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zooms the out.
        /// </summary>
        /// <param name="percent">The percent.</param>
        /// <returns>System.Boolean.</returns>
        public bool ZoomOut(int percent)
        {
            // Lowers m_CurrentZoom by percent of itself, at least by one, and only while it is
            // above 1. Example: 150 with 50 percent gives 75; 2 with 10 percent gives 2 - 0,
            // lowered to 1.
            if (!this.m_CanDraw)
            {
                this.ZoomExtent();
            }

            if (this.m_CanDraw && this.m_CurrentZoom > 1)
            {
                int zoom = this.m_CurrentZoom;
                this.m_CurrentZoom -= (this.m_CurrentZoom * percent) / CadControl.DefaultScale;
                if (this.m_CurrentZoom == zoom) --this.m_CurrentZoom;
                UpdateScreen(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zoom To Verify All Entities.
        /// </summary>
        public void ZoomExtent()
        {
            // Fits the visible-layer extents into the drawing area less m_MarginAt100 percent,
            // resets zoom to 100 and centers the view on the extents. m_CadScale becomes integer
            // units per pixel on the tighter axis. Example: extents 1,000,000 units wide in a 500
            // pixel wide area with no margin give 2000. Nothing happens before any extents exist
            // or while the area has no size.
            if (m_CadCoreParameter.SetExtents)
            {
                // A zero rate means CalculateIntRate has not run yet.
                if (m_CadCoreParameter.ToIntRate == 0.0f) CalculateIntRate();	

                // The margin shrinks the usable area: with 10 percent, 500 by 400 becomes 450 by
                // 360, swapped for 90 and 270 degree rotation.
                Size sz = this.ConvertRotateIntSize(
                    this.m_DrawingWidth * (DefaultScale - m_MarginAt100) / DefaultScale,
                    this.m_DrawingHeight * (DefaultScale - m_MarginAt100) / DefaultScale);


                // Pending edits are folded in first; a new rate changes every entity's integer
                // values, so all are converted again here.
                if (m_CadCoreParameter.ExtentsUpdateRequest)
                {
                    this.RegenExtents();
                    this.CalculateIntRate();
                    this.Integerlize();
                    m_CadCoreParameter.ExtentsUpdateRequest = false;
                }

                if (sz.Width != 0 && sz.Height != 0)
                {
                    // Height uses the display-scale conversion because entity north values are
                    // stretched the same way, so the fit matches what is drawn.
                    int wScale = this.ToInteger(this.m_CadCoreParameter.EntitiesViewExtents.GetWidth()) / sz.Width;
                    int hScale = this.ToInteger_WithDisplayScale(this.m_CadCoreParameter.EntitiesViewExtents.GetHeight()) / sz.Height;

                    this.m_CadScale = Math.Max(wScale, hScale);
                    // A zero scale, from extents smaller in integer units than the area in pixels,
                    // falls back to DefaultScale.
                    if (this.m_CadScale == 0) this.m_CadScale = CadControl.DefaultScale;

                    this.m_CadCenter = this.ToInteger(this.m_CadCoreParameter.EntitiesViewExtents.Center);
                    this.m_CurrentZoom = CadControl.DefaultScale;
                    // From here on draws, zooms and pans use this fit instead of calling
                    // ZoomExtent again.
                    this.m_CanDraw = true;

                    UpdateScreen(true);
                }
            }
        }

        /// <summary>
        /// Pans the specified center.
        /// </summary>
        /// <param name="center">The center.</param>
        public void Pan(Coordinate center)
        {
            // Centers the view on a world coordinate without changing the zoom; before the first
            // fit the extents are fitted first.
            if (!this.m_CanDraw)
            {
                this.ZoomExtent();
            }

            this.m_CadCenter = this.ToInteger(center);

            UpdateScreen(true);
        }

        /// <summary>
        /// Pans the specified percent n.
        /// </summary>
        /// <param name="percentN">The percent n.</param>
        /// <param name="percentE">The percent e.</param>
        public void Pan(int percentN, int percentE)
        {
            // Shifts the view by a percent of the current viewport: positive percentN raises the
            // center's Y and positive percentE lowers its X. Example: a viewport 1,000,000 units
            // high and percentN 10 move the center by 100,000 units.
            if (!m_CanDraw)
            {
                ZoomExtent();
            }

            IntViewPort vp = IntGetCurrentViewport();

            if (percentN != 0)
            {
                this.m_CadCenter.Y += (((vp.Max.Y - vp.Min.Y) * percentN) / CadControl.DefaultScale);
            }
            if (percentE != 0)
            {
                this.m_CadCenter.X -= (((vp.Max.X - vp.Min.X) * percentE) / CadControl.DefaultScale);
            }
            UpdateScreen(true);
        }

        /// <summary>
        /// Zooms the window.
        /// </summary>
        /// <param name="startPt">The start pt.</param>
        /// <param name="endPt">The end pt.</param>
        /// <returns>System.Boolean.</returns>
        public bool ZoomWindow(Coordinate startPt, Coordinate endPt)
        {
            // Before the first fit the window is stored for Redraw to apply after ZoomExtent, and
            // true is returned at once.
            if ( !m_CanDraw )
            {
                m_ReserveZoomWindow_StartPt = startPt;
                m_ReserveZoomWindow_EndPt = endPt;
                m_ReserveZoomWindow = true;
                return true;
            }

            int zoom = m_CurrentZoom;
            IntCoordinate iWindowCenter;

            IntCoordinate iStartPt = this.ToInteger(startPt);
            IntCoordinate iEndPt = this.ToInteger(endPt);

            // Corners are ordered so start holds the small X and the large Y, as the width and
            // height below expect.
            if (iStartPt.X > iEndPt.X) Swap(ref iStartPt.X, ref iEndPt.X);
            if (iStartPt.Y < iEndPt.Y) Swap(ref iStartPt.Y, ref iEndPt.Y);

            // The sums go through long so two large coordinates cannot overflow before halving.
            iWindowCenter.X = (int)(((long)iEndPt.X + (long)iStartPt.X) / 2);
            iWindowCenter.Y = (int)(((long)iEndPt.Y + (long)iStartPt.Y) / 2);

            IntViewPort vp = this.IntGetCurrentViewport();

            // The axis on which the window is relatively larger decides the zoom, so the whole
            // window fits. Example: a window 250,000 units wide, wider than the screen ratio, in a
            // viewport 1,000,000 wide at zoom 100 gives zoom 400.
            if (((float)iEndPt.X - iStartPt.X) / ((float)iStartPt.Y - iEndPt.Y) > m_DrawingWidth / (float)m_DrawingHeight)
            {
                int wWidth = iEndPt.X - iStartPt.X;
                if (wWidth != 0)
                {
                    int vWidth = vp.Max.X - vp.Min.X;
                    zoom = (int)(m_CurrentZoom * (vWidth / (float)wWidth));
                }
            }
            else
            {
                int wHeight = iStartPt.Y - iEndPt.Y;
                if (wHeight != 0)
                {
                    int vHeight = vp.Max.Y - vp.Min.Y;

                    zoom = (int)(m_CurrentZoom * (vHeight / (float)wHeight));

                }
            }

            // The zoom is refused above 100000, below 1, or when one pixel would cover 1 integer
            // unit or less; the view then stays as it was and false is returned.
            if (zoom > 100000 || zoom < 1 || CalcDrawingScale(zoom) <= 1) return false;

            m_CurrentZoom = zoom;
            m_CadCenter = iWindowCenter;

            UpdateScreen(true);
            return true;
        }


        /// <summary>
        /// Zooms the window.
        /// </summary>
        /// <param name="startPt">The start pt.</param>
        /// <param name="endPt">The end pt.</param>
        /// <returns>System.Boolean.</returns>
        public bool ZoomWindow(Point startPt, Point endPt)
        {
            // Pixel corners become world coordinates under the current view before zooming.
            Coordinate c1 = this.DeviceToCoordinate(startPt);
            Coordinate c2 = this.DeviceToCoordinate(endPt);

            return ZoomWindow(c1, c2);
        }

        /// <summary>
        /// Zooms the window.
        /// </summary>
        /// <param name="coords">The coords.</param>
        /// <returns>System.Boolean.</returns>
        public bool ZoomWindow(Coordinate[] coords)
        {
            // CalcExtentes returns the largest N and E first and the smallest second; the
            // coordinate overload reorders the corners itself.
            Coordinate[] cdEx = CadControl.CalcExtentes(coords);
            return ZoomWindow(cdEx[0], cdEx[1]);
        }

        /// <summary>
        /// Sets the rotation.
        /// </summary>
        /// <param name="rot">The rot.</param>
        public void SetRotation(Rotation rot)
        {
            CurrentRotation = rot;

            // The rotated size swaps width and height for 90 and 270 degrees; DeviceToCoordinate
            // and CoordinateToDevice scale by it.
            if (m_Bitmap != null)
            {
                m_RotateBitmapSize = ConvertRotateIntSize(new Size(m_Bitmap.Width, m_Bitmap.Height));
            }
            UpdateScreen(true);
        }

        /// <summary>
        /// Toggles the rotation.
        /// </summary>
        /// <param name="rotRight">if set to <c>true</c> [rot right].</param>
        public void ToggleRotation(bool rotRight)
        {
            // Steps through R0, R90, R180 and R270 and wraps at either end; rotRight moves forward
            // in that order.
            CadControl.Rotation newRotation;
            if (rotRight)
            {
                if (CurrentRotation == Rotation.R270) newRotation = Rotation.R0;
                else newRotation = CurrentRotation + 1;
            }
            else
            {
                if (CurrentRotation == 0) newRotation = Rotation.R270;
                else newRotation = CurrentRotation - 1;
            }
            SetRotation(newRotation);
        }

        /// <summary>
        /// Gets the current viewport.
        /// </summary>
        /// <returns>Coordinate[][].</returns>
        public Coordinate[] GetCurrentViewport()
        {
            // Returns the viewport in world coordinates, minimum corner first; NaN components are
            // replaced with Distance.DataEmpty.
            if (!m_CanDraw)
            {
                ZoomExtent();
            }

            IntViewPort vp = IntGetCurrentViewport();

            Coordinate[] Extent = new Coordinate[2];
            Extent[0] = ToDouble(vp.Min).ToCoordinate();
            Extent[1] = ToDouble(vp.Max).ToCoordinate();

            Extent[0].N = double.IsNaN(Extent[0].N) ? Distance.DataEmpty : Extent[0].N;
            Extent[0].E = double.IsNaN(Extent[0].E) ? Distance.DataEmpty : Extent[0].E;
            Extent[1].N = double.IsNaN(Extent[1].N) ? Distance.DataEmpty : Extent[1].N;
            Extent[1].E = double.IsNaN(Extent[1].E) ? Distance.DataEmpty : Extent[1].E;

            return Extent;
        }

        /// <summary>
        /// Gets the current view center.
        /// </summary>
        /// <returns>Coordinate.</returns>
        public Coordinate GetCurrentViewCenter()
        {
            return ToDouble(m_CadCenter).ToCoordinate();
        }

        /// <summary>
        /// Determines whether [is point in viewport] [the specified c].
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns>System.Boolean.</returns>
        public bool IsPointInViewport(Coordinate c)
        {
            Coordinate[] Extent = new Coordinate[2];
            Extent = GetCurrentViewport();
            // Inclusive on all four edges.
            if (Extent[0].N <= c.N && c.N <= Extent[1].N && Extent[0].E <= c.E && c.E <= Extent[1].E) return true;
            return false;
        }

        /// <summary>
        /// Gets the current scale.
        /// </summary>
        /// <returns>System.Double.</returns>
        public double GetCurrentScale()
        {
            // World units per screen pixel along the bitmap width: the E span at 0 and 180 degrees
            // and the N span at 90 and 270, since that axis then lies across the screen. Returns 0
            // before the bitmap exists.
            if (m_Bitmap != null)
            {
                Coordinate[] Extent = this.GetCurrentViewport();

                double width = 0;
                if (CurrentRotation == Rotation.R0 || CurrentRotation == Rotation.R180)
                    width = Math.Abs((Extent[1].E - Extent[0].E) / (double)m_Bitmap.Width);
                else
                    width = Math.Abs((Extent[1].N - Extent[0].N) / (double)m_Bitmap.Width);

                // 현재 운영되는 Disaply가 실제 픽셀당 Size가 Point의 Size에 비해 1/2 크기인 경우에는 2배 크기로 Display해 준다.
                // 즉, 두 개의 픽셀을 하나의 픽셀로 취급한다.
                if (this.m_System2XResolution && this.EnableHighResolution == false)
                    return width * 2; // Two pixels to one pixel
                else
                    return width;
            }
            return 0;
        }

        /// <summary>
        /// Devices to coordinate.
        /// </summary>
        /// <param name="pt">The pt.</param>
        /// <returns>Coordinate.</returns>
        public Coordinate DeviceToCoordinate(Point pt)
        {
            // Undoes the rotation, then interpolates inside the viewport: x runs from min E to max
            // E and y runs down from max N. Example: a 500 by 400 rotated size on a viewport N 0
            // to 40, E 0 to 50 maps pixel (100, 100) to N 30, E 10. Returns an empty Coordinate
            // before the bitmap exists.
            Coordinate d;
            d = new Coordinate();

            if (this.m_Bitmap != null)
            {
                Point p = this.ExchangeDevicePointToRotatedPoint(pt);

                Coordinate[] Extent = GetCurrentViewport();
                d.N = Extent[1].N - ((Extent[1].N - Extent[0].N) * (double)p.Y / (double)m_RotateBitmapSize.Height);
                d.E = Extent[0].E + ((Extent[1].E - Extent[0].E) * (double)p.X / (double)m_RotateBitmapSize.Width);
            }
            return d;
        }

        /// <summary>
        /// Coordinates to device.
        /// </summary>
        /// <param name="coord">The coord.</param>
        /// <returns>Point.</returns>
        public Point CoordinateToDevice(Coordinate coord)
        {
            // Inverse of DeviceToCoordinate: the distances from the top edge and from the left
            // edge become fractions of the viewport span, scaled to the rotated size, and then the
            // rotation is applied.
            Point p = new Point();
            Coordinate[] extent = GetCurrentViewport();

            Distance nDistToMaxN = extent[1].N - coord.N;
            Distance eDistToMinE = coord.E - extent[0].E;
            if (nDistToMaxN != 0.0f && eDistToMinE != 0.0f)
            {
                p.Y = (int)((double)m_RotateBitmapSize.Height * (nDistToMaxN / (extent[1].N - extent[0].N)));
                p.X = (int)((double)m_RotateBitmapSize.Width * (eDistToMinE / (extent[1].E - extent[0].E)));
            }

            return ExchangeRotatedDevicePointToDrawDevicePoint(p);
        }

        /// <summary>
        /// Edits the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void EditEntity(CadEntity entity)
        {
            // Runs entity setup again and requests an extents rebuild, which the next ZoomExtent
            // performs.
            this.InitializeEntity(entity);

            this.m_CadCoreParameter.ExtentsUpdateRequest = true;

            UpdateScreen(true);
        }

        /// <summary>
        /// Deletes the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void DeleteEntity(CadEntity entity)
        {
            // A polyline is followed in the list by its vertices, and they are removed with it so
            // no vertex is left without its polyline.
            if (entity.Type == CadEntity.EntityType.Polyline)
            {
                int idx = m_EntityList.FindIndex(ent => ent == entity);
                while (idx >= 0 && idx + 1 < m_EntityList.Count && m_EntityList[idx + 1].Type == CadEntity.EntityType.Vertex)
                {
                    m_EntityList.Remove(m_EntityList[idx + 1]);
                }
            }

            m_EntityList.Remove(entity);

            this.m_CadCoreParameter.ExtentsUpdateRequest = true;

            UpdateScreen(true);
        }

        /// <summary>
        /// Deletes the entity all.
        /// </summary>
        public void DeleteEntityAll()
        {
            // Clearing SetExtents and m_CanDraw keeps the next zoom or draw from fitting the view
            // until new entities add extents.
            this.m_EntityList.RemoveRange(0, this.m_EntityList.Count);

            m_CadCoreParameter.SetExtents = false;
            m_CanDraw = false;

            this.m_CadCoreParameter.EntitiesExtents.Init();
            this.m_CadCoreParameter.EntitiesViewExtents.Init();

            this.m_CadCoreParameter.ExtentsUpdateRequest = true;

            UpdateScreen(true);
        }

        /// <summary>
        /// Searches the entity.
        /// </summary>
        /// <param name="selPt">The sel pt.</param>
        /// <param name="startPt">The start pt.</param>
        /// <param name="endPt">The end pt.</param>
        /// <returns>List&lt;CadEntity&gt;.</returns>
        public List<CadEntity> SearchEntity(Point selPt, Point startPt, Point endPt)
        {
            // All three pixels are converted under the current view, so the search matches what is
            // on screen.
            Coordinate selCd = this.DeviceToCoordinate(selPt);
            Coordinate startCd = this.DeviceToCoordinate(startPt);
            Coordinate endCd = this.DeviceToCoordinate(endPt);

            return SearchEntity(selCd, startCd, endCd);
        }

        /// <summary>
        /// Searches the entity.
        /// </summary>
        /// <param name="selCd">The sel cd.</param>
        /// <param name="startCd">The start cd.</param>
        /// <param name="endCd">The end cd.</param>
        /// <returns>List&lt;CadEntity&gt;.</returns>
        public List<CadEntity> SearchEntity(Coordinate selCd, Coordinate startCd, Coordinate endCd)
        {
            // Returns entities on visible layers whose geometry touches the box between startCd
            // and endCd. Other hits come first in list order, then point entities ordered by
            // distance from selCd, then icons. Returns null rather than an empty list when nothing
            // is hit.
            CadControl.NormalizeRect(ref startCd, ref endCd);

            //! Convert Integer(CadCoordinate)
            IntCoordinate isel = ToInteger_WithDisplayScale(selCd);

            IntViewPort vp;
            // Corners and selection point use the display-scale conversion, matching the integer
            // locations entities are stored with.
            vp.Min = ToInteger_WithDisplayScale(startCd);
            vp.Max = ToInteger_WithDisplayScale(endCd);

            List<CadEntity> lst = new List<CadEntity>();

            //! AddToSelectionList
            AddToSelectionList(isel, vp, lst);
            if (lst.Count == 0) return null;

            return lst;

        }

        /// <summary>
        /// Searches a square reaching margin pixels on each side of the point. Example: a margin of
        /// 15 at (200, 120) searches from (185, 105) to (215, 135).
        /// </summary>
        public List<CadEntity> SearchEntity(Point selPoint, int margin)
        {
            Point p1, p2;

            p1 = p2 = selPoint;
            p1.Offset(-margin, -margin);
            p2.Offset(margin, margin);

            return SearchEntity(selPoint, p1, p2);
        }

        /// <summary>
        /// Activates the selection.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void ActivateSelection(CadEntity entity)
        {
            entity.Selected = true;
            UpdateScreen(true);
        }

        /// <summary>
        /// Activates the selection.
        /// </summary>
        /// <param name="entList">The ent list.</param>
        public void ActivateSelection(List<CadEntity> entList)
        {
            foreach (CadEntity item in entList)
            {
                item.Selected = true;
            }
            UpdateScreen(true);
        }

        /// <summary>
        /// Releases the selection.
        /// </summary>
        public void ReleaseSelection()
        {
            foreach (CadEntity item in this.m_EntityList)
            {
                item.Selected = false;
            }
            UpdateScreen(true);
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public void AddLayer(CadLayer layer)
        {
            // A name already present is ignored, so the first layer registered under a name stays;
            // EditLayer replaces one.
            if (layer == null) return;

            if (!this.m_LayerDictionary.ContainsKey(layer.Name))
            {
                this.m_LayerDictionary.Add(layer.Name, layer);
                UpdateScreen(true);
            }
        }

        /// <summary>
        /// Deletes the layer.
        /// </summary>
        /// <param name="layerName">Name of the layer.</param>
        public void DeleteLayer(string layerName)
        {
            // The name is kept in m_SearchString because deleteLayerStatus reads it there; every
            // entity on the layer is removed before the layer itself.
            this.m_SearchString = layerName;

            this.m_EntityList.RemoveAll(deleteLayerStatus);

            try
            {
                this.m_LayerDictionary.Remove(layerName);
                m_CadCoreParameter.ExtentsUpdateRequest = true;
                UpdateScreen(true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the layer status.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>System.Boolean.</returns>
        private bool deleteLayerStatus(CadEntity entity)
        {
            // Predicate for RemoveAll in DeleteLayer, comparing against the name stored there.
            if (entity.Layer == m_SearchString)
                return true;

            return false;
        }

        /// <summary>
        /// Edits the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public void EditLayer(CadLayer layer)
        {
            try
            {
                if (layer != null)
                {
                    // Removing then adding replaces a layer with the same name or adds it when
                    // none exists; visibility affects the view extents, hence the rebuild request.
                    this.m_LayerDictionary.Remove(layer.Name);
                    this.m_LayerDictionary.Add(layer.Name, layer);

                    m_CadCoreParameter.ExtentsUpdateRequest = true;
                    UpdateScreen(true);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the cad layers.
        /// </summary>
        /// <returns>CadLayer[][].</returns>
        public CadLayer[] GetCadLayers()
        {
            // The array follows the dictionary's enumeration order.
            CadLayer[] cadLayers = new CadLayer[this.m_LayerDictionary.Count];

            var enumerator = this.m_LayerDictionary.GetEnumerator();

            CadLayer layer;
            int i = 0;
            while (enumerator.MoveNext())
            {
                layer = enumerator.Current.Value;
                cadLayers[i++] = layer;
            }

            return cadLayers;
        }

        /// <summary>
        /// Duplicates the specified source cad.
        /// </summary>
        /// <param name="srcCad">The source cad.</param>
        public void Duplicate(CadControl srcCad)
        {
            // Copies display settings and then shares, not copies, the entity list, layer table
            // and core parameters with srcCad, so later edits through either control reach both.
            // m_CanDraw is cleared so the next draw refits the view to this control's size.
            if (srcCad == null) return;

            this.BackgroundColor = srcCad.BackgroundColor;
            this.SelectionColor = srcCad.SelectionColor;
            this.SelectionLineWidth = srcCad.SelectionLineWidth;
            this.ScaleLineColor = srcCad.ScaleLineColor;
            this.AzimuthLineColor = srcCad.AzimuthLineColor;
            this.ZoomPadColorNormal = srcCad.ZoomPadColorNormal;
            this.ZoomPadColorSelected = srcCad.ZoomPadColorSelected;
            this.ShowPointName = srcCad.ShowPointName;
            this.PointNameFontSize = srcCad.PointNameFontSize;
            this.DistanceUnit = srcCad.DistanceUnit;

            this.m_CanDraw = false;
            this.m_CadCenter = srcCad.m_CadCenter;
            this.m_PrevCadEntity = null;
            this.m_RedrawRequest = true;

            this.m_System2XResolution = srcCad.m_System2XResolution;
            this.m_MarginAt100 = srcCad.m_MarginAt100;

            this.DisplayRate = srcCad.DisplayRate;
            this.ForceDrawPoint = srcCad.ForceDrawPoint;
            this.EnableHighResolution = srcCad.EnableHighResolution;

            this.m_EntityList = srcCad.m_EntityList;
            this.m_LayerDictionary = srcCad.m_LayerDictionary;
            this.m_CadCoreParameter = srcCad.m_CadCoreParameter;

            UpdateScreen(true);
        }

        /// <summary>
        /// Gets the entity list.
        /// </summary>
        /// <returns>List&lt;CadEntity&gt;.</returns>
        public List<CadEntity> GetEntityList()
        {
            return this.m_EntityList;
        }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        /// <returns>List&lt;CadEntity&gt;.</returns>
        public List<CadEntity> GetEntities()
        {
            // Returns the visible entities on visible layers in list order, or null when there are
            // none.
            List<CadEntity> entities = null;
            var entityList = this.GetEntityList();
            if (entityList != null)
            {
                List<CadLayer> layers = null;
                var cadLayers = this.GetCadLayers();
                if (cadLayers != null)
                {
                    foreach (var item in cadLayers)
                    {
                        if (item.Visible)
                        {
                            layers = layers ?? new List<CadLayer>();
                            layers.Add(item);
                        }
                    }
                }

                foreach (CadEntity entity in entityList)
                {
                    // An entity whose layer is missing from the table is left out, as are entities
                    // on hidden layers.
                    if (layers != null && layers.Find(input => input.Name == entity.Layer) != null && entity.Vsible)
                    {
                        if (entities == null) entities = new List<CadEntity>();
                        entities.Add(entity);
                    }
                }
            }
            return entities;
        }

        // 화면에 출력되는 영역에 적당하게 Point의 크기를 설정함
        // 기본 Symbol의 크기는 1.0 이므로 Point 크기의 약 1% 되도록
        public void AdjustPointSize()
        {
            double maxWidth = Math.Max(m_CadCoreParameter.EntitiesExtents.GetWidth(), m_CadCoreParameter.EntitiesExtents.GetHeight());

            // An empty drawing has no size to scale from.
            if (maxWidth == 0) return;
            double defIconSize = maxWidth / 100;
            //ZoolIn이나 Out등을 하면서 너무 자주 Point의 크기가 변경되면 문제가 있어서
            //10% 이상 차이가 나지 않으면 크기를 계산하지 않도록
            if (Math.Abs((this.m_CadCoreParameter.PointSize - defIconSize) / this.m_CadCoreParameter.PointSize) > 0.1)
            {
                // Example: extents 500 wide give a target of 5. A current size of 4 differs by 25
                // percent and is replaced; 4.8 differs by about 4 percent and is kept. After a
                // change the rate is recomputed and every entity is marked for reconversion.
                m_CadCoreParameter.PointSize = defIconSize;
                CalculateIntRate();
                this.ResetIntegerlized();
            }
        }

        /// <summary>
        /// margin = 0
        /// </summary>
        /// <param name="percent"></param>
        public void SetExtentMargin(int percent)
        {
            // Values outside 0 to 99 are ignored; 100 would leave no area for ZoomExtent to fit
            // into.
            if (percent >= 0 && percent <= 99)
            {
                m_MarginAt100 = percent;
            }
        }

        /// <summary>
        /// Constructs this instance.
        /// </summary>
        public CadControl()
        {
            InitializeEngine();
        }

        /// <summary>
        /// Initializes the engine.
        /// </summary>
        private void InitializeEngine()
        {
            // Defaults for an empty drawing: zoom 100 with no scale, drawing disabled until
            // ZoomExtent succeeds, and a single layer named 0.
            this.m_EntityList = new List<CadEntity>();
            this.m_CadCoreParameter = new CadCoreParameter();
            this.m_CanDraw = false;
            this.m_CadCenter = new IntCoordinate(0, 0);
            this.m_CurrentZoom = CadControl.DefaultScale;
            this.m_CurrentBulge = 0.0;
            this.m_MarginAt100 = 0;
            this.m_CadScale = 0;
            this.m_RedrawRequest = true;

            this.PointNameFontSize = 10;
            this.ShowPointName = true;
            this.BackgroundColor = Color.White;
            this.SelectionColor = Color.LawnGreen;
            this.SelectionLineWidth = (int)CadControl.LineWidth.Bold;
            this.ScaleLineColor = Color.Blue;
            this.AzimuthLineColor = Color.Blue;
            this.ZoomPadColorNormal = Color.Gray;
            this.ZoomPadColorSelected = Color.Orange;
            this.DisplayRate = CadControl.DefaultScale;
            this.m_CadPen = new CadPen();
            this.ForceDrawPoint = true;
            this.EnableHighResolution = false;

            // Load Default Image
            this.m_DefaultPointSymbol = AppResources.GetImage(DrawableType.Icon_CoordBase);

            // Line-style patterns that _Draw picks by the entity's LineStyle value minus one.
            m_Lines = new uint[9];
            this.m_Lines[0] = 0xffffffff;
            this.m_Lines[1] = 0xfbe4fbe4;
            this.m_Lines[2] = 0xffccffcc;
            this.m_Lines[3] = 0xfafafafa;
            this.m_Lines[4] = 0xfcfcfcfc;
            this.m_Lines[5] = 0xffeaffea;
            this.m_Lines[6] = 0xaaaaaaaa;
            this.m_Lines[7] = 0xeeeeeeee;
            this.m_Lines[8] = 0xffff8e38;

            this.m_LayerDictionary = new Dictionary<string, CadLayer>();
            CadLayer cadLayer = new CadLayer("0", (int)CadControl.BaseColor.White,
                CadEntity.LineStyle.SOLID, true);
            this.m_LayerDictionary.Add("0", cadLayer);
        }

        // Common Entity Initialize
        private void InitializeEntity(CadEntity entity)
        {
            // Prepares an entity for drawing: bulge parameters for arcs, precalculation for
            // clothoids, and its share of the extents. Integer values are left for later by
            // clearing Integerlized.
            switch (entity.Type)
            {
                case CadEntity.EntityType.Line:
                    CadLineEntity CadLineEntity = (CadLineEntity)entity;
                    if (CadLineEntity.Bulge != 0.0f) CadLineEntity.BulgeParameter = new BulgeParameter();
                    break;
                case CadEntity.EntityType.Vertex:
                    CadVertexEntity CadVertexEntity = (CadVertexEntity)entity;
                    // A vertex gets an arc only when it follows another vertex with a non-zero
                    // bulge. The arc runs from that vertex to this one, so a bulge belongs to the
                    // segment leaving the vertex that carries it.
                    if (m_PrevCadEntity == null || m_PrevCadEntity.Type != CadEntity.EntityType.Vertex || m_CurrentBulge == 0.0f)
                        CadVertexEntity.BulgeParameter = null;
                    else
                    {
                        CadVertexEntity.BulgeParameter = new BulgeParameter();
                        CadVertexEntity.SetExtents(BulgeParameter.CalculateExtents(((CadVertexEntity)m_PrevCadEntity).Location, CadVertexEntity.Location, m_CurrentBulge));
                    }
                    // Kept for the next vertex, which reads it as the bulge of its incoming
                    // segment.
                    m_CurrentBulge = CadVertexEntity.Bulge;
                    break;
                case CadEntity.EntityType.Clothoid:
                    ((CadClothoidEntity)entity).ClothoidPreCalc();
                    break;
            }

            // 도면의 크기를 변경하여 원래의 크기대로 되돌리기 위한 extents를 추가한다.
            AddExtents(entity);

            // _Draw converts the entity to integer units before first using it.
            entity.Integerlized = false;
        }


        //! Entity에 INT를 다시 설정한다 ( to integer function )
        public void Integerlize()
        {
            // Converts every entity in list order with its predecessor, so vertex arcs see the
            // vertex before them.
            CadEntity prevEntity = null;
            for (int i = 0; i < m_EntityList.Count; i++)
            {
                CadEntity entity = this.m_EntityList[i];
                Integerlize(prevEntity, entity);
                prevEntity = entity;
            }
        }

        //! Entity에 INT를 다시 설정한다 ( to integer function )
        private void Integerlize(CadEntity prevEntity, CadEntity entity)
        {
            // Points, lines, vertices, clothoids, text and icons are placed with the display-scale
            // conversion, so their north values are stretched by DisplayRate; circle centers,
            // radii and text heights are not.
            switch (entity.Type)
            {
                case CadEntity.EntityType.Point:
                    CadPointEntity cadPointEntity = (CadPointEntity)entity;
                    cadPointEntity.IntLocation = this.ToInteger_WithDisplayScale(cadPointEntity.Location);
                    break;
                case CadEntity.EntityType.Line:
                    CadLineEntity cadLineEntity = (CadLineEntity)entity;
                    cadLineEntity.IntLocationStart = this.ToInteger_WithDisplayScale(cadLineEntity.LocationStart);
                    cadLineEntity.IntLocationEnd = this.ToInteger_WithDisplayScale(cadLineEntity.LocationEnd);
                    if (cadLineEntity.Bulge != 0.0f) CalculateBulge(cadLineEntity.IntLocationStart, cadLineEntity.IntLocationEnd, cadLineEntity.Bulge, cadLineEntity.BulgeParameter);
                    break;
                case CadEntity.EntityType.Vertex:
                    CadVertexEntity cadVertexEntity = (CadVertexEntity)entity;
                    cadVertexEntity.IntLocation = this.ToInteger_WithDisplayScale(cadVertexEntity.Location);
                    // The arc uses m_CurrentBulge, left by the previous vertex, and prevEntity
                    // must be that vertex.
                    if (cadVertexEntity.BulgeParameter != null)
                        CalculateBulge(((CadVertexEntity)prevEntity).IntLocation, cadVertexEntity.IntLocation, m_CurrentBulge, cadVertexEntity.BulgeParameter);
                    m_CurrentBulge = cadVertexEntity.Bulge;
                    break;
                case CadEntity.EntityType.Circle:
                    CadCircleEntity cadCircleEntity = (CadCircleEntity)entity;
                    cadCircleEntity.m_IntLocation = ToInteger(cadCircleEntity.Location);
                    cadCircleEntity.m_IntRadius = ToInteger(cadCircleEntity.Radius);
                    // Integer bounding box of the circle, used for culling in _Draw and for
                    // selection.
                    cadCircleEntity.m_IntXMin = cadCircleEntity.m_IntLocation.X - cadCircleEntity.m_IntRadius;
                    cadCircleEntity.m_IntXMax = cadCircleEntity.m_IntLocation.X + cadCircleEntity.m_IntRadius;
                    cadCircleEntity.m_IntYMin = cadCircleEntity.m_IntLocation.Y - cadCircleEntity.m_IntRadius;
                    cadCircleEntity.m_IntYMax = cadCircleEntity.m_IntLocation.Y + cadCircleEntity.m_IntRadius;
                    break;
                case CadEntity.EntityType.Clothoid:
                    CadClothoidEntity clothoidEntity = (CadClothoidEntity)entity;
                    clothoidEntity.m_IntStartPos = ToInteger_WithDisplayScale(clothoidEntity.m_Start);
                    clothoidEntity.m_IntEndPos = ToInteger_WithDisplayScale(clothoidEntity.m_End);
                    break;
                case CadEntity.EntityType.Text:
                    CadTextEntity cadTextEntity = (CadTextEntity)entity;
                    cadTextEntity.IntLocation = ToInteger_WithDisplayScale(cadTextEntity.Location);
                    cadTextEntity.IntHeight = ToInteger(cadTextEntity.Height);
                    break;
                case CadEntity.EntityType.Icon:
                    CadIconEntity cadIconEntity = (CadIconEntity)entity;
                    cadIconEntity.IntLocation = ToInteger_WithDisplayScale(cadIconEntity.Location);
                    break;
                case CadEntity.EntityType.Iamge:
                    CadImageEntity cadImageEntity = (CadImageEntity)entity;
                    cadImageEntity.IntLocationStart = ToInteger_WithDisplayScale(cadImageEntity.LocationStart);
                    cadImageEntity.IntLocationEnd = ToInteger_WithDisplayScale(cadImageEntity.LocationEnd);
                    break;
            }
            entity.Integerlized = true;    //! Must Set to the TRUE Below All Steps.
        }


        /// <summary>
        /// Sets the size of the bitmap.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private void SetBitmapSize(int width, int height)
        {
            // The rotated size swaps width and height for 90 and 270 degrees so view math works in
            // the unrotated frame; the search margin is reset to 5 logical pixels.
            m_DrawingWidth = width;
            m_DrawingHeight = height;

            switch (CurrentRotation)
            {
                case CadControl.Rotation.R0:
                case CadControl.Rotation.R180:
                    m_RotateBitmapSize = new Size(width, height);
                    break;
                case CadControl.Rotation.R90:
                case CadControl.Rotation.R270:
                    m_RotateBitmapSize = new Size(height, width);
                    break;
            }
            m_SearchPointMargin = ConvertToDeviceLength(5, true);
        }

        /// <summary>
        /// Adds the extents.
        /// </summary>
        /// <param name="entity">The entity.</param>
        private void AddExtents(CadEntity entity)
        {
            // Every visible entity grows EntitiesExtents, and those on visible layers also grow
            // EntitiesViewExtents, which drives fitting and the integer origin. Any exception is
            // swallowed; an entity on an unregistered layer throws at the lookup, before any
            // extents change, so it is not counted.
            try
            {
                CadLayer cadLayer = this.m_LayerDictionary[entity.Layer];
                Extents extents = entity.GetExtents();
                if (extents != null && entity.Vsible)
                    this.m_CadCoreParameter.EntitiesExtents += extents;

                if (cadLayer.Visible && entity.Vsible)
                {
                    Extents viewExtents = entity.GetExtents();
                    if (viewExtents != null) this.m_CadCoreParameter.EntitiesViewExtents += viewExtents;
                }
                this.m_CadCoreParameter.SetExtents = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the current viewport.
        /// </summary>
        /// <returns>CadPortViewport.</returns>
        private IntViewPort IntGetCurrentViewport()
        {
            // Builds the visible area in integer units around m_CadCenter, where each pixel spans
            // m_CadScale × 100 / m_CurrentZoom units. Example: scale 2000 at zoom 200 gives 1000
            // units per pixel, so a 500 pixel wide area spans 501,000 units. Before the first fit
            // the viewport is all zeros.
            IntViewPort vp = new IntViewPort();

            if (!m_CanDraw)
            {
                vp.Min.X = vp.Min.Y = vp.Max.X = vp.Max.Y = 0;
                return vp;
            }

            // One extra pixel on each axis keeps the last row and column inside the viewport.
            Size size = ConvertRotateIntSize(new Size(m_DrawingWidth + 1, m_DrawingHeight + 1));
            int calcZoom = (m_CadScale * CadControl.DefaultScale) / m_CurrentZoom;

            vp.Min.X = m_CadCenter.X - calcZoom * size.Width / 2;
            vp.Min.Y = m_CadCenter.Y - calcZoom * size.Height / 2;

            vp.Max.X = vp.Min.X + calcZoom * size.Width - 1;
            vp.Max.Y = vp.Min.Y + calcZoom * size.Height - 1;

            return vp;
        }

        /// <summary>
        /// Determines whether [is rect overlapped] [the specified vp dest].
        /// </summary>
        /// <param name="vpDest">The vp dest.</param>
        /// <param name="vpBase">The vp base.</param>
        /// <returns>ResultOverlap.</returns>
        private static ResultOverlap IsRectOverlapped(IntViewPort vpDest, IntViewPort vpBase)
        {
            // Classifies dest against base by counting corners. All four dest corners inside base
            // means contained; with none, base corners are counted inside dest. With no corners
            // inside either way, the rectangles still overlap when they cross like a plus sign,
            // one wider and the other taller; otherwise they are separated. Any partial count
            // means overlap. Both need Min at or below Max.
            int pointOnCount = 0;
            //1)
            pointOnCount += (IsPointInRect(vpDest.Min, vpBase) ? 1 : 0);
            pointOnCount += (IsPointInRect(vpDest.Max, vpBase) ? 1 : 0);
            pointOnCount += (IsPointInRect(new IntCoordinate(vpDest.Min.X, vpDest.Max.Y), vpBase) ? 1 : 0);
            pointOnCount += (IsPointInRect(new IntCoordinate(vpDest.Max.X, vpDest.Min.Y), vpBase) ? 1 : 0);

            if (pointOnCount == 4) return ResultOverlap.DestIncludedInBase;

            //2)
            if (pointOnCount == 0)
            {
                pointOnCount += (IsPointInRect(vpBase.Min, vpDest) ? 1 : 0);
                pointOnCount += (IsPointInRect(vpBase.Max, vpDest) ? 1 : 0);
                pointOnCount += (IsPointInRect(new IntCoordinate(vpBase.Min.X, vpBase.Max.Y), vpDest) ? 1 : 0);
                pointOnCount += (IsPointInRect(new IntCoordinate(vpBase.Max.X, vpBase.Min.Y), vpDest) ? 1 : 0);

                if (pointOnCount == 4) return ResultOverlap.BaseIncludedInDest;

                if (pointOnCount == 0)
                {
                    // Example: dest X 2 to 8, Y 0 to 10 and base X 0 to 10, Y 4 to 6 have no
                    // corners inside each other but cross, so they overlap.
                    if ((vpDest.Min.X >= vpBase.Min.X && vpDest.Max.X <= vpBase.Max.X && vpDest.Min.Y <= vpBase.Min.Y && vpDest.Max.Y >= vpBase.Max.Y)
                    || (vpBase.Min.X >= vpDest.Min.X && vpBase.Max.X <= vpDest.Max.X && vpBase.Min.Y <= vpDest.Min.Y && vpBase.Max.Y >= vpDest.Max.Y))
                        return ResultOverlap.Overlapped;

                    return ResultOverlap.Separated;
                }
                return ResultOverlap.Overlapped;
            }

            return ResultOverlap.Overlapped;
        }
        //
        /// <summary>
        /// Searches the entity.
        /// </summary>
        /// <param name="sel">The sel.</param>
        /// <param name="searchArea">The search area.</param>
        /// <param name="cadEntityList">The cad entity list.</param>
        /// <returns>List&lt;CadEntity&gt;.</returns>
        private void AddToSelectionList(IntCoordinate sel, IntViewPort searchArea, List<CadEntity> cadEntityList)
        {
            // Walks the entity list once. Lines, polylines, circles, clothoids and text go
            // straight into the result in list order; points and icons are held back, points
            // sorted by FindAndSort, and both appended after the rest. Entities on hidden layers
            // are skipped, and an unregistered layer throws at the dictionary lookup.
            List<CadEntity> cadPointEntityList = new List<CadEntity>();
            List<CadEntity> cadIconEntityList = new List<CadEntity>();

            CadEntity prevEntity = null;
            CadPolylineEntity prevPLEntity = null;

            List<CadEntity>.Enumerator enumerator = this.m_EntityList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // retry lets the non-vertex entity reached while skipping a polyline's remaining
                // vertices be tested in the same pass instead of being passed over by the outer
                // MoveNext.
                bool retry;
                CadEntity item = enumerator.Current;
                do
                {
                    retry = false;
                    if (item == null) break;
                    CadLayer layer = this.m_LayerDictionary[item.Layer];
                    // continue in a do-while jumps to the loop test, and retry is false here, so
                    // the item is skipped.
                    if (!layer.Visible) continue;

                    switch (item.Type)
                    {
                        case CadEntity.EntityType.Point:
                            CadPointEntity cadPointEntity = (CadPointEntity)item;
                            if (IsPointInRect(cadPointEntity.IntLocation, searchArea)) cadPointEntityList.Add(cadPointEntity);
                            break;
                        case CadEntity.EntityType.Line:
                            CadLineEntity cadLineEntity = (CadLineEntity)item;
                            if (cadLineEntity.BulgeParameter != null)
                            {
                                // Arcs are first tested by their bounding box; only a partial
                                // overlap needs the finer chord-by-chord test.
                                switch (IsRectOverlapped(new IntViewPort(cadLineEntity.BulgeParameter.Min, cadLineEntity.BulgeParameter.Max), searchArea))
                                {
                                    case ResultOverlap.DestIncludedInBase:
                                        cadEntityList.Add(item);
                                        break;
                                    case ResultOverlap.Separated:
                                        break;
                                    case ResultOverlap.BaseIncludedInDest:
                                    case ResultOverlap.Overlapped:
                                        if (CheckBulgeInArea(cadLineEntity.IntLocationStart, cadLineEntity.IntLocationEnd, cadLineEntity.BulgeParameter, searchArea))
                                            cadEntityList.Add(item);
                                        break;
                                }
                            }
                            else
                            {
                                switch (IsRectOverlapped(new IntViewPort(cadLineEntity.IntLocationStart, cadLineEntity.IntLocationEnd), searchArea))
                                {
                                    case ResultOverlap.DestIncludedInBase:
                                        cadEntityList.Add(item);
                                        break;
                                    case ResultOverlap.Separated:
                                        break;
                                    case ResultOverlap.BaseIncludedInDest:
                                    case ResultOverlap.Overlapped:
                                        // ClippingLine with false only classifies; the entity's
                                        // stored points stay unchanged.
                                        if (ClippingLine(ref cadLineEntity.IntLocationStart, ref cadLineEntity.IntLocationEnd,
                                            searchArea, false) != ClippingResult.OutOfArea)
                                            cadEntityList.Add(item);
                                        break;
                                }
                            }
                            break;
                        case CadEntity.EntityType.Polyline:
                            // Remembered so a hit on any of its following vertices selects the
                            // polyline itself.
                            prevPLEntity = (CadPolylineEntity)item;
                            break;
                        case CadEntity.EntityType.Vertex:
                            bool bIntersect = false;
                            CadVertexEntity vertexEntity = (CadVertexEntity)item;
                            // The first vertex after a polyline has no incoming segment to test;
                            // each later vertex tests the segment from the vertex before it.
                            if (prevEntity.Type == CadEntity.EntityType.Polyline)
                            {
                                // First Vertex
                            }
                            else if (prevEntity.Type == CadEntity.EntityType.Vertex && ((CadVertexEntity)item).BulgeParameter != null)
                            {
                                BulgeParameter bulgeParameter = ((CadVertexEntity)item).BulgeParameter;
                                // Bulge Exists
                                switch (IsRectOverlapped(new IntViewPort(bulgeParameter.Min, bulgeParameter.Max), searchArea))
                                {
                                    case ResultOverlap.DestIncludedInBase:
                                        //내부에 있음
                                        bIntersect = true;
                                        break;
                                    case ResultOverlap.Separated:
                                        break;
                                    case ResultOverlap.BaseIncludedInDest:
                                    case ResultOverlap.Overlapped:
                                        //걸침
                                        if (CheckBulgeInArea(((CadVertexEntity)prevEntity).IntLocation, vertexEntity.IntLocation,
                                            vertexEntity.BulgeParameter, searchArea))
                                            bIntersect = true;
                                        break;
                                }
                            }
                            else
                            {
                                // No Bulge
                                switch (IsRectOverlapped(new IntViewPort(((CadVertexEntity)prevEntity).IntLocation, vertexEntity.IntLocation), searchArea))
                                {
                                    case ResultOverlap.DestIncludedInBase:
                                        //내부에 있음
                                        bIntersect = true;
                                        break;
                                    case ResultOverlap.Separated:
                                        break;
                                    case ResultOverlap.BaseIncludedInDest:
                                    case ResultOverlap.Overlapped:
                                        //걸침
                                        if (ClippingLine(ref ((CadVertexEntity)prevEntity).IntLocation, ref vertexEntity.IntLocation,
                                            searchArea, false) != ClippingResult.OutOfArea)
                                            bIntersect = true;
                                        break;
                                }
                            }

                            if (bIntersect)
                            {
                                // One hit selects the polyline once and its remaining vertices are
                                // skipped. At the end of the list the enumerator's Current becomes
                                // null, which stops the skip loop, and the null check then ends
                                // the retry.
                                cadEntityList.Add(prevPLEntity); //Must Add Ploy Line
                                //Skip if Vertex Entity.
                                while (enumerator.Current != null && enumerator.Current.Type == CadEntity.EntityType.Vertex)
                                {
                                    enumerator.MoveNext();
                                    item = enumerator.Current;
                                }
                                retry = true;
                                continue;
                            }
                            break;
                        case CadEntity.EntityType.Circle:
                            CadCircleEntity cirCadEnt = (CadCircleEntity)item;
                            switch (IsRectOverlapped(new IntViewPort(new IntCoordinate(cirCadEnt.m_IntXMin, cirCadEnt.m_IntYMin), new IntCoordinate(cirCadEnt.m_IntXMax, cirCadEnt.m_IntYMax)), searchArea))
                            {
                                case ResultOverlap.DestIncludedInBase:
                                    cadEntityList.Add(item);
                                    break;
                                case ResultOverlap.Separated:
                                    break;
                                case ResultOverlap.BaseIncludedInDest:
                                case ResultOverlap.Overlapped:
                                    if (CheckCircleInArea(cirCadEnt, searchArea))
                                        cadEntityList.Add(item);
                                    break;
                            }
                            break;
                        case CadEntity.EntityType.Clothoid:
                            CadClothoidEntity clothoidCadEnt = (CadClothoidEntity)item;
                            switch (IsRectOverlapped(new IntViewPort(clothoidCadEnt.m_IntStartPos, clothoidCadEnt.m_IntEndPos),
                                     searchArea))
                            {
                                case ResultOverlap.DestIncludedInBase:
                                    cadEntityList.Add(item);
                                    break;
                                case ResultOverlap.Separated:
                                    break;
                                case ResultOverlap.BaseIncludedInDest:
                                case ResultOverlap.Overlapped:
                                    if (CheckClothoidInArea(clothoidCadEnt, searchArea))
                                        cadEntityList.Add(item);
                                    break;
                            }
                            break;
                        case CadEntity.EntityType.Text:
                            if (IsPointInRect(((CadTextEntity)item).IntLocation, searchArea)) cadEntityList.Add(item);
                            break;
                        case CadEntity.EntityType.Icon:
                            CadIconEntity uadIconEng = (CadIconEntity)item;
                            IntCoordinate iCenter;
                            // OffsetPoint icons are tested at their drawn position: the location
                            // is moved on screen by the offset in logical lengths and converted
                            // back to integer units.
                            if (uadIconEng.SearchBound == CadEntity.SearchBound.OffsetPoint)
                            {
                                Point cPoint = CoordinateToDevice(uadIconEng.Location);
                                cPoint.X += ConvertToDeviceLength(uadIconEng.Offset.Width, false);
                                cPoint.Y += ConvertToDeviceLength(uadIconEng.Offset.Height, false);
                                Coordinate cCenter = DeviceToCoordinate(cPoint);
                                iCenter = ToInteger_WithDisplayScale(cCenter);
                            }
                            else
                            {
                                iCenter = uadIconEng.IntLocation;
                            }

                            if (IsPointInRect(iCenter, searchArea)) cadIconEntityList.Add(item);
                            break;
                    }
                } while (retry);

                // Hidden-layer entities also become the predecessor, so a vertex after a hidden
                // one still finds the vertex before it.
                prevEntity = item;
            }

            // 먼저 찾은 Point Entity를 앞쪽으로 정렬시킴.
            List<CadPointEntity> sortIconEntityList = FindAndSort(sel, cadPointEntityList);
            if (sortIconEntityList != null)
                cadEntityList.AddRange(sortIconEntityList);

            //Icon Entityies
            if (cadIconEntityList != null)
                cadEntityList.AddRange(cadIconEntityList);
        }

        // sel 좌표를 기준으로 가장 가까운 poing를 찾는다.
        private static CadEntity FindNearPoint(IntCoordinate sel, List<CadEntity> cadPointEntityList)
        {
            // Returns the point or icon entity nearest to sel, the first one on ties, or null when
            // the list holds no point or icon.
            List<FindNearPointData> fnpd = new List<FindNearPointData>();
            double minLength = double.MaxValue;
            foreach (CadEntity item in cadPointEntityList)
            {
                IntCoordinate intLocation = new IntCoordinate();
                if (GetIntCoordinate(item, ref intLocation))
                {
                    double x = Math.Pow(sel.X - intLocation.X, 2);
                    double y = Math.Pow(sel.Y - intLocation.Y, 2);
                    double length = Math.Sqrt(x + y);
                    if (length < minLength) minLength = length;
                    FindNearPointData fndItem = new FindNearPointData(length, item);
                    fnpd.Add(fndItem);
                }

            }
            return fnpd.Find(input => input.Length == minLength)?.CadEntity;
        }

        /// <summary>
        /// Returns false for an entity that is neither a point nor an icon, leaving intLocation
        /// unchanged.
        /// </summary>
        private static bool GetIntCoordinate(CadEntity item, ref IntCoordinate intLocation)
        {
            CadPointEntity cadPointEntity = item as CadPointEntity;
            CadIconEntity cadIconEntity = item as CadIconEntity;
            if (cadPointEntity != null)
            {
                intLocation = cadPointEntity.IntLocation;
                return true;
            }
            else if (cadIconEntity != null)
            {
                intLocation = cadIconEntity.IntLocation;
                return true;
            }
            return false;
        }

        private class FindNearPointData
        {
            public FindNearPointData(double length, CadEntity cadEntity)
            {
                Length = length;
                CadEntity = cadEntity;
            }

            public double Length { get; private set; }
            public CadEntity CadEntity { get; private set; }
        }

        // sel 좌표를 기준으로 우선순위에 따라 가까이 있는 포인트를 찾는다.
        private static List<CadPointEntity> FindAndSort(IntCoordinate sel, List<CadEntity> cadEntityList)
        {
            // Orders points by layer: those on layers named CoordinateCP, then CoordinateIP,
            // CoordinateMid and CoordinateEM, then all others, each group nearest to sel first.
            // The input list is not changed; only the copy made by ConvertToCadPointEntity is
            // consumed.
            if (cadEntityList == null)
                return null;

            List<CadPointEntity> cadPointEntityList = ConvertToCadPointEntity(cadEntityList);
            List<CadPointEntity> sortCadPointEntityList = new List<CadPointEntity>();
            FindAndSortCore(sel, ref cadPointEntityList, ref sortCadPointEntityList, "CoordinateCP");
            FindAndSortCore(sel, ref cadPointEntityList, ref sortCadPointEntityList, "CoordinateIP");
            FindAndSortCore(sel, ref cadPointEntityList, ref sortCadPointEntityList, "CoordinateMid");
            FindAndSortCore(sel, ref cadPointEntityList, ref sortCadPointEntityList, "CoordinateEM");
            FindAndSortCore(sel, ref cadPointEntityList, ref sortCadPointEntityList, string.Empty);
            return sortCadPointEntityList;
        }

        private static List<CadPointEntity> ConvertToCadPointEntity(List<CadEntity> cadEntityList)
        {
            List<CadPointEntity> cadPointEntityList = new List<CadPointEntity>();
            foreach (CadEntity item in cadEntityList)
            {
                CadPointEntity entity = item as CadPointEntity;
                if (entity != null)
                    cadPointEntityList.Add(entity);
            }
            return cadPointEntityList;
        }

        private static void FindAndSortCore(IntCoordinate sel, ref List<CadPointEntity> cadPointEntityList,
            ref List<CadPointEntity> list, string layerName)
        {
            // With a layer name, moves that layer's points out of the working list into list,
            // nearest first. With an empty name, appends everything still in the working list,
            // nearest first, so the empty-name call must come last or other points are lost.
            if (!string.IsNullOrEmpty(layerName))
            {
                List<CadPointEntity> findCpList = cadPointEntityList.FindAll(input => input.Layer == layerName);
                if (findCpList != null)
                {
                    cadPointEntityList.RemoveAll(input => input.Layer == layerName);
                    SortIntCoordinate(sel, ref findCpList);
                    list.AddRange(findCpList);
                    return;
                }
            }
            else
            {
                if (cadPointEntityList != null)
                {
                    SortIntCoordinate(sel, ref cadPointEntityList);
                    list.AddRange(cadPointEntityList);
                }
            }
        }

        private static void SortIntCoordinate(IntCoordinate sel, ref List<CadPointEntity> cadPointEntityList)
        {
            cadPointEntityList.Sort(
                (CadPointEntity a, CadPointEntity b)
                =>
                {
                    double bLength = CalcIntCoordinateLength(sel, a);
                    double aLength = CalcIntCoordinateLength(sel, b);
                    // Sorting is ascending by distance to sel. Equal distances compare as 0, and
                    // ties come out in an unspecified order.
                    return bLength.CompareTo(aLength);
                });
        }

        /// <summary>
        /// Euclidean distance in integer units, so north distances include the DisplayRate stretch.
        /// </summary>
        private static double CalcIntCoordinateLength(IntCoordinate sel, CadPointEntity cadPointEntity)
        {
            double x = Math.Pow(sel.X - cadPointEntity.IntLocation.X, 2);
            double y = Math.Pow(sel.Y - cadPointEntity.IntLocation.Y, 2);
            return Math.Sqrt(x + y);
        }

        /// <summary>
        /// Marks a redraw and raises InvalidateCallback; the drawing itself waits for OnPaint.
        /// </summary>
        private void UpdateScreen(Boolean redraw)
        {
            m_RedrawRequest = redraw;
            Invalidate();
        }

        /// <summary>
        /// Maps a pixel in the unrotated drawing frame to the screen for the current rotation,
        /// using the logical size set by _Draw. Example: at R90 with a 480 wide area, (10, 20)
        /// becomes (460, 10).
        /// </summary>
        private Point ExchangeRotatedDevicePointToDrawDevicePoint(Point srcPoint)
        {
            Point dstPoint = new Point();
            switch (this.CurrentRotation)
            {
                case CadControl.Rotation.R0:
                    dstPoint = srcPoint;
                    break;
                case CadControl.Rotation.R90:
                    dstPoint.X = m_DrawingAreaSize.Width - srcPoint.Y;
                    dstPoint.Y = srcPoint.X;
                    break;
                case CadControl.Rotation.R180:
                    dstPoint.X = m_DrawingAreaSize.Width - srcPoint.X;
                    dstPoint.Y = m_DrawingAreaSize.Height - srcPoint.Y;
                    break;
                case CadControl.Rotation.R270:
                    dstPoint.X = srcPoint.Y;
                    dstPoint.Y = m_DrawingAreaSize.Height - srcPoint.X;
                    break;
            }
            return dstPoint;
        }

        /// <summary>
        /// Inverse of the mapping above, using the bitmap size. Example: at R90 with a 480 wide
        /// bitmap, (460, 10) becomes (10, 20). Any value outside the four rotations passes through
        /// unchanged.
        /// </summary>
        private Point ExchangeDevicePointToRotatedPoint(Point srcPoint)
        {
            Point dstPoint = new Point();
            switch (this.CurrentRotation)
            {
                case CadControl.Rotation.R0:
                default:
                    dstPoint = srcPoint;
                    break;
                case CadControl.Rotation.R90:
                    dstPoint.X = srcPoint.Y;
                    dstPoint.Y = m_Bitmap.Width - srcPoint.X;
                    break;
                case CadControl.Rotation.R180:
                    dstPoint.X = m_Bitmap.Width - srcPoint.X;
                    dstPoint.Y = m_Bitmap.Height - srcPoint.Y;
                    break;
                case CadControl.Rotation.R270:
                    dstPoint.X = m_Bitmap.Height - srcPoint.Y;
                    dstPoint.Y = srcPoint.X;
                    break;
            }
            return dstPoint;
        }

        /// <summary>
        /// Swaps width and height for 90 and 270 degrees, where the drawing's axes lie across the
        /// screen.
        /// </summary>
        private Size ConvertRotateIntSize(Size srcSize)
        {
            if ((CurrentRotation == CadControl.Rotation.R0)
                || (CurrentRotation == CadControl.Rotation.R180))
                return srcSize;
            else
                return new Size(srcSize.Height, srcSize.Width);
        }

        private Size ConvertRotateIntSize(int width, int height)
        {
            return ConvertRotateIntSize(new Size(width, height));
        }

        #endregion


        #region private methods

        //! Set the extent and the center for to_integer functions.
        public void CalculateIntRate()
        {
            // Sets the integer rate so the larger side of the visible-layer extents spans
            // 1,000,000 units, and stores both extents' centers as origins. Example: extents 250
            // by 100 give 4000 per unit, so a point 12.5 north of the view center gets Y 50,000.
            // With no visible extents the rate becomes DefaultIntRate and the centers stay as they
            // were.
            double diffMax = Math.Max(this.m_CadCoreParameter.EntitiesViewExtents.GetWidth(), this.m_CadCoreParameter.EntitiesViewExtents.GetHeight());

            if (diffMax == 0) // Means No Entity Is Exists.
            {
                //멀리서 Pan을 실행한 상태에서 Zoom이 변경되면 문제가 있을 듯
                this.m_CadCoreParameter.ToIntRate = CadControl.DefaultIntRate;  //10000;
                return;
            }

            // Make all Dimension X and Y Integer
            this.m_CadCoreParameter.ToIntRate = 1000000f / diffMax;
            this.m_CadCoreParameter.ExtentsCenter = this.m_CadCoreParameter.EntitiesExtents.Center;
            this.m_CadCoreParameter.ExtentsViewCenter = this.m_CadCoreParameter.EntitiesViewExtents.Center;
        }



        /// <summary>
        /// Defines the <see cref="resetIntegerlized" />.
        /// </summary>
        private void ResetIntegerlized()
        {
            // Only marks entities; _Draw reconverts each one lazily. The predecessor is cleared as
            // well.
            m_PrevCadEntity = null;
            foreach (CadEntity entity in this.m_EntityList)
            {
                entity.Integerlized = false;
            }
        }

        /// <summary>
        /// Halves device lengths on a doubled-resolution system unless high resolution is on,
        /// undoing ConvertToDeviceLength with applyHighReso true.
        /// </summary>
        private int ConvertToLogicalLength(int devLen)
        {
            return (this.m_System2XResolution && !this.EnableHighResolution) ? devLen / 2 : devLen;
        }

        // 논리적인 Size를 실재 아날로그 Size로 환산
        // 예로 모니터 72 DPI, Point의 크기가 16일 경우
        // XPOffSet과 같은 값은 모니터 픽셀 단위로 넘어오지만 Point의 크기(16)의 예에서
        // 1/2인 8 픽셀 위치로 XPOffset의 값을 보정해야 함
        // 모니터가 해상도가 높아서 96 DPI일 경우에는 보정하지 않음.
        // 인수 applyHighReso 는 강제로 보정해야 할 경우 true를 사용하고, false이면 무조건 보정함.
        private int ConvertToDeviceLength(int logLen, Boolean applyHighReso)
        {
            // Example on a doubled-resolution system: 5 becomes 10 unless EnableHighResolution is
            // on and applyHighReso is true, in which case it stays 5. On other systems it always
            // stays 5.
            if (this.m_System2XResolution && (!this.EnableHighResolution || !applyHighReso))
                return logLen * 2;
            else
                return logLen;
        }


        // 위치 인수를 변경할 경우
        private int ChangeSizeX(int x)
        {
            return ConvertToDeviceLength(x, true);
        }

        private int ChangeSizeY(int y)
        {
            return ConvertToDeviceLength(y, true);
        }

        private int ChangeScale(int scale)
        {
            return ConvertToDeviceLength(scale, true);
        }

        // XPOffSet의 예에서 오프셋 값을 받아와 1/2 되지 않게 보정함
        // 시스템이 논리적 크기라는 가정하에서 2배 값으로 보정함
        private int ChangeLocationX(int x)
        {
            // A value of -1 is returned as is; every other value is converted.
            if (x != -1)
                x = ConvertToDeviceLength(x, true);
            return x;
        }

        // YPOffSet의 예에서 오프셋 값을 받아와 1/2 되지 않게 보정함
        // 시스템이 논리적 크기라는 가정하에서 2배 값으로 보정함
        private int ChangeLocationY(int y)
        {
            if (y != -1)
                y = ConvertToDeviceLength(y, true);
            return y;
        }

        #endregion
        #region [Draw Core]


        /// <summary>
        /// 1)Draw Point, Line, PL,.. Entities
        /// 2)Draw text Entites
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="bmp">The BMP.</param>
        private bool _Draw(CadGraphic gr)
        {
            // Clears gr to the background and draws in two passes, so names and text are drawn
            // over geometry: first geometry, symbols, icons and images, then point names and text.
            // Entities are converted to integer units on first use, with their predecessor for
            // vertex arcs. Returns false when PaintCancel is set; an unexpected entity order
            // throws to Redraw.
            if (gr == null)
                return false;

            using (SolidBrush sb = new SolidBrush(BackgroundColor))
            {
                Rectangle rect = new Rectangle(0, 0, gr.Width, gr.Height);
                gr.FillRectangle(sb, rect);

                if (m_CadCoreParameter.ToIntRate == 0.0f) CalculateIntRate();
                // ChangeScale doubles the units-per-pixel value on a doubled-resolution system
                // without high resolution, so geometry maps onto half as many pixels; the text
                // pass below uses the unconverted value.
                int dScale = ChangeScale(this.CalcDrawingScale(m_CurrentZoom));

                IntViewPort vp = IntGetCurrentViewport();

                CadEntity preEntity = null;
                // The logical size drives the rotation mapping; on a doubled-resolution system
                // without high resolution it is half the bitmap size.
                m_DrawingAreaSize = new Size(ConvertToLogicalLength(m_Bitmap.Width), ConvertToLogicalLength(m_Bitmap.Height));
                // One font is shared by every point name in the text pass instead of being created
                // per point.
                Font ft = new Font("Tahoma", PointNameFontSize, FontStyle.Regular);
                for (int i = 0; i < m_EntityList.Count; ++i)
                {
                    if (this.PaintCancel) { return false; }
                    CadEntity entity = m_EntityList[i];
                    if (!entity.Vsible)
                        continue;

                    // Conversion happens here on first use, after anything that cleared
                    // Integerlized.
                    if (!entity.Integerlized) Integerlize(preEntity, entity);

                    CadLayer layer = null;
                    // Entities on unregistered layers are skipped without becoming the
                    // predecessor.
                    try
                    {
                        layer = m_LayerDictionary[entity.Layer];
                    }
                    catch
                    {
                        layer = null;
                        continue;
                    }

                    // Hidden-layer entities still become the predecessor, so vertex chains stay
                    // intact.
                    if (!layer.Visible)
                    {
                        preEntity = entity;
                        continue;
                    }

                    // Vertices keep the pen color left by the entity before them, normally their
                    // polyline.
                    if (entity.Type != CadEntity.EntityType.Vertex)
                    {
                        if (entity.Selected)
                            m_CadPen.Color = this.SelectionColor;
                        else
                        {
                            // A color number of 0 takes the layer's color.
                            int index = (entity.ColorNumber == 0 ? layer.ColorNumber : entity.ColorNumber);
                            m_CadPen.Color = ColorNubmerToRGB(index);
                        }
                    }

                    if (entity.Type == CadEntity.EntityType.Line || entity.Type == CadEntity.EntityType.Polyline
                        || entity.Type == CadEntity.EntityType.Circle || entity.Type == CadEntity.EntityType.Clothoid)
                    {
                        // BYLAYER takes the layer's line style; the style's value minus one
                        // indexes m_Lines, which needs a value of at least 1.
                        CadEntity.LineStyle style = ((ICadLine)entity).GetLineStyle();
                        if (style == CadEntity.LineStyle.BYLAYER) style = layer.LineStyle;
                        m_CadPen.LineStyle = style;

                        if (entity.Selected)
                            m_CadPen.LineWidth = this.SelectionLineWidth;
                        else
                            m_CadPen.LineWidth = ((ICadLine)entity).GetLineWidth();

                        m_CadPen.LinePattern = m_Lines[(int)style - 1];
                    }

                    switch (entity.Type)
                    {
                        case CadEntity.EntityType.Point:
                            CadPointEntity cadPointEntity = (CadPointEntity)entity;
                            // Points outside the integer viewport are skipped before any drawing
                            // work.
                            if (cadPointEntity.IntLocation.X < vp.Min.X || cadPointEntity.IntLocation.X > vp.Max.X
                                || cadPointEntity.IntLocation.Y < vp.Min.Y || cadPointEntity.IntLocation.Y > vp.Max.Y)
                                break;

                            DrawPoint(gr, cadPointEntity, vp, dScale, layer, DrawPointMode.SymbolOnly, ft);
                            break;
                        case CadEntity.EntityType.Line:
                            CadLineEntity cadLine = (CadLineEntity)entity;
                            if (cadLine.BulgeParameter != null)
                                DrawBulge(gr, cadLine.IntLocationStart, cadLine.IntLocationEnd, cadLine.BulgeParameter,
                                    vp, dScale);
                            else
                                DrawLine(gr, cadLine.IntLocationStart, cadLine.IntLocationEnd, vp, dScale);
                            break;
                        case CadEntity.EntityType.Polyline:
                            CadPolylineEntity plEntity = (CadPolylineEntity)entity;
                            break;
                        case CadEntity.EntityType.Vertex:
                            CadVertexEntity vertexEntity = (CadVertexEntity)entity;
                            // A vertex must follow its polyline or another vertex; anything else
                            // throws, ending the draw with an error report from Redraw.
                            if (preEntity.Type == CadEntity.EntityType.Polyline)
                            {
                                //First Vertex
                            }
                            else if (preEntity.Type == CadEntity.EntityType.Vertex)
                            {
                                if (((CadVertexEntity)entity).BulgeParameter != null)
                                    DrawBulge(gr, ((CadVertexEntity)preEntity).IntLocation, vertexEntity.IntLocation,
                                        vertexEntity.BulgeParameter, vp, dScale);
                                else
                                    DrawLine(gr, ((CadVertexEntity)preEntity).IntLocation, vertexEntity.IntLocation, vp, dScale);
                            }
                            else
                                throw new Exception("Unexpected vertex entity existed");
                            break;
                        case CadEntity.EntityType.Circle:
                            CadCircleEntity cirEnt = (CadCircleEntity)entity;
                            // Circles whose bounding box misses the viewport are skipped.
                            if (cirEnt.m_IntXMin > vp.Max.X || cirEnt.m_IntXMax < vp.Min.X || cirEnt.m_IntYMin > vp.Max.Y || cirEnt.m_IntYMax < vp.Min.Y)
                                break;

                            IntCoordinate ori = new IntCoordinate();

                            if (dScale == 0) break;
                            // World Y grows upward and pixel Y downward, so Y is measured down
                            // from the viewport top.
                            ori.X = (cirEnt.m_IntLocation.X - vp.Min.X) / dScale;
                            ori.Y = (vp.Max.Y - cirEnt.m_IntLocation.Y) / dScale;

                            int radiusByPixel = 0;
                            // SameDrawSize keeps a fixed pixel radius at any zoom.
                            if (cirEnt.SameDrawSize == true)
                                radiusByPixel = cirEnt.FixedRadius;
                            else
                                radiusByPixel = cirEnt.m_IntRadius / dScale;

                            DrawCircle(gr, ori, radiusByPixel);
                            break;
                        case CadEntity.EntityType.Clothoid:
                            CadClothoidEntity clothEnt = (CadClothoidEntity)entity;
                            DrawClothoid(gr, clothEnt, vp, dScale);
                            break;
                        case CadEntity.EntityType.Icon:
                            CadIconEntity icEnt = (CadIconEntity)entity;
                            DrawIcon(gr, icEnt, vp, dScale);
                            break;
                        case CadEntity.EntityType.Iamge:
                            CadImageEntity bmEnt = (CadImageEntity)entity;
                            DrawBitmap(gr, bmEnt, vp, dScale);
                            break;
                    }
                    preEntity = entity;
                }

                //! TEXT
                dScale = CalcDrawingScale(m_CurrentZoom);
                for (int i = 0; i < m_EntityList.Count; ++i)
                {
                    if (this.PaintCancel) { return false; }
                    CadEntity entity = m_EntityList[i];
                    if (!entity.Vsible)
                        continue;

                    CadLayer layer = null;
                    try
                    {
                        layer = m_LayerDictionary[entity.Layer];
                    }
                    catch
                    {
                        layer = null;
                        continue;
                    }
                    if (!layer.Visible)
                        continue;

                    if (entity.Type != CadEntity.EntityType.Vertex)
                    {
                        if (entity.Selected)
                            m_CadPen.Color = this.SelectionColor;
                        else
                        {
                            int index = (entity.ColorNumber == 0 ? layer.ColorNumber : entity.ColorNumber);
                            m_CadPen.Color = ColorNubmerToRGB(index);
                        }
                    }

                    switch (entity.Type)
                    {
                        case CadEntity.EntityType.Point:
                            CadPointEntity cadPointEntity = (CadPointEntity)entity;
                            if (cadPointEntity.IntLocation.X < vp.Min.X || cadPointEntity.IntLocation.X > vp.Max.X
                                || cadPointEntity.IntLocation.Y < vp.Min.Y || cadPointEntity.IntLocation.Y > vp.Max.Y)
                                continue;
                            DrawPoint(gr, cadPointEntity, vp, dScale, layer, DrawPointMode.NameOnly, ft);
                            break;

                        case CadEntity.EntityType.Text:
                            CadTextEntity txEnt = (CadTextEntity)entity;
                            DrawText(gr, txEnt, vp, dScale);
                            break;
                    }
                }
                if (ft != null)
                {
                    ft.Dispose();
                    ft = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Draws the point.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="ptEnt">The pt ent.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="layer">The layer.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="ft">The ft.</param>
        private void DrawPoint(CadGraphic gr, CadPointEntity ptEnt, IntViewPort vp, int scale, CadLayer layer,
            DrawPointMode mode, Font ft = null)
        {
            // NOTE: take care to use single resource.
            if (gr == null)
                return;

            if (scale == 0)
                return;

            // A point is drawn when forced globally or by its layer, or when PointSize covers at
            // least one pixel at this scale. Example: 2000 integer units at 1500 units per pixel
            // draws; at 2500 it is skipped.
            if (this.ForceDrawPoint || layer.ForceDrawPoint || ToInteger(this.m_CadCoreParameter.PointSize) / scale >= 1)
            {
                Point location = this.GetLocation(ptEnt.IntLocation, vp, scale);

                if (mode == DrawPointMode.SymbolOnly || mode == DrawPointMode.SymbolName)
                {
                    BitmapFrame image = ptEnt.Symbol; //스플라인 중심점 symbol
                    if (image != null)
                    {
                        int width = (int)image.Width;
                        int height = (int)image.Height;
                        // The symbol is centered on the point.
                        Point offSet = new Point(location.X - width / 2, location.Y - height / 2);

                        gr.DrawIcon(image, offSet.X, offSet.Y);

                    }
                }
                if (mode == DrawPointMode.NameOnly || mode == DrawPointMode.SymbolName)
                {
                    if (ptEnt.Name != null && this.ShowPointName == true)
                    {
                        using (SolidBrush sb = new SolidBrush(m_CadPen.Color))
                        {
                            // Without a shared font a temporary one is created and disposed here.
                            if (ft == null)
                            {
                                using (ft = new Font("Tahoma", this.PointNameFontSize, FontStyle.Regular))
                                {
                                    gr.DrawString(ptEnt.Name, ft, sb,
                                    location.X + ConvertToDeviceLength(ptEnt.NameOffset.X, false),
                                    location.Y + ConvertToDeviceLength(ptEnt.NameOffset.Y, false));

                                }
                            }
                            else
                            {

                                gr.DrawString(ptEnt.Name, ft, sb,
                                    location.X + ConvertToDeviceLength(ptEnt.NameOffset.X, false),
                                    location.Y + ConvertToDeviceLength(ptEnt.NameOffset.Y, false));
                            }


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the bulge.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <param name="bm">The bm.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        private void DrawBulge(CadGraphic gr, IntCoordinate p1, IntCoordinate p2, BulgeParameter bm
            , IntViewPort vp, int scale)
        {
            // Arcs whose box misses the viewport are skipped. The arc is drawn as chords that
            // stray from it by at most half a pixel: each chord spans 2·acos((r − h)/r), h being
            // half a pixel in world units. Example: r 100 and a pixel of 0.5 give about 0.141
            // radians per chord, so a 90 degree arc needs 12; more than 1000 chords skips the arc.
            if (bm.Min.X > vp.Max.X || bm.Max.X < vp.Min.X || bm.Min.Y > vp.Max.Y || bm.Max.Y < vp.Min.Y) return;
            if (gr == null) return;

            double radius = bm.Radius;
            double internalAngle = 2 * Math.Acos((radius - 0.5f * (double)(ToDouble(scale))) / radius);
            int numLine = ((int)Math.Ceiling(Math.Abs(bm.InternalAngle) / internalAngle));
            if (numLine < 0 || numLine > 1000) return;
            // The total angle is then split evenly, and the last chord ends exactly at p2.
            internalAngle = bm.InternalAngle / numLine;

            double start = bm.Bearing;

            IntCoordinate prevPt = p1;

            for (int i = 0; i < numLine - 1; i++)
            {
                start += internalAngle;

                IntCoordinate midPt;
                // The radius is in world units, so each chord point is converted back to integer
                // units around the integer center; Sin gives X and Cos gives Y, so bearings are
                // measured from north.
                midPt.X = bm.Center.X + ToInteger(radius * Math.Sin(start));
                midPt.Y = bm.Center.Y + ToInteger(radius * Math.Cos(start));

                DrawLine(gr, prevPt, midPt, vp, scale);
                prevPt = midPt;
            }

            DrawLine(gr, prevPt, p2, vp, scale);
        }

        /// <summary>
        /// Draws the line.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        private void DrawLine(CadGraphic gr, IntCoordinate p1, IntCoordinate p2, IntViewPort vp, int scale)
        {
            //for Winmo5.0 Invalid parameter , because the value of scale is Zero!!
            if (scale == 0)
                return;
            if (gr == null)
                return;

            // Clips the segment to the viewport in integer units with slopes in 8-bit fixed point,
            // then draws it only if both ends lie inside. Example: (0, 0) to (100, 50) against
            // Min.X 20 gives slope 128 and a new start at (20, 10).
            if (p1.X > p2.X)
            {
                Swap(ref p1.X, ref p2.X);
                Swap(ref p1.Y, ref p2.Y);
            }

            int s;
            // Only a segment that crosses an edge is cut; one wholly outside stays outside and
            // fails the final check.
            if (p1.X < vp.Min.X && p2.X > vp.Min.X)
            {
                s = ((p2.Y - p1.Y) << 8) / (p2.X - p1.X);
                p1.X = vp.Min.X;
                p1.Y = p2.Y + ((s * (p1.X - p2.X)) >> 8);
            }
            if (p1.X < vp.Max.X && p2.X > vp.Max.X)
            {
                s = ((p2.Y - p1.Y) << 8) / (p2.X - p1.X);
                p2.X = vp.Max.X;
                p2.Y = p1.Y + ((s * (p2.X - p1.X)) >> 8);
            }

            // Endpoints are reordered by Y before the horizontal edges are handled.
            if (p1.Y > p2.Y)
            {
                Swap(ref p1.X, ref p2.X);
                Swap(ref p1.Y, ref p2.Y);
            }
            if (p1.Y < vp.Min.Y && p2.Y > vp.Min.Y)
            {
                s = ((p2.X - p1.X) << 8) / (p2.Y - p1.Y);
                p1.Y = vp.Min.Y;
                p1.X = p2.X + ((s * (p1.Y - p2.Y)) >> 8);
            }
            if (p1.Y < vp.Max.Y && p2.Y > vp.Max.Y)
            {
                s = ((p2.X - p1.X) << 8) / (p2.Y - p1.Y);
                p2.Y = vp.Max.Y;
                p2.X = p1.X + ((s * (p2.Y - p1.Y)) >> 8);
            }

            if (p1.X >= vp.Min.X && p1.X <= vp.Max.X &&
                p1.Y >= vp.Min.Y && p1.Y <= vp.Max.Y &&
                p2.X >= vp.Min.X && p2.X <= vp.Max.X &&
                p2.Y >= vp.Min.Y && p2.Y <= vp.Max.Y)
            {
                IntCoordinate o1;
                // Converted to pixels in the unrotated frame, Y measured down from the viewport
                // top.
                o1.X = (p1.X - vp.Min.X) / scale;
                o1.Y = (vp.Max.Y - p1.Y) / scale;
                IntCoordinate o2;
                o2.X = (p2.X - vp.Min.X) / scale;
                o2.Y = (vp.Max.Y - p2.Y) / scale;
                // One-pixel lines use the per-pixel routine so the pen's pattern applies; wider
                // lines go through GDI, where any non-solid style draws as a plain dash.
                if (m_CadPen.LineWidth == 1)
                    DrawLinePotion(gr, o1, o2);
                else
                {
                    using (Pen lnW = new Pen(m_CadPen.Color, m_CadPen.LineWidth))
                    {
                        if (m_CadPen.LineStyle != CadEntity.LineStyle.SOLID)
                            lnW.DashStyle = DashStyle.Dash;
                        Point p11 = this.ExchangeRotatedDevicePointToDrawDevicePoint(new Point(o1.X, o1.Y));
                        Point p21 = this.ExchangeRotatedDevicePointToDrawDevicePoint(new Point(o2.X, o2.Y));
                        gr.DrawLine(lnW, p11.X, p11.Y, p21.X, p21.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the circle.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="cent">The cent.</param>
        /// <param name="rad">The rad.</param>
        private void DrawCircle(CadGraphic gr, IntCoordinate cent, int rad)
        {
            // Draws a circle of radius rad pixels around cent with the midpoint circle algorithm,
            // plotting eight symmetric points per step. For a patterned pen the steps are counted
            // first, so each of the four quarters runs through the 32-bit pattern from its own
            // start.
            int half, i, err;

            if (rad < 1) return;
            bool[] lineMask = new bool[32];
            int p0, p1, p2, p3, p4, p5, p6, p7;
            int x1, y1, x2, y2, x3, y3, x4, y4;

            // A solid pattern turns every mask bit on and needs no counting.
            if (m_CadPen.LinePattern == 0xffffffff)
            {
                for (i = 0; i < 32; i++)
                    lineMask[i] = true;
                p0 = p1 = p2 = p3 = p4 = p5 = p6 = p7 = 0;
            }
            else
            {
                int pointCount;

                // lineMask[i] is true when bit i of the pen pattern is set.
                for (i = 0; i < 32; i++)
                    lineMask[i] = ((m_MaskPattern[i] & m_CadPen.LinePattern) != 0);

                pointCount = 0;
                for (i = 1, half = rad, err = 3 - (rad << 1); i < half || (i == half && rad != 2); i++)
                {
                    pointCount += (i < half) ? 2 : 1;
                    err = (err < 0) ? (err + i * 4 + 6) : (err + (i - half--) * 4 + 10);
                }
                // p0, p2, p4 and p6 count up from the start of each quarter, while p1, p3, p5 and
                // p7 count down from its end, where that quarter's mirrored points lie.
                p0 = 0;
                p2 = pointCount;
                p1 = p2 - 1;
                p4 = 2 * pointCount;
                p3 = p4 - 1;
                p6 = 3 * pointCount;
                p5 = p6 - 1;
                p7 = 4 * pointCount - 1;
            }

            for (i = 1, half = rad, err = 3 - (rad << 1); i < half || (i == half && rad != 2); i++)
            {
                // Indices wrap with & 31, so the 32-bit pattern repeats along the circle.
                DrawCircleDotToBitmap(gr, x1 = cent.X + i - 1, y1 = cent.Y - half, lineMask[p0++ & 31]);
                DrawCircleDotToBitmap(gr, x2 = cent.X + half - 1, y2 = cent.Y + i - 1, lineMask[p2++ & 31]);
                DrawCircleDotToBitmap(gr, x3 = cent.X - i, y3 = cent.Y + half - 1, lineMask[p4++ & 31]);
                DrawCircleDotToBitmap(gr, x4 = cent.X - half, y4 = cent.Y - i, lineMask[p6++ & 31]);
                if (i < half)
                {
                    DrawCircleDotToBitmap(gr, x2, y4, lineMask[p1-- & 31]);
                    DrawCircleDotToBitmap(gr, x1, y3, lineMask[p3-- & 31]);
                    DrawCircleDotToBitmap(gr, x4, y2, lineMask[p5-- & 31]);
                    DrawCircleDotToBitmap(gr, x3, y1, lineMask[p7-- & 31]);
                }
                err = (err < 0) ? (err + i * 4 + 6) : (err + (i - half--) * 4 + 10);
            }
        }

        /// <summary>
        /// Draws the clothoid.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="clEnt">The cl ent.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        private void DrawClothoid(CadGraphic gr, CadClothoidEntity clEnt, IntViewPort vp, int scale)
        {
            //vp의 절반값.
            double d000 = (double)(ToDouble((vp.Min.X / 2 + vp.Max.X / 2) - clEnt.m_IntStartPos.X));
            // d10 and d11 place the viewport center in a frame anchored at the clothoid start and
            // turned by m_Bearing. d12 is half the viewport diagonal, so d20 to d21 is the span on
            // the curve's axis that can be visible.
            double d001 = (double)(ToDouble((vp.Min.Y / 2 + vp.Max.Y / 2) - clEnt.m_IntStartPos.Y));
            double d01 = Math.Sqrt((d000 * d000) + (d001 * d001));
            double d02 = (d01 == 0) ? 0 : Math.Atan2(d000, d001);
            d02 -= clEnt.m_Bearing;

            double d10 = d01 * Math.Sin(d02);
            double d11 = d01 * Math.Cos(d02);

            d000 = (double)(ToDouble(vp.Max.X - vp.Min.X));
            d001 = (double)(ToDouble(vp.Max.Y - vp.Min.Y));
            double d12 = (Math.Sqrt((d000 * d000) + (d001 * d001)) / 2.0);
            double d20 = d10 - d12, d21 = d10 + d12;

            // The curve is skipped when that span misses the range from 0 to m_Dx, on the side
            // given by the sign of m_Radius.
            if ((clEnt.m_Radius > 0 && (d21 < 0 || d20 > clEnt.m_Dx))
                || (clEnt.m_Radius < 0 && (d20 > 0 || d21 < clEnt.m_Dx)))
                return;

            double defStep = (double)(ToDouble(scale));
            double s1 = 0, x1 = 0, y1 = 0, s2 = 0, x2 = 0, y2 = 0;
            // s1 and s2 are the curve lengths at the two ends of that span, with x and y their
            // offsets.
            clEnt.ClothoidCalcLength(d10 - d12, defStep, ref s1, ref x1, ref y1);
            clEnt.ClothoidCalcLength(d10 + d12, defStep, ref s2, ref x2, ref y2);

            double realy = Math.Min(x1, x2);
            if (Math.Max(x1, x2) < d20 || realy > d21) return;

            // Step length: bojuRadius scales m_Radius by (m_Length + m_OriginOffset) / (s2 +
            // m_OriginOffset), and bojuyeY is the chord of that radius whose sagitta is half a
            // pixel. Example: radius 100 and a pixel of 0.5 give a chord of about 14.1.
            double bojuRadius = clEnt.m_Radius * (clEnt.m_Length + clEnt.m_OriginOffset) / (s2 + clEnt.m_OriginOffset);
            double bojuyeX = bojuRadius - 0.5 * defStep;
            double bojuyeY = 2 * Math.Sqrt(Math.Abs((bojuRadius * bojuRadius) - (bojuyeX * bojuyeX)));

            double index = s1;
            IntCoordinate oldPt = ToInteger(clEnt.ClothodCalcRotation(x1, y1));
            do
            {
                index += bojuyeY;
                // The last step is clamped to s2 so the drawn part ends exactly there.
                if (index > s2) index = s2;

                clEnt.ClothoidCalcOffset(index, ref d000, ref d001);
                IntCoordinate curPt = ToInteger(clEnt.ClothodCalcRotation(d000, d001));
                DrawLine(gr, oldPt, curPt, vp, scale);
                oldPt = curPt;

            } while (index < s2);
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="txEnt">The tx ent.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        private void DrawText(CadGraphic gr, CadTextEntity txEnt, IntViewPort vp, int scale)
        {
            if (scale == 0)
                return;
            if (gr == null)
                return;
            if (txEnt == null)
                return;

            Point location = this.GetLocation(txEnt.IntLocation, vp, scale);

            if (txEnt.Text != null)
            {

                // Pixel height becomes font points for the device DPI; sizes outside 3 to 12
                // points fall back to 12. Example: 12 pixels at 96 DPI give 9 points.
                float siez = (float)(txEnt.IntHeight / scale / (gr.DpiY / 72.0));
                if (!(siez >= 3 && siez <= 12))
                {
                    siez = 12;
                }
                using (Font font = new Font("Tahoma", siez, FontStyle.Regular))
                {
                    // The measured text box is placed relative to the anchor point.
                    RectangleF rectF = GetTextLocation(gr.MeasureString(txEnt.Text, font).ToSize(), location, txEnt.Anchor);
                    using (SolidBrush sb = new SolidBrush(m_CadPen.Color))
                    {
                        gr.DrawString(txEnt.Text, font, sb, rectF.X, rectF.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the width of the text.
        /// </summary>
        /// <param name="strSize">Size of the string.</param>
        /// <param name="location">The location.</param>
        /// <param name="anchor">The anchor.</param>
        /// <returns>RectangleF.</returns>
        private static RectangleF GetTextLocation(Size strSize, Point location,
            CadTextEntity.AnchorPosition anchor)
        {
            // Left and bottom are the defaults for anchors not listed. Example: a 40 by 10 box at
            // (100, 50) with HCenter_VCenter starts at (80, 45).
            RectangleF result = new RectangleF();
            result.Height = strSize.Height;
            result.Width = strSize.Width;

            switch (anchor)
            {
                case CadTextEntity.AnchorPosition.HCenter_VBottom:
                case CadTextEntity.AnchorPosition.HCenter_VCenter:
                case CadTextEntity.AnchorPosition.HCenter_VTop:
                    result.X = location.X - (strSize.Width / 2);
                    break;
                case CadTextEntity.AnchorPosition.HRight_VBottom:
                case CadTextEntity.AnchorPosition.HRight_VCenter:
                case CadTextEntity.AnchorPosition.HRight_VTop:
                    result.X = location.X - strSize.Width;
                    break;
                default:
                    result.X = location.X;
                    break;
            }

            switch (anchor)
            {
                case CadTextEntity.AnchorPosition.HCenter_VTop:
                case CadTextEntity.AnchorPosition.HLeft_VTop:
                case CadTextEntity.AnchorPosition.HRight_VTop:
                    result.Y = location.Y;
                    break;
                case CadTextEntity.AnchorPosition.HCenter_VCenter:
                case CadTextEntity.AnchorPosition.HLeft_VCenter:
                case CadTextEntity.AnchorPosition.HRight_VCenter:
                    result.Y = location.Y - (strSize.Height / 2);
                    break;
                default:
                    result.Y = location.Y - strSize.Height;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Draws the icon.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="icEnt">The ic ent.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        private void DrawIcon(CadGraphic gr, CadIconEntity icEnt, IntViewPort vp, int scale)
        {
            if (scale == 0)
                return;
            if (gr == null)
                return;
            if (icEnt == null)
                return;

            // The icon is centered on its location and then moved by Offset in pixels.
            Point loc = GetLocation(icEnt.IntLocation, vp, scale);

            if (icEnt.Icon != null)
            {
                int iWidth = (int)icEnt.Icon.Width;
                int iHeight = (int)icEnt.Icon.Height;
                Size sz = new Size(-(iWidth / 2), -(iHeight / 2));

                if (iHeight % 2 == 0) sz.Width += 1;
                if (iHeight % 2 == 0) sz.Height += 1;

                gr.DrawIcon(icEnt.Icon, loc.X + sz.Width + icEnt.Offset.Width,
                    loc.Y + sz.Height + icEnt.Offset.Height);
            }
        }

        /// <summary>
        /// Draws the bitmap.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="bmEnt">The bm ent.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        private void DrawBitmap(CadGraphic gr, CadImageEntity bmEnt, IntViewPort vp, int scale)
        {
            if (scale == 0) return;
            if (gr == null) return;
            if (bmEnt == null) return;

            // Both corners are mapped through the rotation, and the current rotation is passed
            // along with them.
            Point p1 = GetLocation(bmEnt.IntLocationStart, vp, scale);
            Point p2 = GetLocation(bmEnt.IntLocationEnd, vp, scale);

            if (bmEnt.Image != null)
            {
                gr.DrawBitmap(bmEnt, p1.X, p1.Y, p2.X, p2.Y, CurrentRotation);
            }
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <param name="intLocation">The int location.</param>
        /// <param name="vp">The vp.</param>
        /// <param name="scale">The scale.</param>
        /// <returns>System.Drawing.Point.</returns>
        private Point GetLocation(IntCoordinate intLocation, IntViewPort vp, int scale)
        {
            // Integer units to screen pixels: X from the viewport's left edge, Y down from its
            // top, then the rotation mapping.
            int x = (intLocation.X - vp.Min.X) / scale;
            int y = (vp.Max.Y - intLocation.Y) / scale;
            Point pt = this.ExchangeRotatedDevicePointToDrawDevicePoint(new Point(x, y));
            x = pt.X;
            y = pt.Y;

            return new Point(x, y);
        }

        /// <summary>
        /// Draws the line potion.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        private void DrawLinePotion(CadGraphic gr, IntCoordinate p1, IntCoordinate p2)
        {
            if (gr == null)
                return;

            int x1;
            int y1;
            int x2;
            int y2;
        
            // Bresenham line between two unrotated pixels, both ends included: it steps one pixel
            // along the longer axis and moves on the other when the error term goes negative.
            // Example: (0, 0) to (4, 2) plots (0, 0), (1, 0), (2, 1), (3, 1), (4, 2).
            int incx1 = 1;
            int incy1 = 1;

            x1 = p1.X;
            y1 = p1.Y;
            x2 = p2.X;
            y2 = p2.Y;

            int dx = x2 - x1;
            int dy = y2 - y1;
            if (dx < 0) { dx = -dx; incx1 = -incx1; }
            if (dy < 0) { dy = -dy; incy1 = -incy1; }

            int di;
            int c;

            if (dy > dx)
            {
                di = dy >> 1;
                for (c = 0; c <= dy; c++)
                {
                    DrawLineDotToBitmap(gr, x1, y1);
                    y1 += incy1;
                    di -= dx;
                    if (di >= 0) continue;
                    di += dy;
                    x1 += incx1;
                }
            }
            else
            {
                di = dx >> 1;
                for (c = 0; c <= dx; c++)
                {
                    DrawLineDotToBitmap(gr, x1, y1);
                    x1 += incx1;
                    di -= dy;
                    if (di >= 0) continue;
                    di += dx;
                    y1 += incy1;
                }
            }
        }

        /// <summary>
        /// Draws the single line dot to bitmap.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        private void DrawLineDotToBitmap(CadGraphic gr, int x, int y)
        {
            if (gr == null)
                return;

            // Each pixel is drawn only when the pen's GetLinePatternPixel returns true.
            if (m_CadPen != null && m_CadPen.GetLinePatternPixel())
                DrawSpecifyDotToBitmap(gr, x, y, m_CadPen.Color);
        }

        /// <summary>
        /// Draws the circle dot to bitmap.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="onOff">if set to <c>true</c> [on off].</param>
        private void DrawCircleDotToBitmap(CadGraphic gr, int x, int y, bool onOff)
        {
            if (gr == null || m_CadPen == null)
                return;

            if (onOff)
                DrawSpecifyDotToBitmap(gr, x, y, m_CadPen.Color);
        }

        /// <summary>
        /// Draws the specify dot to bitmap.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="color">The color.</param>
        private void DrawSpecifyDotToBitmap(CadGraphic gr, int x, int y, Color color)
        {
            if (gr == null)
                return;

            // Rotation is applied per pixel, since the line and circle routines work in the
            // unrotated frame.
            Point p = ExchangeRotatedDevicePointToDrawDevicePoint(new Point(x, y));
            SetPixelToBitmap(gr, p.X, p.Y, color);
        }

        /// <summary>
        /// Colors the index to RGB.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>ColorRGB.</returns>
        public Color ColorNubmerToRGB(int index)
        {
            // Maps a color number to the RGB row at that index in the table; numbers outside the
            // table throw.
            int[,] rgb ={{0,0,0},{255,0,0},{255,255,0},{0,255,0},{0,255,255},
                        {0,0,255},{255,0,255},{255,255,255},{255,255,255},{255,255,255},
                        {255,0,0},{255,127,127},{165,0,0},{165,82,82},{127,0,0},
                        { 127,63,63},{76,0,0},{76,38,38},{38,0,0},{38,19,19},
                        { 255,63,0},{255,159,127},{165,41,0},{165,103,82},{127,31,0},
                        { 127,79,63},{76,19,0},{76,47,38},{38,9,0},{38,23,19},
                        { 255,127,0},{255,191,127},{165,82,0},{165,124,82},{127,63,0},
                        { 127,95,63},{76,38,0},{76,57,38},{38,19,0},{38,28,19},
                        { 255,191,0},{255,223,127},{165,124,0},{165,145,82},{127,95,0},
                        { 127,111,63},{76,57,0},{76,66,38},{38,28,0},{38,33,19},
                        { 255,255,0},{255,255,127},{165,165,0},{165,165,82},{127,127,0},
                        { 127,127,63},{76,76,0},{76,76,38},{38,38,0},{38,38,19},
                        { 191,255,0},{223,255,127},{124,165,0},{145,165,82},{95,127,0},
                        { 111,127,63},{57,76,0},{66,76,38},{28,38,0},{33,38,19},
                        { 127,255,0},{191,255,127},{82,165,0},{124,165,82},{63,127,0},
                        { 95,127,63},{38,76,0},{57,76,38},{19,38,0},{28,38,19},
                        { 63,255,0},{159,255,127},{41,165,0},{103,165,82},{31,127,0},
                        { 79,127,63},{19,76,0},{47,76,38},{9,38,0},{23,38,19},
                        { 0,255,0},{127,255,127},{0,165,0},{82,165,82},{0,127,0},
                        { 63,127,63},{0,76,0},{38,76,38},{0,38,0},{19,38,19},
                        { 0,255,63},{127,255,159},{0,165,41},{82,165,103},{0,127,31},
                        { 63,127,79},{0,76,19},{38,76,47},{0,38,9},{19,38,23},
                        { 0,255,127},{127,255,191},{0,165,82},{82,165,124},{0,127,63},
                        { 63,127,95},{0,76,38},{38,76,57},{0,38,19},{19,38,28},
                        { 0,255,191},{127,255,223},{0,165,124},{82,165,145},{0,127,95},
                        { 63,127,111},{0,76,57},{38,76,66},{0,38,28},{19,38,33},
                        { 0,255,255},{127,255,255},{0,165,165},{82,165,165},{0,127,127},
                        { 63,127,127},{0,76,76},{38,76,76},{0,38,38},{19,38,38},
                        { 0,191,255},{127,223,255},{0,124,165},{82,145,165},{0,95,127},
                        { 63,111,127},{0,57,76},{38,66,76},{0,28,38},{19,33,38},
                        { 0,127,255},{127,191,255},{0,82,165},{82,124,165},{0,63,127},
                        { 63,95,127},{0,38,76},{38,57,76},{0,19,38},{19,28,38},
                        { 0,63,255},{127,159,255},{0,41,165},{82,103,165},{0,31,127},
                        { 63,79,127},{0,19,76},{38,47,76},{0,9,38},{19,23,38},
                        { 0,0,255},{127,127,255},{0,0,165},{82,82,165},{0,0,127},
                        { 63,63,127},{0,0,76},{38,38,76},{0,0,38},{19,19,38},
                        { 63,0,255},{159,127,255},{41,0,165},{103,82,165},{31,0,127},
                        { 79,63,127},{19,0,76},{47,38,76},{9,0,38},{23,19,38},
                        { 127,0,255},{191,127,255},{82,0,165},{124,82,165},{63,0,127},
                        { 95,63,127},{38,0,76},{57,38,76},{19,0,38},{28,19,38},
                        { 191,0,255},{223,127,255},{124,0,165},{145,82,165},{95,0,127},
                        { 111,63,127},{57,0,76},{66,38,76},{28,0,38},{33,19,38},
                        { 255,0,255},{255,127,255},{165,0,165},{165,82,165},{127,0,127},
                        { 127,63,127},{76,0,76},{76,38,76},{38,0,38},{38,19,38},
                        { 255,0,191},{255,127,223},{165,0,124},{165,82,145},{127,0,95},
                        { 127,63,111},{76,0,57},{76,38,66},{38,0,28},{38,19,33},
                        { 255,0,127},{255,127,191},{165,0,82},{165,82,124},{127,0,63},
                        { 127,63,95},{76,0,38},{76,38,57},{38,0,19},{38,19,28},
                        { 255,0,63},{255,127,159},{165,0,41},{165,82,103},{127,0,31},
                        { 127,63,79},{76,0,19},{76,38,47},{38,0,9},{38,19,23},
                        { 84,84,84},{118,118,118},{152,152,152},{186,186,186},{220,220,220},{255,255,255}};

            // White is resolved against the background: when R + G + B reaches 382 the result is
            // black, otherwise white. Example: a white background sums to 765 and gives black.
            if (index == (int)BaseColor.White)
            {
                if (BackgroundColor.R + BackgroundColor.G + BackgroundColor.B >= 255 + 127)
                    return Color.Black;
                else
                    return Color.White;
            }

            Color ret = Color.FromArgb(rgb[index, 0], rgb[index, 1], rgb[index, 2]);

            return ret;
        }

        /// <summary>
        /// Determines whether [is point in RECT] [the specified c].
        /// </summary>
        /// <param name="c">The c.</param>
        /// <param name="rc">The rc.</param>
        /// <returns><c>true</c> if [is point in RECT] [the specified c]; otherwise, <c>false</c>.</returns>
        public static bool IsPointInRect(Coordinate c, Coordinate[] rc)
        {
            // Inclusive test with rc[0] as the minimum corner and rc[1] as the maximum.
            if (rc[0].N <= c.N && c.N <= rc[1].N && rc[0].E <= c.E && c.E <= rc[1].E) return true;

            return false;
        }

        /// <summary>
        /// Sets the pixel to bitmap.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="color">The color.</param>
        private void SetPixelToBitmap(CadGraphic gr, int x, int y, Color color)
        {
            if (gr == null)
                return;

            // Pixels outside the drawing area are dropped, so the per-pixel line and circle
            // routines need no edge checks of their own.
            if (x >= 0 && x <= m_DrawingWidth - 1 && y >= 0 && y <= m_DrawingHeight - 1)
                gr.SetPixel(x, y, color);
        }

        /// <summary>
        /// Calculates the size of the drawing.
        /// </summary>
        /// <param name="zoom">The zoom.</param>
        /// <returns>System.Int32.</returns>
        private int CalcDrawingScale(int zoom)
        {
            // Integer units per pixel at the given zoom; the rate cancels, leaving m_CadScale ×
            // 100 / zoom. Example: scale 2000 at zoom 400 gives 500. A result of 0 means the zoom
            // is too high to draw.
            if (m_CadCoreParameter != null)
                return (int)(m_CadScale * m_CadCoreParameter.ToIntRate / (zoom * m_CadCoreParameter.ToIntRate / CadControl.DefaultScale));

            return 0;
        }


        #endregion
        #region [Static Functions]


        public static Coordinate[] CalcExtentes(Coordinate[] coords)
        {
            // Returns the largest N and E in the first element and the smallest in the second; the
            // ±1E37 starting values are replaced by any input, and an empty array returns them
            // unchanged.
            Coordinate[] result = new Coordinate[2];
            result[0].N = -1E37f;
            result[0].E = -1E37f;

            result[1].N = 1E37f;
            result[1].E = 1E37f;

            foreach (Coordinate item in coords)
            {
                if (item.N > result[0].N) result[0].N = item.N;
                if (item.E > result[0].E) result[0].E = item.E;
                if (item.N < result[1].N) result[1].N = item.N;
                if (item.E < result[1].E) result[1].E = item.E;
            }
            return result;
        }


        //! Adjust Start and End Point Similarly For Right Order Extent.
        internal static void NormalizeRect(ref System.Drawing.Point startPt, ref System.Drawing.Point endPt)
        {
            // Orders each axis independently, so startPt ends with the smaller X and Y.
            if (startPt.X > endPt.X)
            {
                int temp = startPt.X;
                startPt.X = endPt.X;
                endPt.X = temp;
            }
            if (startPt.Y > endPt.Y)
            {
                int temp = startPt.Y;
                startPt.Y = endPt.Y;
                endPt.Y = temp;
            }
        }
        internal static void NormalizeRect(ref Coordinate startPt, ref Coordinate endPt)
        {
            // The same ordering for world coordinates, turning any two drag corners into a minimum
            // and maximum corner.
            if (startPt.N > endPt.N)
            {
                Distance tmp = startPt.N;
                startPt.N = endPt.N;
                endPt.N = tmp;
            }
            if (startPt.E > endPt.E)
            {
                Distance tmp = startPt.E;
                startPt.E = endPt.E;
                endPt.E = tmp;
            }
        }
        internal static void NormalizeRect(ref IntCoordinate startPt, ref IntCoordinate endPt)
        {
            if (startPt.Y > endPt.Y)
            {
                int tmp = startPt.Y;
                startPt.Y = endPt.Y;
                endPt.Y = tmp;
            }
            if (startPt.X > endPt.X)
            {
                int tmp = startPt.X;
                startPt.X = endPt.X;
                endPt.X = tmp;
            }
        }


        /// <summary>
        /// Determines whether [is point in rect] [the specified pt].
        /// </summary>
        /// <param name="pt">The pt.</param>
        /// <param name="vp">The vp.</param>
        /// <returns><c>true</c> if [is point in rect] [the specified pt]; otherwise, <c>false</c>.</returns>
        static private bool IsPointInRect(IntCoordinate pt, IntViewPort vp)
        {
            // Inclusive on all four edges; vp must have Min at or below Max.
            if (vp.Min.X <= pt.X && pt.X <= vp.Max.X && vp.Min.Y <= pt.Y && pt.Y <= vp.Max.Y)
                return true;

            return false;
        }

        #endregion
        #region [ClothoidCalc]



        /// <summary>
        /// Values double as color numbers for ColorNubmerToRGB, where White gets the contrast rule.
        /// </summary>
        public enum BaseColor { Black = 0, Red, Yellow, Green, Cyan, Blue, Magenta, White, DKGray, LTGray };


        /// <summary>
        /// _Draw uses SymbolOnly in its first pass and NameOnly in its second.
        /// </summary>
        public enum DrawPointMode { SymbolOnly = 1, NameOnly, SymbolName };


        /// <summary>
        /// Pen widths in pixels; width 1 uses the per-pixel line routine with patterns.
        /// </summary>
        public enum LineWidth { Thin = 1, Normal = 2, BoldSemi = 4, Bold = 8 }

        /// <summary>
        /// Aliases share values, so R0 is 0 through R270 at 3; DrawAzimuth and ToggleRotation
        /// depend on that order.
        /// </summary>
        public enum Rotation { R0, CCW0度 = R0, N = R0, R90, CCW90度 = R90, Rot90 = R90, R180, CCW180度 = R180, Rot180 = R180, R270, CCW270度 = R270, Rot270 = R270 }

        /// <summary>
        /// Aliases take the value of the name they equal.
        /// </summary>
        public enum Type { Road = 0, 平面図 = Road, XSection, 横断図 = XSection, Vertical, 縦断図 = Vertical, Expand, Default, 共通 = Default, VIKING, RoadOnly }

        #endregion



        #region [Clipping GetBulgeInArea]



        /// <summary>
        /// Builds an arc from start to end: bulge is the tangent of a quarter of the included
        /// angle, and the radius is half the chord over the sine of half that angle. Example: bulge
        /// 1 gives a half circle whose radius is half the chord. A negative radius, from a negative
        /// angle, is flipped and the center bearing turned half a turn.
        /// </summary>
        private void CalculateBulge(IntCoordinate start, IntCoordinate end, double bulge,
          BulgeParameter bp)
        {
            double iAngle = 4.0 * Math.Atan(bulge);
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            double baseLen = Math.Sqrt(dx * dx + dy * dy);

            double radius = baseLen / 2 / Math.Sin(iAngle / 2) ;

            double temp1 = (baseLen == 0.0f) ? 0.0f : Math.Atan2(dx, dy);
            double bearing = temp1 + ((Math.PI - iAngle) / 2);

            // tempBearing points from the center back to start, where the arc begins.
            double tempBearing = bearing + Math.PI;
            if (radius < 0)
            {
                radius = -radius;
                bearing += Math.PI;
                tempBearing -= Math.PI;
            }

            IntCoordinate center;
            center.X = start.X + (int)(radius * Math.Sin(bearing));
            center.Y = start.Y + (int)(radius * Math.Cos(bearing));

            // The box starts as the chord's box and grows to the full circle on each side the arc
            // sweeps past.
            IntCoordinate min = new IntCoordinate(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y));
            IntCoordinate max = new IntCoordinate(Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));

            int roundRadius = (int)radius;

            IntCoordinate roundMin = new IntCoordinate(center.X - roundRadius, center.Y - roundRadius);
            IntCoordinate roundMax = new IntCoordinate(center.X + roundRadius, center.Y + roundRadius);

            bool ccw = (iAngle > 0);
            double rotateStart = tempBearing;
            double rotateEnd = rotateStart + iAngle;
            // Each pass turns both angles a quarter turn modulo a full turn; when that makes the
            // end wrap past the start in the sweep direction, the arc passes one axis direction,
            // and that pass's side of the box is pushed out to the circle.
            for (int i = 0; i < 4; i++)
            {
                rotateStart = (rotateStart + Math.PI / 2) % (2 * Math.PI);
                rotateEnd = (rotateEnd + Math.PI / 2) % (2 * Math.PI);
                if ((ccw && rotateEnd < rotateStart) || (!ccw && rotateEnd > rotateStart))
                {
                    switch (i)
                    {
                        case 0:
                            min.X = roundMin.X;
                            break;
                        case 1:
                            min.Y = roundMin.Y;
                            break;
                        case 2:
                            max.X = roundMax.X;
                            break;
                        case 3:
                            max.Y = roundMax.Y;
                            break;
                    }
                }
            }
            bp.Center = center;
            // The radius is stored in world units while center and box stay in integer units;
            // DrawBulge and CheckBulgeInArea convert back when placing points.
            bp.Radius = radius / m_CadCoreParameter.ToIntRate;
            bp.InternalAngle = iAngle;
            bp.Bearing = tempBearing;
            bp.Min = min;
            bp.Max = max;
        }

        /// <summary>
        /// Outcode test against the viewport: both ends inside gives NotNeeded, both outside on a
        /// shared side gives OutOfArea, and otherwise an edge crossing is searched for each outside
        /// end. With reflectClipArea false the endpoints never change, so selection uses this as a
        /// pure hit test.
        /// </summary>
        private ClippingResult ClippingLine(ref IntCoordinate startPt, ref IntCoordinate endPt,
            IntViewPort vp, bool reflectClipArea)
        {
            int codeStart, codeEnd;
            codeStart = CalcSeqCode(startPt, vp);
            codeEnd = CalcSeqCode(endPt, vp);
            if (codeStart == 0 && codeEnd == 0)
            {
                return ClippingResult.NotNeeded;
            }
            if ((codeStart & codeEnd) != 0)
            {
                return ClippingResult.OutOfArea;
            }

            if (codeStart != 0)
            {
                IntCoordinate clippedPt = new IntCoordinate();
                // No crossing within an edge's range means the segment passes outside a corner.
                if (!CalcClippedPoint(codeStart, startPt, endPt, vp, ref clippedPt))
                { return ClippingResult.OutOfArea; }

                if (reflectClipArea) startPt = clippedPt;
            }
            if (codeEnd != 0)
            {
                IntCoordinate clippedPt = new IntCoordinate();
                if (!CalcClippedPoint(codeEnd, startPt, endPt, vp, ref clippedPt))
                { return ClippingResult.OutOfArea; }

                if (reflectClipArea) endPt = clippedPt;
            }
            return ClippingResult.Clipped;
        }



        private int CalcSeqCode(IntCoordinate pt, IntViewPort vp)
        {
            int code = 0;
            // code++ sets ClipLeft, which is 1.
            if (pt.X < vp.Min.X) code++;
            if (pt.X > vp.Max.X) code += ClipRight;
            if (pt.Y < vp.Min.Y) code += ClipTop;
            if (pt.Y > vp.Max.Y) code += ClipBottom;
            return code;
        }

        private bool CalcClippedPoint(int code, IntCoordinate startPt, IntCoordinate endPt, IntViewPort vp,
            ref IntCoordinate cp)
        {
            // Tries the left, right, top and bottom edges in that order for each bit set in code,
            // returning the first crossing inside the other axis's range. Products go through long
            // because differences of a few million units overflow int when multiplied. Example:
            // (0, 0) to (100, 50) against Min.X 20 crosses at (20, 10) when 10 lies in the Y
            // range.
            long newValue;
            if ((code & ClipLeft) != 0 && endPt.X != startPt.X)
            {
                newValue = ((long)endPt.Y - (long)startPt.Y) * ((long)vp.Min.X - (long)startPt.X) / ((long)endPt.X - (long)startPt.X) + startPt.Y;
                if ((int)newValue >= vp.Min.Y && (int)newValue <= vp.Max.Y)
                {
                    cp.X = vp.Min.X;
                    cp.Y = (int)newValue;
                    return true;
                }
            }
            if ((code & ClipRight) != 0 && endPt.X != startPt.X)
            {
                newValue = ((long)endPt.Y - (long)startPt.Y) * ((long)vp.Max.X - (long)startPt.X) / ((long)endPt.X - (long)startPt.X) + startPt.Y;
                if ((int)newValue >= vp.Min.Y && (int)newValue <= vp.Max.Y)
                {
                    cp.X = vp.Max.X;
                    cp.Y = (int)newValue;
                    return true;
                }
            }
            if ((code & ClipTop) != 0 && endPt.Y != startPt.Y)
            {
                newValue = ((long)endPt.X - (long)startPt.X) * ((long)vp.Min.Y - (long)startPt.Y) / ((long)endPt.Y - (long)startPt.Y) + startPt.X;
                if ((int)newValue >= vp.Min.X && (int)newValue <= vp.Max.X)
                {
                    cp.X = (int)newValue;
                    cp.Y = vp.Min.Y;
                    return true;
                }
            }
            if ((code & ClipBottom) != 0 && endPt.Y != startPt.Y)
            {
                newValue = ((long)endPt.X - (long)startPt.X) * ((long)vp.Max.Y - (long)startPt.Y) / ((long)endPt.Y - (long)startPt.Y) + startPt.X;
                if ((int)newValue >= vp.Min.X && (int)newValue <= vp.Max.X)
                {
                    cp.X = (int)newValue;
                    cp.Y = vp.Max.Y;
                    return true;
                }
            }
            return false;
        }

        private bool CheckBulgeInArea(IntCoordinate p1, IntCoordinate p2, BulgeParameter bm, IntViewPort vp)
        {
            // Splits the arc into the same half-pixel chords as DrawBulge and returns true at the
            // first chord not wholly outside vp; more than 100 chords counts as no hit.
            int iScale = CalcDrawingScale(m_CurrentZoom);
            double radius = bm.Radius;

            double internalAngle = 2 * Math.Acos(
                (double)(radius - 0.5f * ToDouble(iScale)) / (double)(radius));
            int numLine = (int)Math.Ceiling(Math.Abs(bm.InternalAngle) / internalAngle);
            if (numLine < 0 || numLine > 100) return false;
            internalAngle = bm.InternalAngle / numLine;
            double start = bm.Bearing;
            IntCoordinate prevPt = p1;
            for (int i = 0; i < numLine - 1; i++)
            {
                start += internalAngle;

                IntCoordinate midPt;
                midPt.X = bm.Center.X + ToInteger(radius * Math.Sin(start));
                midPt.Y = bm.Center.Y + ToInteger(radius * Math.Cos(start));

                if (ClippingLine(ref prevPt, ref midPt, vp, false) != ClippingResult.OutOfArea)
                    return true;

                prevPt.X = midPt.X;
                prevPt.Y = midPt.Y;
            }
            if (ClippingLine(ref prevPt, ref p2, vp, false) != ClippingResult.OutOfArea)
                return true;
            return false;
        }

        private bool CheckCircleInArea(CadCircleEntity crEnt, IntViewPort vp)
        {
            // Walks the circle outline on the pixel grid with the midpoint algorithm and reports a
            // hit as soon as an outline pixel lies in vp; a box inside the circle that touches no
            // outline pixel is not a hit.
            int iScale = CalcDrawingScale(m_CurrentZoom);
            if (iScale == 0)
                return false;

            IntCoordinate org;
            // Everything is divided by the pixel size first, so the walk visits one point per
            // pixel instead of per integer unit.
            org.X = crEnt.m_IntLocation.X / iScale;
            org.Y = crEnt.m_IntLocation.Y / iScale;
            int radius = crEnt.m_IntRadius / iScale;

            IntViewPort vp2;
            vp2.Max.X = vp.Max.X / iScale;
            vp2.Max.Y = vp.Max.Y / iScale;
            vp2.Min.X = vp.Min.X / iScale;
            vp2.Min.Y = vp.Min.Y / iScale;

            if (radius < 1) return false;

            int x1, y1, x2, y2, x3, y3, x4, y4, p, q, r;

            p = 1;
            q = radius;
            r = 3 - (radius << 1);
            while (p < q || (p == q && radius != 2))
            {
                if (IsPointInRect(new IntCoordinate(x1 = org.X + p - 1, y1 = org.Y - q), vp2)) return true;

                if (IsPointInRect(new IntCoordinate(x2 = org.X + q - 1, y2 = org.Y + p - 1), vp2)) return true;

                if (IsPointInRect(new IntCoordinate(x3 = org.X - p, y3 = org.Y + q - 1), vp2)) return true;

                if (IsPointInRect(new IntCoordinate(x4 = org.X - q, y4 = org.Y - p), vp2)) return true;

                if (p < q)
                {
                    if (IsPointInRect(new IntCoordinate(x2, y4), vp2)) return true;
                    if (IsPointInRect(new IntCoordinate(x1, y3), vp2)) return true;
                    if (IsPointInRect(new IntCoordinate(x4, y2), vp2)) return true;
                    if (IsPointInRect(new IntCoordinate(x3, y1), vp2)) return true;
                }

                r = (r < 0) ? r + p * 4 + 6 : r + (p - q--) * 4 + 10;
                p++;
            }
            return false;
        }

        private bool CheckClothoidInArea(CadClothoidEntity clEnt, IntViewPort vp)
        {
            // Picks the visible stretch of the curve from the current viewport, as DrawClothoid
            // does, and tests each chord against vp, returning true at the first chord not wholly
            // outside.
            int iScale = CalcDrawingScale(m_CurrentZoom);

            IntViewPort bbox = this.IntGetCurrentViewport();
            //vp의 절반값.
            double dx = (double)(ToDouble((bbox.Min.X / 2 + bbox.Max.X / 2) - clEnt.m_IntStartPos.X));
            double dy = (double)(ToDouble((bbox.Min.Y / 2 + bbox.Max.Y / 2) - clEnt.m_IntStartPos.Y));
            double distance = Math.Sqrt(dx * dx + dy * dy);
            double bearing;
            if (distance == 0)
                bearing = 0;
            else
                bearing = Math.Atan2(dx, dy);
            bearing -= clEnt.m_Bearing;
            double sY = distance * Math.Sin(bearing);
            double sX = distance * Math.Cos(bearing);
            dx = (double)(ToDouble(bbox.Max.X - bbox.Min.X));
            dy = (double)(ToDouble(bbox.Max.Y - bbox.Min.Y));
            double radius = Math.Sqrt(dx * dx + dy * dy) / 2.0;

            double defStep = (double)(ToDouble(iScale));
            double s1 = 0, x1 = 0, y1 = 0, s2 = 0, x2 = 0, y2 = 0;
            clEnt.ClothoidCalcLength(sX - radius, defStep, ref s1, ref x1, ref y1);
            clEnt.ClothoidCalcLength(sX + radius, defStep, ref s2, ref x2, ref y2);

            double bojuRadius = clEnt.m_Radius * (clEnt.m_Length + clEnt.m_OriginOffset) / (s2 + clEnt.m_OriginOffset);
            double bojuyeX = bojuRadius - 0.5 * defStep;
            double bojuyeY = 2 * Math.Sqrt(Math.Abs((bojuRadius * bojuRadius) - (bojuyeX * bojuyeX)));

            double index = s1;
            IntCoordinate oldPt = ToInteger(clEnt.ClothodCalcRotation(x1, y1));
            do
            {
                index += bojuyeY;
                if (index > s2) index = s2;

                clEnt.ClothoidCalcOffset(index, ref dx, ref dy);
                IntCoordinate curPt = ToInteger(clEnt.ClothodCalcRotation(dx, dy));
                if (ClippingLine(ref oldPt, ref curPt, vp, false) != ClippingResult.OutOfArea)
                    return true;
                oldPt = curPt;
            } while (index < s2);

            return false;
        }

    #endregion

        #region [Main Exchange Functions]


        // RESTORE
        private IntCoordinate ToInteger(Coordinate cd)
        {
            // World to integer: the offset from the view extents' center times the rate, E to X
            // and N to Y, without the display stretch. Returns (0, 0) when no core parameters
            // exist.
            IntCoordinate result;

            result = new IntCoordinate();
            try
            {
                if (m_CadCoreParameter != null)
                {
                    result.Y = ToInteger((double)(cd.N - m_CadCoreParameter.ExtentsViewCenter.Y));
                    result.X = ToInteger((double)(cd.E - m_CadCoreParameter.ExtentsViewCenter.X));
                }
            }
            catch
            {
                throw;
            }

            return result;
        }

        // RESTORE
        private IntCoordinate ToInteger(CadCoordinate cd)
        {
            IntCoordinate result;

            result = new IntCoordinate();
            try
            {
                if (m_CadCoreParameter != null)
                {
                    result.X = ToInteger(cd.X - m_CadCoreParameter.ExtentsViewCenter.X);
                    result.Y = ToInteger(cd.Y - m_CadCoreParameter.ExtentsViewCenter.Y);
                }
            }
            catch
            {
                throw;
            }

            return result;
        }

        // SCALE
        private IntCoordinate ToInteger_WithDisplayScale(Coordinate cd)
        {
            IntCoordinate result;

            result = new IntCoordinate();
            if (m_CadCoreParameter != null)
            {
                result.X = ToInteger((double)(cd.E - m_CadCoreParameter.ExtentsViewCenter.X));
                result.Y = ToInteger_WithDisplayScale((double)(cd.N - m_CadCoreParameter.ExtentsViewCenter.Y));
            }

            return result;
        }

        // SCALE
        private IntCoordinate ToInteger_WithDisplayScale(CadCoordinate cd)
        {
            IntCoordinate result;

            result = new IntCoordinate();
            if (m_CadCoreParameter != null)
            {
                result.X = ToInteger(cd.X - m_CadCoreParameter.ExtentsViewCenter.X);
                result.Y = ToInteger_WithDisplayScale(cd.Y - m_CadCoreParameter.ExtentsViewCenter.Y);
            }

            return result;
        }

        // RESTORE
        private int ToInteger(double d)
        {
            // Scales by the rate and truncates toward zero.
            return (int)(m_CadCoreParameter.ToIntRate * d);
        }

        // SCALE
        private int ToInteger_WithDisplayScale(double d)
        {
            // Example: DisplayRate 200 doubles north distances before conversion, so 12.5 north of
            // the center at rate 4000 becomes 100,000 instead of 50,000.
            if (DisplayRate == CadControl.DefaultScale) // 100% true == !(1.0 - (double)(DisplayRate / CadControl.DefaultScale))) 
                return ToInteger(d);
            else
                return ToInteger(d * (DisplayRate / (double)CadControl.DefaultScale));
        }

        // RESTORE
        private CadCoordinate ToDouble(IntCoordinate icd)
        {
            // Integer to world, undoing ToInteger by dividing by the rate and adding the view
            // extents' center back.
            CadCoordinate result;

            try
            {
                result = new CadCoordinate(
                    ToDouble(icd.X) + m_CadCoreParameter.ExtentsViewCenter.X,
                    ToDouble(icd.Y) + m_CadCoreParameter.ExtentsViewCenter.Y);
            }
            catch
            {
                throw;
            }
            return result;
        }

        // SCALE
        private CadCoordinate ToDouble_WithDisplayScale(IntCoordinate icd)
        {
            CadCoordinate result;

            result = new CadCoordinate(
                ToDouble(icd.X) + m_CadCoreParameter.ExtentsViewCenter.X,
                ToDouble_WithDisplayScale(icd.Y) + m_CadCoreParameter.ExtentsViewCenter.Y);

            return result;
        }

        // RESTORE
        private Distance ToDouble(int id)
        {
            // Divides by the rate, undoing ToInteger(double) up to its truncation.
            return (Distance)(id / m_CadCoreParameter.ToIntRate);
        }

        // SCALE
        private Distance ToDouble_WithDisplayScale(int id)
        {
            // Undoes ToInteger_WithDisplayScale(double) by dividing by the rate times the stretch.
            if (DisplayRate == CadControl.DefaultScale)
                return ToDouble(id);
            else
                return (Distance)(id / (m_CadCoreParameter.ToIntRate * (DisplayRate / (double)CadControl.DefaultScale)));
        }

        /// <summary>
        /// Applies the DisplayRate stretch to a plain value; RestoreDisplayScale below removes it
        /// again.
        /// </summary>
        private double ImplyDisplayScale(double d)
        {
            if (DisplayRate == CadControl.DefaultScale)
                return d;
            else
                return d * (DisplayRate / (double)CadControl.DefaultScale);
        }

        private double RestoreDisplayScale(double d)
        {
            if (DisplayRate == CadControl.DefaultScale)
                return d;
            else
                return d / (DisplayRate / (double)CadControl.DefaultScale);
        }

        private void Swap(ref int a, ref int b)
        {
            int tmp = a;
            a = b;
            b = tmp;
        }

        private void Swap(ref double a, ref double b)
        {
            double tmp = a;
            a = b;
            b = tmp;
        }


        #endregion


        private int m_MarginAt100;  // margin percent when Zoom is 100.



        /// <summary>
        /// Layer name read by deleteLayerStatus while DeleteLayer runs.
        /// </summary>
        private string m_SearchString;



        #region Constants

        const int DefaultScale = 100; //Do not modify this.     
        const double DefaultIntRate = 10000; //This is tentative value.  Do not modify.
        const double SAT = 1.0f;
        #endregion

        #region private fields

        /// <summary>
        /// Main bitmap: holds the last full frame, used by the pan and dynamic-zoom previews.
        /// </summary>
        private CadBitmap m_Bitmap;
        /// <summary>
        /// Temporary bitmap: every frame is drawn here and then handed to the WPF Image.
        /// </summary>
        private CadBitmap m_BitmapTemp;

        private CadGraphic m_CadGraphic;
        private CadGraphic m_CadGraphicTemp;

        private List<CadEntity> m_EntityList;
        private uint[] m_Lines;
        /// <summary>
        /// Bit i at index i; DrawCircle tests each one against the pen pattern.
        /// </summary>
        private uint[] m_MaskPattern = new uint[]
        {
            0x00000001, 0x00000002, 0x00000004, 0x00000008,
            0x00000010, 0x00000020, 0x00000040, 0x00000080,
            0x00000100, 0x00000200, 0x00000400, 0x00000800,
            0x00001000, 0x00002000, 0x00004000, 0x00008000,
            0x00010000, 0x00020000, 0x00040000, 0x00080000,
            0x00100000, 0x00200000, 0x00400000, 0x00800000,
            0x01000000, 0x02000000, 0x04000000, 0x08000000,
            0x10000000, 0x20000000, 0x40000000, 0x80000000,
        };
        /// <summary>
        /// Layers by name; an entity whose Layer is not a key here is skipped when drawing.
        /// </summary>
        private Dictionary<string, CadLayer> m_LayerDictionary;

        // Not for Paint Functions
        private CadCoreParameter m_CadCoreParameter;

        //DrawMainBitmap Width & Height
        private int m_DrawingWidth;
        private int m_DrawingHeight;
        /// <summary>
        /// Drawing size with width and height swapped for 90 and 270 degrees.
        /// </summary>
        private Size m_RotateBitmapSize;
        /// <summary>
        /// Pixel half-width of the square searched around a press or click.
        /// </summary>
        private int m_SearchPointMargin;

        //! For Drawing

        private bool m_CanDraw;
        /// <summary>
        /// Pen state set per entity in _Draw and read by the line and circle routines.
        /// </summary>
        private CadPen m_CadPen;

        //! 화면 회전

        private IntCoordinate m_CadCenter;
        /// <summary>
        /// Integer units per pixel at zoom 100, set by ZoomExtent.
        /// </summary>
        private int m_CadScale;
        /// <summary>
        /// Zoom in percent; 100 is the fit made by ZoomExtent.
        /// </summary>
        private int m_CurrentZoom;
        /// <summary>
        /// Bulge of the previous vertex, carried from one vertex to the next during setup and
        /// integer conversion.
        /// </summary>
        private double m_CurrentBulge;
        /// <summary>
        /// Entity set up just before, read by vertex setup in InitializeEntity.
        /// </summary>
        private CadEntity m_PrevCadEntity;
        private Boolean m_RedrawRequest;
        /// <summary>
        /// Logical drawing size used by the rotation mapping, set at the start of each _Draw.
        /// </summary>
        private Size m_DrawingAreaSize;

        #endregion
        private BitmapFrame m_DefaultPointSymbol;

        #region Debug Member Variables
        /// <summary>
        /// When set, length conversions treat one logical pixel as two device pixels unless high
        /// resolution is on.
        /// </summary>
        Boolean m_System2XResolution;
        #endregion

        //! Zoom Window Control Flag
        private Boolean m_ReserveZoomWindow;
        /// <summary>
        /// Zoom window requested before the first fit; Redraw applies it after ZoomExtent and
        /// clears the flag.
        /// </summary>
        private Coordinate m_ReserveZoomWindow_StartPt;
        private Coordinate m_ReserveZoomWindow_EndPt;
    }
}
