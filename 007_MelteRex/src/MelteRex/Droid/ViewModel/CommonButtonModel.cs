/*
 * View model for a bar of four buttons: OK, Center, Left and Back. It holds their captions,
 * visibility and enabled flags as notifying properties. One command routes a string key to the
 * matching handler. A click acts only if more than ClickInterval milliseconds have passed since
 * the last accepted click, or since the model was built. The constructor sets the captions, shows
 * Back and enables all four buttons.
 */
using System;
using ObveDex.Mobile.App;
using ProjectSally.ViewModel;


namespace MelteRex.Droid.ViewModel
{
    public class CommonButtonModel : BaseViewModel
    {
        public SyncCommand<string> ButtonClickCommand { get; }

        /// <summary>
        /// Time of the last accepted click; it starts at construction, so clicks in the first
        /// ClickInterval after creation are dropped.
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        /// Measured in milliseconds and compared with TotalMilliseconds, so the default is half a
        /// second.
        /// </summary>
        public double ClickInterval { get; set; } = 500;
        
        public CommonButtonModel(EventHandler buttonOKClick, EventHandler buttonCenterClick, EventHandler buttonLeftClick, EventHandler buttonBackClick)
        {
            DateTime = DateTime.Now;

            ButtonOKCaption = AppResources.CommonCaption_OK;
            // Center and Left use literal captions, while OK and Back come from AppResources.
            ButtonCenterCaption = "Center";
            ButtonLeftCaption = "Left";
            ButtonBackCaption = AppResources.CommonCaption_Back;

            // Only Back is made visible here; the other buttons stay hidden until set.
            VisibleButtonBack = true;

            EnabledButtonLeft = EnabledButtonCenter = EnabledButtonBack = EnabledButtonOK = true;


            // Example: after a click accepted at t, a click at t+300 ms is ignored and does not
            // move DateTime, and a click at t+600 ms is accepted. The time is updated before the
            // switch, so an unknown key also starts a new interval. A null handler is skipped.
            ButtonClickCommand = new SyncCommand<string>((input) =>
            {
                if ((DateTime.Now - DateTime).TotalMilliseconds > ClickInterval)
                {
                    DateTime = DateTime.Now;
                    switch (input)
                    {
                        case "OK":
                            buttonOKClick?.Invoke(this, EventArgs.Empty);
                            break;
                        case "Center":
                            buttonCenterClick?.Invoke(this, EventArgs.Empty);
                            break;
                        case "Left":
                            buttonLeftClick?.Invoke(this, EventArgs.Empty);
                            break;
                        case "Back":
                            buttonBackClick?.Invoke(this, EventArgs.Empty);
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// All flags start false; the constructor then turns on only those it sets.
        /// </summary>
        private bool _visibleButtonOK = false;
        private bool _visibleButtonCenter = false;
        private bool _visibleButtonLeft = false;
        private bool _visibleButtonBack = false;

        private bool _enabledButtonOK = false;
        private bool _enabledButtonCenter = false;
        private bool _enabledButtonLeft = false;
        private bool _EnabledButtonBack = false;

        /// <summary>
        /// Each setter goes through Set, so bindings are notified only on a real change.
        /// </summary>
        public bool VisibleButtonOK { get => _visibleButtonOK; set => Set(ref _visibleButtonOK, value); }
        public bool VisibleButtonCenter { get => _visibleButtonCenter; set => Set(ref _visibleButtonCenter, value); }
        public bool VisibleButtonLeft { get => _visibleButtonLeft; set => Set(ref _visibleButtonLeft, value); }
        public bool VisibleButtonBack { get => _visibleButtonBack; set => Set(ref _visibleButtonBack, value); }

        public bool EnabledButtonOK { get => _enabledButtonOK; set => Set(ref _enabledButtonOK, value); }
        public bool EnabledButtonCenter { get => _enabledButtonCenter; set => Set(ref _enabledButtonCenter, value); }
        public bool EnabledButtonLeft { get => _enabledButtonLeft; set => Set(ref _enabledButtonLeft, value); }
        public bool EnabledButtonBack { get => _EnabledButtonBack; set => Set(ref _EnabledButtonBack, value); }


        private string _buttonOKCaption;
        private string _buttonCenterCaption;
        private string _buttonLeftCaption;
        private string _buttonBackCaption;

        public string ButtonOKCaption { get => _buttonOKCaption; set => Set(ref _buttonOKCaption, value); }
        public string ButtonCenterCaption { get => _buttonCenterCaption; set => Set(ref _buttonCenterCaption, value); }
        public string ButtonLeftCaption { get => _buttonLeftCaption; set => Set(ref _buttonLeftCaption, value); }
        public string ButtonBackCaption { get => _buttonBackCaption; set => Set(ref _buttonBackCaption, value); }
    }
}
