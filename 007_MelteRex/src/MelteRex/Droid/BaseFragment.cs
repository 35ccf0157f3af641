/*
 * Root fragment that creates and keeps the screen's view model (Instance) and builds the Android
 * view from it. OnCreateView makes the model only the first time, through the subclass's
 * OnCreateInstance with the shared data center, and then lets the subclass read navigation data.
 * On every call, it reinitializes the model and inflates the controls. List stack clicks and popup
 * menu clicks are forwarded, together with Instance, to shared handlers.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 基底フラグメントクラス
    /// </summary>
	public abstract class BaseFragment : BaseDependOnOSFragment
	{
        /// <summary>
        /// オブジェクトを作成
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected abstract BaseView OnCreateInstance(DataCenter dataCenter);
        /// <summary>
        /// 画面情報オブジェクト
        /// </summary>
        protected BaseView Instance
        {
            // Null until the first OnCreateView. After that, it survives later view re-creations,
            // so the model state is kept while the Android view is rebuilt.
            get;
            set;
        }
        #region Override events

        /// <summary>
        /// 最初に呼ばれるイベント関数
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns>View</returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View ret = null;
            try
            {
                // Only the first creation builds the model. Later calls reuse it, so
                // OnGetParcelableData runs just once per instance.
                if (Instance == null)
                {
                    Instance = OnCreateInstance(GlobalData.DataCenter);
                    // Called after Instance is assigned, so overrides can cast Instance to their
                    // view type.
                    OnGetParcelableData();
                }
                if (Instance != null)
                {
                    // Runs on every view creation, including re-creations with an existing model,
                    // before the controls are built from it.
                    Instance.OnInitialzeView();
                    ret = InitializeControls(inflater, container, Instance);
                }
            }
            catch (System.Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
            // Null when the model couldn't be created or an exception was shown.
            return ret;
        }

        /// <summary>
        /// Parcel内のデータを取得
        /// </summary>
        protected virtual void OnGetParcelableData()
        {
        }

        #endregion Override events

        #region Common events

        /// <summary>
        /// ItemStackClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnListView_ItemStackClick(object sender, EventArgs e)
        {
            OnListViewItemStackClick(Instance, sender);
        }

        /// <summary>
        /// PopupMenu_ItemClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            OnPopupMenuItemClick(Instance, sender);
        }
        #endregion Common events
    }
}
