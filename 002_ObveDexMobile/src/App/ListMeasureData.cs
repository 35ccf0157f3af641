/*
 * Holds four display slots of measurement text: per slot a title string, a Title value, a view
 * type, an info string, one F1 value string and a four-part Face2String for the F2 form. The
 * constructor fixes every list at four entries, and all later writes replace entries in place, so
 * slot indexes 0 to 3 stay valid for the object's life and any other index throws. The SetMsrData
 * family formats a distance, angle, latitude or plain string into one slot, checking distances
 * against a range limit first. The Empty methods blank slots again without changing any count.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class ListMeasureData
    {
        /// <summary>
        /// Four string parts for one slot's F2 form; part 0 carries the value, and the other parts
        /// are filled only by some setters (unit text in part 1 for distances, the further DMS
        /// outputs in parts 1 to 3 for angles).
        /// </summary>
        public class Face2String
        {
            private List<string> m_ListF2Data = new List<string>();

            /// <summary>
            /// Starts with exactly four empty parts, so the setters in ListMeasureData can write
            /// parts 0 to 3 without adding any.
            /// </summary>
            public Face2String()
            {
                m_ListF2Data.Add(string.Empty);
                m_ListF2Data.Add(string.Empty);
                m_ListF2Data.Add(string.Empty);
                m_ListF2Data.Add(string.Empty);
            }

            /// <summary>
            /// Unlike the outer list properties, this setter swaps the list reference itself, so
            /// assigning a list shorter than four makes later writes past its end throw.
            /// </summary>
            public List<string> ListF2Data
            {
                get { return m_ListF2Data; }
                set { m_ListF2Data = value; }
            }

            /// <summary>
            /// Blanks each part but keeps the count, so part indexes stay valid after clearing.
            /// </summary>
            public void Clear()
            {
                for (int n = 0; n < this.ListF2Data.Count; n++)
                {
                    this.ListF2Data[n] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Per-slot title strings, Title values, F1 value strings and F2 parts; all are filled to
        /// four entries by the constructor and kept at that length.
        /// </summary>
        private List<string> m_ListTitleF1 = new List<string>();
        private List<MeasureDataTool.Title> m_ListTitleF2 = new List<MeasureDataTool.Title>();
        private List<string> m_ListMsrF1Data = new List<string>();
        private List<Face2String> m_ListMsrF2Data = new List<Face2String>();

        /// <summary>
        /// Per-slot info strings and view types, four entries each as well.
        /// </summary>
        private List<string> m_ListInfo = new List<string>();
        private List<MeasureDataTool.MeasureViewType> m_ListViewType = new List<MeasureDataTool.MeasureViewType>();

        /// <summary>
        /// The Clear calls run on lists just created by the field initializers, so each list ends
        /// at exactly four entries. Every slot gets its own Face2String instance, so writing one
        /// slot's F2 parts never touches another slot.
        /// </summary>
        public ListMeasureData()
        {
            this.m_ListTitleF1.Clear();
            this.m_ListTitleF1.Add(string.Empty);
            this.m_ListTitleF1.Add(string.Empty);
            this.m_ListTitleF1.Add(string.Empty);
            this.m_ListTitleF1.Add(string.Empty);

            this.m_ListTitleF2.Clear();
            this.m_ListTitleF2.Add(MeasureDataTool.Title.None);
            this.m_ListTitleF2.Add(MeasureDataTool.Title.None);
            this.m_ListTitleF2.Add(MeasureDataTool.Title.None);
            this.m_ListTitleF2.Add(MeasureDataTool.Title.None);

            this.m_ListMsrF1Data.Clear();
            this.m_ListMsrF1Data.Add(string.Empty);
            this.m_ListMsrF1Data.Add(string.Empty);
            this.m_ListMsrF1Data.Add(string.Empty);
            this.m_ListMsrF1Data.Add(string.Empty);

            this.m_ListMsrF2Data.Clear();
            Face2String temp = new Face2String();
            this.m_ListMsrF2Data.Add(temp);
            temp = new Face2String();
            this.m_ListMsrF2Data.Add(temp);
            temp = new Face2String();
            this.m_ListMsrF2Data.Add(temp);
            temp = new Face2String();
            this.m_ListMsrF2Data.Add(temp);

            this.m_ListInfo.Clear();
            this.m_ListInfo.Add(string.Empty);
            this.m_ListInfo.Add(string.Empty);
            this.m_ListInfo.Add(string.Empty);
            this.m_ListInfo.Add(string.Empty);

            this.m_ListViewType.Clear();
            this.m_ListViewType.Add(MeasureDataTool.MeasureViewType.None);
            this.m_ListViewType.Add(MeasureDataTool.MeasureViewType.None);
            this.m_ListViewType.Add(MeasureDataTool.MeasureViewType.None);
            this.m_ListViewType.Add(MeasureDataTool.MeasureViewType.None);

            this.PageTitle = string.Empty;
        }

        public List<string> ListTitleF1
        {
            get { return m_ListTitleF1; }
            // Copies element by element into the existing list instead of replacing it, so the
            // count stays four and anyone holding the list sees the new values; value needs at
            // least four entries or the indexer throws ArgumentOutOfRangeException, and entries
            // past the fourth are ignored.
            set
            {
                for (int x = 0; x < this.m_ListTitleF1.Count; x++)
                {
                    this.m_ListTitleF1[x] = value[x];
                }
            }
        }

        public List<MeasureDataTool.Title> ListTitleF2
        {
            get { return m_ListTitleF2; }
            // Same element-wise copy as ListTitleF1, with the same four-entry requirement on
            // value.
            set
            {
                for (int x = 0; x < this.m_ListTitleF2.Count; x++)
                {
                    this.m_ListTitleF2[x] = value[x];
                }
            }
        }

        public List<string> ListMsrF1Data
        {
            get { return m_ListMsrF1Data; }
            // Element-wise copy; value must hold at least four strings.
            set
            {
                for (int x = 0; x < this.m_ListMsrF1Data.Count; x++)
                {
                    this.m_ListMsrF1Data[x] = value[x];
                }
            }
        }

        public List<Face2String> ListMsrF2Data
        {
            get { return m_ListMsrF2Data; }
            // Copies the Face2String references, not their parts, so afterwards both lists share
            // the same part objects and a later write through either one shows in both.
            set
            {
                for (int x = 0; x < this.m_ListMsrF2Data.Count; x++)
                {
                    this.m_ListMsrF2Data[x] = value[x];
                }
            }
        }

        public List<string> ListInfo
        {
            get { return m_ListInfo; }
            // Element-wise copy into the existing four info strings.
            set
            {
                for (int x = 0; x < this.m_ListInfo.Count; x++)
                {
                    this.m_ListInfo[x] = value[x];
                }
            }
        }

        public List<MeasureDataTool.MeasureViewType> ListViewType
        {
            get { return m_ListViewType; }
            // Element-wise copy into the existing four view types.
            set
            {
                for (int x = 0; x < this.m_ListViewType.Count; x++)
                {
                    this.m_ListViewType[x] = value[x];
                }
            }
        }

        public String PageTitle
        {
            get;
            set;
        }

        /// <summary>
        /// A true flag shows input; a false flag shows Distance.DataEmpty instead, and both go
        /// through the same range check.
        /// </summary>
        public void SetMsrData(int item, Distance input, bool flag)
        {
            if (flag)
            {
                this.SetMsrData(item, input);
                return;
            }
            this.SetMsrData(item, Distance.DataEmpty);
        }

        /// <summary>
        /// Uses the general distance limit of 9999999.99; SetMsrDataVD passes a smaller one.
        /// </summary>
        public void SetMsrData(int item, Distance input)
        {
            this.SetMsrDataMain(item, input, 9999999.99);
        }

        /// <summary>
        /// The range check uses the magnitude, converted into feet when the unit setting is IFeet
        /// or UFeet and left as stored otherwise, yet the displayed text is formatted from the
        /// original signed input. Example: with the 9999.999 limit, a value whose feet figure is
        /// 12000 shows the over-range text, while one of 900 is formatted normally.
        /// </summary>
        void SetMsrDataMain(int item, Distance input, Distance maxNum)
        {
            //フィートまでの値
            Distance distance = Math.Abs(input);
            switch (Common.ConstantData.DistanceUnit)
            {
                case DistanceUnit.IFeet:
                    distance = new Distance(distance.ToIFeet());
                    break;
                case DistanceUnit.UFeet:
                    distance = new Distance(distance.ToUFeet());
                    break;
                default:
                    break;
            }
            // Over range: F1 and F2 part 0 both get the over-range resource text and part 1 loses
            // any unit text; parts 2 and 3 keep whatever they held.
            if (Math.Abs(distance) > Math.Abs(maxNum))//入力最大値より大きい
            {
                String overRangeString = Properties.Resources.View_OverRange;
                this.ListMsrF1Data[item] = overRangeString;
                this.ListMsrF2Data[item].ListF2Data[0] = overRangeString;
                this.ListMsrF2Data[item].ListF2Data[1] = string.Empty;
            }
            else
            {
                // F1 gets the one-argument format, F2 part 0 the ToString(input, false) form and
                // part 1 the unit string from GetUnitDistanceStr; parts 2 and 3 are not touched.
                this.ListMsrF1Data[item] = AppResources.ToString(input);
                this.ListMsrF2Data[item].ListF2Data[0] = AppResources.ToString(input, false);
                this.ListMsrF2Data[item].ListF2Data[1] = AppResources.GetUnitDistanceStr();
            }
        }

        /// <summary>
        /// Same as SetMsrData(int, Distance, bool) but with the tighter 9999.999 limit;
        /// MeasureDataTool uses it for the VD item.
        /// </summary>
        internal void SetMsrDataVD(int item, Distance input, bool flag)
        {
            if (flag)
            {
                this.SetMsrDataMain(item, input, 9999.999);
            }
            else
            {
                this.SetMsrDataMain(item, Distance.DataEmpty, 9999.999);
            }

        }

        /// <summary>
        /// F1 always gets the full formatted angle; how the F2 parts are filled depends on the
        /// current angle unit.
        /// </summary>
        public void SetMsrData(int item, Angle input)
        {
            this.ListMsrF1Data[item] = AppResources.ToString(input);
            switch (Common.ConstantData.AngleUnit)
            {
                // DMS spreads the four outputs of ToStringDMSViewNoUnit over parts 0 to 3 in the
                // order they are returned.
                case AngleUnit.DMS:
                    string temp360deg;
                    string temp180deg;
                    string temp90deg;
                    string temp360mil;
                    AppResources.ToStringDMSViewNoUnit(input, out temp360deg, out temp180deg, out temp90deg, out temp360mil);
                    this.ListMsrF2Data[item].Clear();
                    this.ListMsrF2Data[item].ListF2Data[0] = temp360deg;
                    this.ListMsrF2Data[item].ListF2Data[1] = temp180deg;
                    this.ListMsrF2Data[item].ListF2Data[2] = temp90deg;
                    this.ListMsrF2Data[item].ListF2Data[3] = temp360mil;
                    break;
                // MIL and Gon clear first so leftover parts, such as unit text from an earlier
                // distance in part 1, are blanked, then fill only part 0.
                case AngleUnit.MIL:
                    this.ListMsrF2Data[item].Clear();
                    this.ListMsrF2Data[item].ListF2Data[0] = AppResources.ToString(input, false);
                    break;
                case AngleUnit.Gon:
                    this.ListMsrF2Data[item].Clear();
                    this.ListMsrF2Data[item].ListF2Data[0] = AppResources.ToString(input, false);
                    break;
                // Any other unit leaves the F2 parts as they were, so they can still show an
                // earlier value.
                default:
                    break;
            }
        }

        /// <summary>
        /// Converts the raw horizontal angle with ConvertHA using the zero direction and backsight
        /// angle, then formats the result as an ordinary angle.
        /// </summary>
        public void SetMsrData(int item, Angle input, AngleH0Direction angleH0, Angle bsAngle)
        {
            Angle temp = AppResources.ConvertHA(input, angleH0, bsAngle);
            this.SetMsrData(item, temp);
        }


        /// <summary>
        /// Same as the HA overload but converts with ConvertHL.
        /// </summary>
        public void SetMsrDataHL(int item, Angle input, AngleH0Direction angleH0, Angle bsAngle)
        {
            Angle temp = AppResources.ConvertHL(input, angleH0, bsAngle);
            this.SetMsrData(item, temp);
        }

        /// <summary>
        /// Converts with ConvertVA for the given zero direction, then formats as an ordinary angle.
        /// </summary>
        public void SetMsrData(int item, Angle input, AngleV0Direction angleV0)
        {
            Angle temp = AppResources.ConvertVA(input, angleV0);
            this.SetMsrData(item, temp);
        }

        /// <summary>
        /// Writes only the F1 text; the slot's F2 parts are not changed.
        /// </summary>
        public void SetMsrDataLatLon(int item, Angle input)
        {
            this.ListMsrF1Data[item] = AppResources.ToStringLatLon(input, true);
        }

        /// <summary>
        /// Puts the same text in F1 and F2 part 0; parts 1 to 3 keep their contents.
        /// </summary>
        public void SetMsrData(int item, string input)
        {
            this.ListMsrF1Data[item] = input;
            this.ListMsrF2Data[item].ListF2Data[0] = input;
        }

        /// <summary>
        /// Blanks only the title strings; ListTitleF2 and ListViewType keep their values.
        /// </summary>
        public void ListTitleEmpty()
        {
            for (int x = 0; x < this.m_ListTitleF1.Count; x++)
            {
                this.m_ListTitleF1[x] = string.Empty;
            }
        }

        /// <summary>
        /// Blanks every F1 value and every part of each slot's F2 form, keeping all counts.
        /// </summary>
        public void ListMsrDataEmpty()
        {
            for (int x = 0; x < this.m_ListMsrF1Data.Count; x++)
            {
                this.m_ListMsrF1Data[x] = string.Empty;
            }

            foreach (Face2String temp in this.m_ListMsrF2Data)
            {
                temp.Clear();
            }
        }

        /// <summary>
        /// Blanks each info string, keeping the four entries.
        /// </summary>
        public void ListInfoEmpty()
        {
            for (int x = 0; x < this.m_ListInfo.Count; x++)
            {
                this.m_ListInfo[x] = string.Empty;
            }
        }
    }

}
