/*
 * Screen listing the cross-section types of the road held by JobLogic, with the road name shown
 * above the list. OnInitialzeView adds one row per type. A row gets the current icon only when its
 * road is the data center's current road and its template matches the current cross-section type.
 * Each row keeps its XSectType as selection data, so the chosen type can be read back through
 * Item.
 */
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class XSectTypeSelectView : BaseView
    {
        #region PROPERTY
        private XSectTypeSelectView()
        {
        }

        public XSectTypeSelectView(JobLogic jobLogic, DataCenter dataCenter)
        {
            // Initialize runs before JobLogic and DataCenter are assigned, which works because it
            // does not use them.
            Initialize();
            JobLogic = jobLogic;
            DataCenter = dataCenter;
        }

        private JobLogic JobLogic { get; set; }

        private DataCenter DataCenter { get; set; }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle   = Resources.XSectTypeSelectTitle;
            LayoutType  = LayoutType.Normal;
            ViewListTop = new List<BaseViewObject>();
            // The road name row gives the label one part and the data three parts of the width.
            ViewRoadName = new ViewDetail();
            ViewRoadName.TextMain    = Resources.RoadManagerRoad_Name;
            ViewRoadName.TextMainWeight = 1.0f;
            ViewRoadName.TextDataWeight = 3.0f;
            ViewListTop.Add(ViewRoadName);
            ViewXSectTypeList = new List<View_XSectType>(); 
        }

        public List<View_XSectType> ViewXSectTypeList { get; private set;}

        public ViewDetail ViewRoadName { get; private set; }
        #endregion

        #region VIEW INIT
        public override void OnInitialzeView()
        {
            DataCenter dataCenter = DataCenter;
            ViewRoadName.TextData = JobLogic.Horizontal.Name;
            List<XSectType> xSectTypeList = XSectionControl.GetXSectTypeListByRoad(dataCenter, JobLogic.Horizontal.HorizontalID);
            // A null list leaves the screen showing only the road name.
            if(xSectTypeList != null)
            {
                foreach (XSectType item in xSectTypeList)
                {
                    View_XSectType viewData = new View_XSectType(item);
                    viewData.Image = AppResources.GetImage((dataCenter.Horizontal.HorizontalID == JobLogic.Horizontal.HorizontalID && item.TemplateID == dataCenter.XSectType.TemplateID) ? DrawableType.Icon_Job_Current : DrawableType.Icon_Job);
                    ViewXSectTypeList.Add(viewData);
                }
            }

            ViewList.AddRange(ViewXSectTypeList);
        }

        public class View_XSectType : ViewDetail
        {
            public View_XSectType()
            {
                Initialize();
            }

            /// <summary>
            /// The type name becomes the row's main text, and the data text starts empty.
            /// </summary>
            public View_XSectType(XSectType item)
                :base(item.Name, string.Empty)
            {
                Initialize();
                Item = item;
            }

            private void Initialize()
            {
                ViewControlType = ViewControlType.ListView;
            }

            /// <summary>
            /// The getter returns null when the selection data is not an XSectType.
            /// </summary>
            public XSectType Item
            {
                set
                {
                    SetData(value, value.Name);
                }
                get { return SelectItemData.Data as XSectType; }
            }
        }
        #endregion
    }
}
