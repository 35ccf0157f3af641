/*
 * Carries one typed value, or a few ids, as a SiteMeasure.IParcelable. Every constructor first
 * calls Initialize to reset all fields to empty defaults. It then sets only the field that matches
 * its argument, so the other fields keep their empty markers.
 */
using System;
using Android.OS;
using Java.Lang;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Object = Java.Lang.Object;

namespace MelteRex.Droid
{
    public class ParcelableData : Object, SiteMeasure.IParcelable, IDisposable
    {
        public ParcelableData()
        {
            Initialize();
        }

        /// <summary>
        /// Measurement fields start at their type's DataEmpty, text starts empty, Index starts at
        /// -1, and the other numbers start at 0.
        /// </summary>
        void Initialize()
        {
            Bool = false;
            Distance = Distance.DataEmpty;
            Angle = Angle.DataEmpty;
            Pressure = Pressure.DataEmpty;
            Temperature = Temperature.DataEmpty;
            String = string.Empty;
            Int = 0;
            ID = 0;
            Index = -1;
            CoordID = 0;
        }

        public ParcelableData(string value)
        {
            Initialize();
            String = value;
        }

        public ParcelableData(Distance value)
        {
            Initialize();
            Distance = value;
        }

        public ParcelableData(Angle value)
        {
            Initialize();
            Angle = value;
        }

        public ParcelableData(Pressure value)
        {
            Initialize();
            Pressure = value;
        }

        public ParcelableData(Temperature value)
        {
            Initialize();
            Temperature = value;
        }

        public ParcelableData(int value)
        {
            Initialize();
            Int = value;
        }

        public ParcelableData(bool value)
        {
            Initialize();
            Bool = value;
        }

        public bool Bool { get; set; }
        public string String { get; set; }
        public int Int { get; set; }
        public int ID { get; set; }
        public int Index { get; set; }
        public int CoordID { get; set; }
        public Distance Distance { get; set; }
        public Angle Angle { get; set; }
        public Pressure Pressure { get; set; }
        public Temperature Temperature { get; set; }
        DataCenter DataCenter { get; set; }


        /// <summary>
        /// Always reports 0 from DescribeContents.
        /// </summary>
        public int DescribeContents()
        {
            return 0;
        }

        /// <summary>
        /// Explicit and empty, so disposing releases nothing held here.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
