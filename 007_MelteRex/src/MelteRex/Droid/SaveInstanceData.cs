/*
 * Holds one value of a recorded kind for saved instance state. The object constructor checks the
 * runtime type of its argument. It keeps Distance, Angle, Pressure and Temperature as a double in
 * Double, and int, string and bool in their own fields. Type records which kind was stored, and
 * Data casts back from it. Type -1 means no value, and it is what null, an unrecognised type or an
 * exception leaves behind.
 */
using System;
using Android.OS;
using ObveDex.Mobile.Common;
using Object = Java.Lang.Object;

namespace MelteRex.Droid
{
    public class SaveInstanceData : Object, SiteMeasure.IParcelable, IDisposable
    {
        #region Property

        public DataType Type { get; set; }

        /// <summary>
        /// Chooses the field by Type and converts Double back to the stored measurement type. For
        /// example, a value built from an Angle gives Type Angle and returns (Angle)Double; Type -1
        /// falls to default and returns null.
        /// </summary>
        public object Data
        {
            get
            {
                switch (Type)
                {
                    case DataType.String:
                        return String;
                    case DataType.Int:
                        return Int;
                    case DataType.Bool:
                        return Bool;
                    case DataType.Angle:
                        return (Angle)Double;
                    case DataType.Distance:
                        return (Distance)Double;
                    case DataType.Pressure:
                        return (Pressure)Double;
                    case DataType.Temperature:
                        return (Temperature)Double;
                    default:
                        return null;
                }
            }
        }

        public string String { set; get; }

        public int Int { set; get; }

        public bool Bool { set; get; }

        public double Double { set; get; }
        #endregion

        #region Constructor

        public SaveInstanceData()
        {
            Initialize();
        }

        /// <summary>
        /// (DataType)(-1) is outside the nested enum's members and marks that no value is held.
        /// </summary>
        void Initialize()
        {
            String = string.Empty;
            Int = 0;
            Bool = false;
            Double = Distance.DataEmpty;
            Type = (DataType)(-1);
        }

        /// <summary>
        /// Measurement types are tested first, then int, string and bool. Any other type, such as
        /// long or double, leaves Type at -1.
        /// </summary>
        public SaveInstanceData(object value)
        {
            try
            {
                Initialize();

                if(value != null)
                {
                    if (value is Distance)
                    {
                        Double = (double)(Distance)value;
                        Type = DataType.Distance;
                    }
                    else if (value is Angle)
                    {
                        Double = (double)(Angle)value;
                        Type = DataType.Angle;
                    }
                    else if (value is Pressure)
                    {
                        Double = (double)(Pressure)value;
                        Type = DataType.Pressure;
                    }
                    else if (value is Temperature)
                    {
                        Double = (double)(Temperature)value;
                        Type = DataType.Temperature;
                    }
                    else if (value is int)
                    {
                        Int = (int)value;
                        Type = DataType.Int;
                    }
                    else if (value is string)
                    {
                        String = (string)value;
                        Type = DataType.String;
                    }
                    else if (value is bool)
                    {
                        Bool = (bool)value;
                        Type = DataType.Bool;
                    }
                }
            }
            catch
            {
                // Any exception resets Type to -1 so Data returns null, though fields set before
                // the failure keep their values.
                Type = (DataType)(-1);
            }
        }
        #endregion

        #region Enum

        /// <summary>
        /// This nested enum is the one Type uses; it is a separate type from SiteMeasure.DataType
        /// even though the member names match.
        /// </summary>
        public enum DataType
        {
            String,
            Int,
            Bool,
            Distance,
            Angle,
            Temperature,
            Pressure
        }

        #endregion

        #region Implements

        public int DescribeContents()
        {
            return 0;
        }

        private bool disposedValue;

        /// <summary>
        /// Only sets disposedValue; a second call changes nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// The new modifier hides the inherited Dispose, so a call made through a base-type
        /// reference does not reach this method.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
