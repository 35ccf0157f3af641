/*
 * Edit-type view object holding one Angle in its SelectItemData, with a digits input scope and a
 * range of 0 to 2π. Setting Item stores the value together with display text from AppResources, in
 * lat/lon style when IsLatLon is true. WriteStack and OnGetStackItem save the value to the stack
 * and rebuild items from the stored text.
 */
using ObveDex.Mobile.App;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ObveDex.Mobile.Common
{
    public class ViewAngle : ViewObject
    {
        public ViewAngle()
        {
            Item = Angle.DataEmpty;
            Initialize();
            // Only the parameterless constructor wires InputTextChanged; the other constructors
            // leave it unset.
            InputTextChanged = new SyncCommand<SelectItemData>(OnInputTextChangedCommand);
        }

        public ViewAngle(Angle item)
        {
            // IsLatLon is still false here, so the text uses the plain angle format; setting
            // IsLatLon afterwards does not reformat the stored text until Item is set again.
            Item = item;
            Initialize();
        }

        public ViewAngle(Angle item, List<Angle> list)
        {
            Item = item;
            this.AddRange(list);
            Initialize();
        }

        public ViewAngle(List<Angle> list)
        {
            this.AddRange(list);
            Initialize();
        }

        private void Initialize()
        {
            Min = (Angle)0;
            // The range runs from 0 to 2π, so Min and Max are held in radians.
            Max = (Angle)(Math.PI * 2);
            this.ViewControlType = ViewControlType.Edit;
            InputScope input = new InputScope();
            InputScopeName inputName = new InputScopeName();
            inputName.NameValue = InputScopeNameValue.Digits;
            input.Names.Add(inputName);
            InputScopeName = input;
        }

        public Angle Item
        {
            get
            {
                return (Angle)Convert.ToDouble(SelectItemData.Data);
            }
            set 
            {
                if (!IsLatLon)
                {
                    SetData(value, AppResources.ToString(value));
                }
                else
                {
                    SetData(value, AppResources.ToStringLatLon(value, true));
                }
            }
        }

        public new Angle Min
        {
            get
            {
                return (Angle)base.Min;
            }
            set
            {
                base.Min = value;
            }
        }

        public new Angle Max
        {
            get
            {
                return (Angle)base.Max;
            }
            set
            {
                base.Max = value;
            }
        }

        public bool IsLatLon { get; set; }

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

        #region Stack
        public override void WriteStack()
        {
            StackTool.AddStack(Item.ToString("D8"));
            StackTool.WriteStack();
        }

        public override SelectItemData OnGetStackItem(string item)
        {
            try
            {
                // Stored text is parsed in degrees; any parse failure is swallowed and the method
                // returns null.
                Angle angle = Angle.Parse(item, AngleUnit.Degree);
                string text = string.Empty;
                text = RoundEx.ToString(angle, ConstantData.AngleUnit, ConstantData.AngleRound, true);
                return new SelectItemData(angle, text);
            }
            catch
            {
            }
            return null;
        }
        #endregion
    }
}
