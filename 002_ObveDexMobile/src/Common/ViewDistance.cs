/*
 * Edit-type view object holding one Distance and formatting it with a unit, plus a subclass that
 * adds a tracked bool. IsDspMilli switches UnitString between "m" and "mm" and makes Item scale by
 * 1000 on the way in and out, so the stored data is in the displayed unit while Item reads and
 * writes metres. WriteStack and OnGetStackItem save the value to the stack and rebuild display
 * items from the stored text.
 */
using ObveDex.Mobile.App;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ObveDex.Mobile.Common
{
    public class ViewDistance : ViewObject
    {
        /// <summary>
        /// Backing field for IsDspMilli; starts false.
        /// </summary>
        private bool m_IsDspMilli;
        public ViewDistance()
        {
            Item = Distance.DataEmpty;
            Initialize();
            // Only the parameterless constructor wires InputTextChanged.
            InputTextChanged = new SyncCommand<SelectItemData>(OnInputTextChangedCommand);
        }

        public ViewDistance(Distance item)
        {
            // IsDspMilli is still false when a constructor sets Item, so the stored value is
            // unscaled.
            Item = item;
            Initialize();
        }

        public ViewDistance(Distance item, List<Distance> list)
        {
            Item = item;
            this.AddRange(list);
            Initialize();
        }

        public ViewDistance(List<Distance> list)
        {
            this.AddRange(list);
            Initialize();
        }

        private void Initialize()
        {
            // Allowed input range is ±9.99999999e6.
            Min = (Distance)(-9.99999999e6);
            Max = (Distance)9.99999999e6;
            this.ViewControlType = ViewControlType.Edit;
            IsAddUnit = true;
            // A Round of -1 sets no digit count, so OnGetStackItem falls back to
            // ConstantData.DistanceMeasureRound.
            Round = -1;
            InputScope input = new InputScope();
            InputScopeName inputName = new InputScopeName();
            inputName.NameValue = InputScopeNameValue.Digits;
            input.Names.Add(inputName);
            InputScopeName = input;

        }

        public Distance Item
        {
            get
            {
                // With IsDspMilli on, the stored number is in millimetres: a stored 1234 returns
                // 1.234.
                double data = Convert.ToDouble(SelectItemData.Data);
                if (IsDspMilli)
                {
                    return (Distance)(data / 1000);
                }
                return (Distance)data;
            }
            set
            {
                Distance data = value;
                if (IsDspMilli)
                {
                    // Setting 1.234 with IsDspMilli on stores 1234 and mm text. Toggling
                    // IsDspMilli later does not rescale the stored data; it only changes how the
                    // getter reads it.
                    data = value * 1000;
                }
                SetData(data, AppResources.ToString(data, IsAddUnit, UnitString, Round));
            }
        }

        public new Distance Min
        {
            get
            {
                return (Distance)base.Min;
            }
            set
            {
                base.Min = value;
            }
        }

        public new Distance Max
        {
            get
            {
                return (Distance)base.Max;
            }
            set
            {
                base.Max = value;
            }
        }

        public new System.Windows.Input.InputScope InputScopeName
        {
            get
            {
                return base.InputScopeName;
            }
            set
            {
                base.InputScopeName = value;
            }
        }

        public bool IsDspMilli
        {
            get
            {
                return m_IsDspMilli;
            }
            set
            {
                m_IsDspMilli = value;
                if (m_IsDspMilli)
                {
                    UnitString = "mm";
                }
                else
                {
                    UnitString = "m";
                }
            }
        }

        #region Stack
        public override void WriteStack()
        {
            StackTool.AddStack(Item.ToString("M8"));
            StackTool.WriteStack();
        }

        public override SelectItemData OnGetStackItem(string item)
        {
            try
            {
                // The parsed value becomes the item data; only the text depends on the settings
                // below.
                Distance distance = Distance.Parse(item);
                string text = string.Empty;
                if (!IsDspMilli)
                {
                    if (Round > 0)
                    {
                        // With no UnitString, RoundEx adds the unit according to IsAddUnit; with
                        // one, RoundEx leaves the unit off and a space plus UnitString is
                        // appended.
                        if (string.IsNullOrEmpty(UnitString))
                        {
                            text = RoundEx.ToString(distance, ConstantData.DistanceUnit, Round, IsAddUnit);
                        }
                        else
                        {
                            text = RoundEx.ToString(distance, ConstantData.DistanceUnit, Round, false);
                            text += string.Format(" {0}", UnitString);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(UnitString))
                        {
                            text = RoundEx.ToString(distance, ConstantData.DistanceUnit, ConstantData.DistanceMeasureRound, IsAddUnit);
                        }
                        else
                        {
                            text = RoundEx.ToString(distance, ConstantData.DistanceUnit, ConstantData.DistanceMeasureRound, false);
                            text += string.Format(" {0}", UnitString);
                        }
                    }
                }
                else
                {
                    // The int cast truncates toward zero: 1.2345 becomes 1234.5, shown as "1234
                    // mm".
                    int mm = (int)(double)(distance * (Distance)1000.0);
                    text = string.Format("{0} mm", mm.ToString());
                }
                return new SelectItemData(distance, text);
            }
            catch
            {
            }
            return null;
        }
        #endregion
    }
    /// <summary>
    /// Distance editor with an added bool, shown with the EditBool control type.
    /// </summary>
    public class ViewDisanceBool : ViewDistance
    {
        /// <summary>
        /// null until ItemBool is first set; ItemBool reads null as false.
        /// </summary>
        private bool? _ItemBool = null;
        public EventHandler SelectItemBoolChanged;
        public ViewDisanceBool()
            : base()
        {
            // Set after base() has run, so it replaces the Edit type that the base Initialize
            // chose.
            this.ViewControlType = ViewControlType.EditBool;
        }

        public bool ItemBool
        {
            get
            {
                return _ItemBool.HasValue && _ItemBool.Value;
            }
            set
            {
                SetDataBool(value); ;
            }
        }
        /// <summary>
        /// The first assignment always raises SelectItemBoolChanged, even for false; later ones
        /// raise it only when the value actually changes.
        /// </summary>
        private void SetDataBool(bool data)
        {
            if (!_ItemBool.HasValue)
            {
                _ItemBool = data;
                if (this.SelectItemBoolChanged != null)
                {
                    this.SelectItemBoolChanged(this, EventArgs.Empty);
                }
            }
            else
            {
                bool tmp = (data == _ItemBool.Value);
                _ItemBool = data;
                if ((this.SelectItemBoolChanged != null) && !tmp)
                {
                    this.SelectItemBoolChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
