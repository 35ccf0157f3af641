/*
 * Handles raw data by its runtime type, with branches only for TSRawData and GNSSRawData; null and
 * any other type fall through to a fixed result.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    public static class RawDataTool
    {
        public static bool IsEmpty(object input)
        {
            if (input != null)
            {
                if (input is TSRawData val1)
                {
                    return val1.IsEmpty;
                }
                else if (input is GNSSRawData val2)
                {
                    return val2.IsEmpty;
                }
            }
            // Null and objects of any other type count as empty.
            return true;
        }

        public static BaseRawData Empty(BaseRawData input)
        {
            if (input != null)
            {
                if (input is TSRawData val1)
                {
                    // Clears the object in place with that type's own method and returns the same
                    // object.
                    val1.Empty();
                    return val1;
                }
                else if (input is GNSSRawData val2)
                {
                    val2.Clear();
                    return val2;
                }
            }
            return input;
        }

        public static BaseRawData GetNewInstance(BaseRawData input)
        {
            if (input != null)
            {
                if (input is TSRawData val1)
                {
                    // Copies through each type's copy constructor; other types and null come back
                    // as the same reference, not a copy.
                    return new TSRawData(val1);
                }
                else if (input is GNSSRawData val2)
                {
                    return new GNSSRawData(val2);
                }
            }
            return input;
        }
    }
}
