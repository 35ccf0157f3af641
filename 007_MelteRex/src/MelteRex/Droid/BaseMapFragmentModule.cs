/*
 * Keeps references to map-screen controls passed in by the caller and, when the view's map info
 * shows the CAD control, builds a CAD image view over the map image and sets the direction, menu
 * and scale icons. InitializeControls must run first, because every other method reads the fields
 * it fills. The CAD view's entity-selected, entity-clicked and paint events are routed into
 * protected virtual hooks, which subclasses override together with the empty lifecycle hooks. The
 * map-scale setters change the scale icon and its label together.
 */
#region

using SiteMeasure;
using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace MelteRex.Droid
{
    public abstract class BaseMapFragmentModule
    {
        /// <summary>
        /// Created once by InitializeCadControl and kept for later calls, and its events feed the
        /// protected OnCadControl hooks.
        /// </summary>
        private CadControlImageView _CadControlImageView;

        private WinImage _MapImageControl;
        private Image _MapImageMenu;
        private Image _MapImageScale;
        private Image _MapDirection;
        private Label _MapScale;


        public BaseMapFragmentModule()
        {
        }

        protected BaseMapViewModule Instance { get; set; }

        protected BaseApplication GlobalData { get; set; }

        protected CadControlPrmIO CadControlPrmIO { get; set; }

        protected double ScalBarWidth
        {
            get
            {
                return 42.5;
            }
        }

        /// <summary>
        /// Forwards to the view module, so reading it before InitializeControls sets Instance
        /// dereferences null.
        /// </summary>
        public List<SelectItemData> PopupMenuMap
        {
            get { return Instance.PopupMenuMap; }
        }

        /// <summary>
        /// Any exception is shown through MesBox and not rethrown, so the module can stay partly
        /// set up, with some fields still null.
        /// </summary>
        public void InitializeControls(WinImage imgControl, Image imgMenu, Image imgDirection, Image imgImageScale, Label imgScale,
            BaseMapViewModule view, BaseApplication globalData)
        {
            try
            {
                Instance = view;
                _MapImageControl = imgControl;
                _MapImageMenu = imgMenu;
                _MapDirection = imgDirection;
                _MapImageScale = imgImageScale;
                _MapScale = imgScale;

                GlobalData = globalData;

                // CAD
                CadControlPrmIO = globalData.DataCenter.CadControlSvySurfacePrmIO;
                // Must come before the next line, which reads the CAD view this call creates.
                InitializeCadControl(view);
                view.OnInitializeControls(_CadControlImageView.RoadCadControl, false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public virtual void OnPause()
        {
        }
        public virtual void OnResume()
        {
        }
        public virtual void OnRefresh()
        {
        }

        /// <summary>
        /// Re-measures the CAD view to the control's current size, so it needs the CAD view that
        /// InitializeControls created.
        /// </summary>
        public virtual void OnReSize()
        {
            _CadControlImageView.ReInitSize();
        }

        public virtual void OnPopupMenuMap_ItemClick(object sender, EventArgs e)
        {
        }

        public virtual void OnButtonOKClick(object sender, EventArgs e)
        {
        }

        public virtual void OnGetParcelableData(ParcelableData parcelableData)
        {
        }

        /// <summary>
        /// Receives the entities hit by the pointer together with the mouse arguments the CAD view
        /// raised.
        /// </summary>
        protected virtual void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
        }

        protected virtual void OnCadControlEntityClicked(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
        }

        /// <summary>
        /// Invoked directly, once, when the CAD view is first created, with that view as sender.
        /// </summary>
        protected virtual void OnCadControlInitialize(object sender, EventArgs e)
        {
        }

        protected virtual void OnCadControlPaint(object sender, EventArgs e)
        {
        }

        public virtual void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing when map info hides the CAD control, so the icons keep their earlier state.
        /// The null check keeps the first CAD view, which stops handlers from being attached twice
        /// on a repeat call.
        /// </summary>
        private void InitializeCadControl(BaseView input)
        {
            if (input.MapInfo.VisibleCadControl)
            {
                if (_CadControlImageView == null)
                {
                    _CadControlImageView = new CadControlImageView(_MapImageControl);

                    _CadControlImageView.EntitySelected += OnCadControlEntitySelected;
                    _CadControlImageView.EntityClicked += OnCadControlEntityClicked;
                    _CadControlImageView.Paint += OnCadControlPaint;

                    // Runs after the entity and paint events are wired but before the image
                    // control paints through the CAD view.
                    OnCadControlInitialize(_CadControlImageView, EventArgs.Empty);
                    _MapImageControl.OnPaint += _CadControlImageView.ImageControl_Paint;
                    // Forces a repaint so the CAD view draws at once through the paint handler
                    // just attached.
                    _MapImageControl.InvalidateVisual();
                }
                _MapDirection.Source = AppResources.GetImage(DrawableType.MapDirectionNorth);
                if (input.MapInfo.VisibleDirection == MapInfo.Direction.NonDisp)
                {
                    _MapDirection.Visibility = System.Windows.Visibility.Hidden;
                }
                // SetMapDirection first makes the image visible and hides it again only for
                // NonDisp, so the hide above does not decide the result alone.
                SetMapDirection(input.MapInfo.VisibleDirection);

                _MapImageMenu.Source = AppResources.GetImage(DrawableType.MapProperty);
                if (!input.MapInfo.VisibleMapProperty)
                {
                    _MapImageMenu.Visibility = System.Windows.Visibility.Hidden;
                }

                _MapImageScale.Source = AppResources.GetImage(DrawableType.MapScale);
                // Hidden keeps the layout space of the icon and the label, unlike the Collapsed
                // used by SetVisibleMapScale.
                if (!input.MapInfo.VisibleMapScale)
                {
                    _MapImageScale.Visibility = System.Windows.Visibility.Hidden;
                    _MapScale.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Reloads the north arrow each time and rotates it with a layout transform: East 0, North
        /// 90, South 180, West 270 degrees. For example, South gives RotateTransform(180), which
        /// turns the arrow upside down. An enum value outside these cases leaves the arrow visible
        /// with its old rotation.
        /// </summary>
        protected void SetMapDirection(MapInfo.Direction input)
        {
            //向き
            Action<Image, double> rotate = (b,angle) =>
            {
                var img = b;
                img.BeginInit();
                img.Source = AppResources.GetImage(DrawableType.MapDirectionNorth);
                img.LayoutTransform = new RotateTransform(angle);
                img.EndInit();
            };
            // Set first so that a hide from an earlier NonDisp call is undone before the rotation.
            _MapDirection.Visibility = System.Windows.Visibility.Visible;
            switch (input)
            {
                case MapInfo.Direction.NonDisp:
                    _MapDirection.Visibility = System.Windows.Visibility.Hidden;
                    return;
                case MapInfo.Direction.East:
                    rotate(_MapDirection,0);
                    break;
                case MapInfo.Direction.West:
                    rotate(_MapDirection, 270);
                    break;
                case MapInfo.Direction.South:
                    rotate(_MapDirection, 180);
                    break;
                case MapInfo.Direction.North:
                    rotate(_MapDirection, 90);
                    break;
            }
        }

        /// <summary>
        /// Visibility follows the text alone: null or "" collapses the icon and the label and
        /// leaves the label's old content in place.
        /// </summary>
        protected void SetMapScale(DrawableType resID, string text)
        {
            bool input = !String.IsNullOrEmpty(text);
            SetVisibleMapScale(input);

            SetMapScale(text);
        }
        /// <summary>
        /// Dispatcher.Invoke takes the async lambda as an async void action, so it returns at the
        /// first await and the content is set later on the label's thread. Null or empty text
        /// changes nothing.
        /// </summary>
        public void SetMapScale(string text)
        {
            //UIコントロールにタッチ
            _MapScale.Dispatcher.Invoke(async () =>
            {
                //UIコントロールスレッドの負荷軽減の為Waitを間に入れる
                if (!String.IsNullOrEmpty(text))
                {
                    await System.Threading.Tasks.Task.Delay(1);
                    _MapScale.Content = text;
                }
            });

        }
        public void SetVisibleMapScale(bool visible)
        {
            // Collapsed also gives up the layout space, unlike Hidden.
            System.Windows.Visibility v = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            _MapImageScale.Visibility = v;
            _MapScale.Visibility = v;
        }
    }
}
