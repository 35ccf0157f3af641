/*
 * Wraps a CustomTextBox as a text input dialog. Callers set Title and validation options and call
 * one of the SetData overloads; Show then passes the dialog to Device.ShowTextDialog with OK and
 * Cancel captions. Each overload writes the value as text into the box first and then forwards the
 * value, limits and type to the box's InputDataEdit, returning its result. Data and Text read the
 * edited value back, and Dismiss and EventFinsh set flags on Device.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using SiteMeasure;
using System.Windows;

namespace MelteRex.Droid
{
    public class CustomInputDialog
    {
        /// <summary>
        /// Public delegate fields rather than events, so any holder can replace or invoke them.
        /// </summary>
        public EventHandler ButtonOKClick;
        public EventHandler ButtonCancelClick;

        public CustomInputDialog(BaseActivity avtivity)
        {
            Activity = avtivity;
            CustomTextBox = new CustomTextBox(false);
            // FontSizeConverter parses the resource string, which may carry a unit such as pt; an
            // unparsable value throws here.
            CustomTextBox.FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize);
        }

        private BaseActivity Activity { get; set; }

        public CustomTextBox CustomTextBox { get; private set; }

        /// <summary>
        /// Write-only outside the class; Show passes Title to Device.
        /// </summary>
        public string Title { private get; set; }

        public string Message { private get; set; }

        public bool AcceptEmpty
        {
            get
            {
                return CustomTextBox.AcceptEmpty;
            }
            set
            {
                CustomTextBox.AcceptEmpty = value;
            }
        }

        public string Pattern
        {
            get
            {
                return CustomTextBox.Pattern;
            }
            set
            {
                CustomTextBox.Pattern = value;
            }
        }

        public object Data
        {
            get
            {
                return CustomTextBox.InputDataEdit.Data;
            }
        }

        public string Text
        {
            get
            {
                return CustomTextBox.InputDataEdit.TextView;
            }
        }

        /// <summary>
        /// The box shows the text form of data before InputDataEdit checks it against min and max;
        /// the returned bool is InputDataEdit's result.
        /// </summary>
        public bool SetData(object data, object min, object max, Type type)
        {
            SetText(data, type);

            return CustomTextBox.InputDataEdit.SetData(data, min, max, type, string.Empty, false);
        }

        public bool SetData(object data, object min, object max, Type type, string unitString, bool isPassword)
        {
            SetText(data, type);

            return CustomTextBox.InputDataEdit.SetData(data, min, max, type, unitString, isPassword);
        }

        public bool SetAngle(object data, object min, object max, Type type, bool isLatLon)
        {
            SetText(data, type);

            return CustomTextBox.InputDataEdit.SetDataAngle(data, min, max, type, isLatLon);
        }

        public bool SetDataDistance(object data, object min, object max, Type type, bool isAddUnit, string unitString, double round)
        {
            SetText(data, type);

            return CustomTextBox.InputDataEdit.SetDataDistance(data, min, max, type, isAddUnit, unitString, round);
        }
        /// <summary>
        /// Chooses the conversion from the declared type, not the runtime type of data, so data
        /// must be exactly that type: a boxed int with typeof(double) throws InvalidCastException,
        /// and null throws for int, double and long. Unlisted types leave the text unchanged, and a
        /// missing box does nothing.
        /// </summary>
        private void SetText(object data, Type type)
        {
            if (CustomTextBox == null)
            {
                return;
            }

            if (type == typeof(string))
            {
                CustomTextBox.Text = (string)data;
            }
            else if (type == typeof(Distance))
            {
                Distance distance = (Distance)data;
                CustomTextBox.Text = distance.ToString();
            }
            else if (type == typeof(Angle))
            {
                Angle angle = (Angle)data;
                CustomTextBox.Text = angle.ToString();
            }
            else if (type == typeof(Pressure))
            {
                Pressure pressure = (Pressure)data;
                CustomTextBox.Text = pressure.ToString();
            }
            else if (type == typeof(Temperature))
            {
                Temperature temperature = (Temperature)data;
                CustomTextBox.Text = temperature.ToString();
            }
            else if (type == typeof(int))
            {
                int i = (int)data;
                CustomTextBox.Text = i.ToString();
            }
            else if (type == typeof(double))
            {
                double d = (double)data;
                CustomTextBox.Text = d.ToString();
            }
            else if (type == typeof(long))
            {
                long l = (long)data;
                CustomTextBox.Text = l.ToString();
            }
        }

        /// <summary>
        /// async void: callers cannot await it, and an exception from ShowTextDialog is not
        /// returned to them.
        /// </summary>
        public async void Show()
        {
            await Device.ShowTextDialog(Title, AppResources.CommonCaption_OK, AppResources.CommonCaption_Cancel, this);
        }

        /// <summary>
        /// Sets the success flag on Device instead of closing anything itself.
        /// </summary>
        public void Dismiss()
        {
            Device.IsEventSuccess = true;
        }

        /// <summary>
        /// Sets Device's finish flag, also without closing anything here.
        /// </summary>
        public void EventFinsh()
        {
            Device.IsEventFinsh = true;
        }
    }
}
