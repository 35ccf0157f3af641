/*
 * Static helpers that open coordinate selection or input screens from a tapped
 * ViewSurveyCoordinate, and look up list items by the ID a screen received. Opening a screen packs
 * the item's ID and a type value into ParcelableData for the next fragment, and Find later matches
 * that ID against a list.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace MelteRex.Droid
{
    public class CoordSelectModuleFragment
    {
        public static bool ShowCoordSelectFragment(ViewObject itemData, BaseDependOnOSFragment fragment)
        {
            // Returns false without doing anything for items of another type or a null host
            // fragment, which lets callers tell whether a screen was requested.
            if (itemData is ViewSurveyCoordinate viewCoord && fragment != null)
            {
                var data = new ParcelableData
                {
                    ID = viewCoord.ID,
                    Int = (int)viewCoord.SearchPointType,
                    CoordID = viewCoord.Item.CoordID,
                };
                StartFragment(viewCoord.SearchPointType, fragment, data);
                // True is returned even for search types that StartFragment skips, so true does
                // not prove that a screen opened.
                return true;
            }
            return false;
        }

        private static void StartFragment(CoordSelectModule.Type type, BaseDependOnOSFragment fragment, ParcelableData sendData)
        {
            // Only the six listed types open the coordinate tab screen; standard section, control
            // point, section break and any other value open nothing.
            switch (type)
            {
                case CoordSelectModule.Type.LineButBve:
                case CoordSelectModule.Type.LineButMin:
                case CoordSelectModule.Type.Mark:
                case CoordSelectModule.Type.InstrumentNoOffset:
                case CoordSelectModule.Type.Center:
                case CoordSelectModule.Type.Instrument:
                    fragment.StartFragment(typeof(CoordSelectTabFragment), sendData);
                    break;
                case CoordSelectModule.Type.StandardSection:
                case CoordSelectModule.Type.ControlPoint:
                case CoordSelectModule.Type.SectionBreak:
                default:
                    break;
            }
        }

        public static bool ShowCoordInputFragment(ViewObject itemData, BaseDependOnOSFragment fragment, System.Type nextFragment)
        {
            if (itemData is ViewSurveyCoordinate viewCoord && fragment != null)
            {
                var data = new ParcelableData
                {
                    ID = viewCoord.ID,
                    Int = (int)viewCoord.Dimention,
                };

                // The parcel's Int carries the coordinate's dimension value, and the caller
                // chooses the target fragment type.
                fragment.StartFragment(nextFragment, data);
                return true;
            }
            return false;
        }

        public static BaseViewObject Find(ParcelableData data, List<BaseViewObject> viewList)
        {
            if (data != null && viewList != null)
            {
                // An ID of -1 means no selection and yields null without searching.
                if (data.ID != -1)
                {
                    // List.Find returns the first item with a matching ID, or null when none
                    // matches.
                    return viewList.Find(input => input.ID == data.ID);
                }
            }
            return null;
        }
    }
}
