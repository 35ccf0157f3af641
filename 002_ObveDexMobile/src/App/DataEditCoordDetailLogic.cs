/*
 * Keeps separate copies of three lists (check coordinates, view objects and known transformation
 * coordinates), each filled by its own SetList overload. Each property stays null until its
 * overload gets a non-null list. A null argument leaves the earlier list in place.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class DataEditCoordDetailLogic : BaseLogicData
    {
        #region Constructor

        public DataEditCoordDetailLogic(DataCenter dataCenter) : base(dataCenter)
        {

        }

        #endregion Constructor

        #region Property

        public List<DbCheckCoordinate> CoordList { get; private set; }
        public List<BaseViewObject> ViewList { get; private set; }
        public List<TransCoord.KnownCoord> TransCoordList { get; private set; }

        #endregion Property

        #region SetList

        /// <summary>
        /// A new list is built and filled with AddRange, so later adds or removals on the caller's
        /// list do not change CoordList. The element objects are still shared with the caller.
        /// </summary>
        public void SetList(List<DbCheckCoordinate> coordList)
        {
            if (coordList != null)
            {
                CoordList = new List<DbCheckCoordinate>();
                CoordList.AddRange(coordList);
            }
        }

        public void SetList(List<BaseViewObject> viewList)
        {
            if (viewList != null)
            {
                ViewList = new List<BaseViewObject>();
                ViewList.AddRange(viewList);
            }
        }

        /// <summary>
        /// Same rule as the other overloads: null keeps the current TransCoordList, and anything
        /// else replaces it with a fresh list.
        /// </summary>
        public void SetList(List<TransCoord.KnownCoord> transCoordList)
        {
            if (transCoordList != null)
            {
                this.TransCoordList = new List<TransCoord.KnownCoord>();
                this.TransCoordList.AddRange(transCoordList);
            }
        }
        #endregion SetList
    }
}
