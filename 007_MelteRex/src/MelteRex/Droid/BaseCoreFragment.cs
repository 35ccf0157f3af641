/*
 * Builds a fragment's view lazily: the first OnCreateView call asks the subclass for its BaseView
 * through OnCreateInstance and then lets OnGetParcelableData load any passed-in values. Every call
 * initializes that instance and hands it to InitializeControls. Exceptions are shown through
 * MesBox, and the method then returns null.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Xml.Serialization;

namespace MelteRex.Droid
{
    public abstract class BaseCoreFragment : BaseDependOnOSCoreFragment
    {
        protected BaseView Instance { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            try
            {
                // Instance survives later calls, so creation and parcel loading run once; a null
                // from OnCreateInstance skips initialization and returns null.
                if (Instance == null)
                {
                    // create instance
                    Instance = OnCreateInstance(GlobalData.DataCenter);

                    // set parcelable value
                    OnGetParcelableData();
                }

                if (Instance != null)
                {
                    // initialize view
                    Instance.OnInitialzeView();

                    // initialize controls
                    view = InitializeControls(inflater, container, Instance);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }

            return view;
        }

        protected abstract BaseView OnCreateInstance(DataCenter dataCenter);

        protected virtual void OnGetParcelableData() { }
    }
}
