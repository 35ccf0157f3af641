/*
 * Holds the DataCenter used by derived logic-data classes; it is set once in the constructor and
 * cannot be changed from outside afterwards.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public abstract class BaseLogicData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseLogicData(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }
    }
}
