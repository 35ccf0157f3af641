/*
 * Sets up a fragment screen by creating its view-logic object once and then handing it to control
 * setup. The constructor builds the XAML controls, passes the three content lists to
 * InitialzeControls and shows the back button. OnCreateView asks the subclass factory
 * OnCreateInstance for an Instance, lets OnGetParcelableData add extra data, then calls
 * OnInitialzeView and InitializeControls. Any exception is shown through MesBox and the method
 * returns whatever root it has so far.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    public abstract partial class BaseTowColumnsFragment : BaseDependOnOSCoreFragment
    {
        public BaseTowColumnsFragment()
            : base()
        {
            this.InitializeComponent();
            this.InitialzeControls(ContentListTop, ContentList, ContentListButton);
            this.VisibleButtonBack = true;
        }

        /// <summary>
        /// 画面制御ロジック取得する
        /// </summary>
        protected BaseView Instance
        {
            get;
            set;
        }

        protected override Android.Views.View InitializeControls(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, BaseView input)
        {
            this.OnInitializeControls(input, this.ContentList, this.ContentListTop);

            return null;
        }

        /// <summary>
        /// 画面を生成処理
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            Android.Views.View root = null;
            try
            {
                // Instance is created only on the first call, so later view creations reuse the
                // same object and the state it holds.
                if (this.Instance == null)
                {
                    Instance = OnCreateInstance(GlobalData.DataCenter);
                    // This runs only right after creation, so subclasses copy extra data into a
                    // fresh Instance and never into a reused one.
                    OnGetParcelableData();
                }

                if (Instance != null)
                {
                    Instance.OnInitialzeView();
                    root = this.InitializeControls(inflater, container, Instance);
                }

            }
            catch (System.Exception e)
            {
                // After an exception, root keeps the value it had before the failing step.
                MesBox.ShowUnexpected(e);
            }
            return root;
        }

        /// <summary>
        /// そのほかのデータをInstanceに引き入れる処理
        /// </summary>
        protected virtual void OnGetParcelableData()
        {
        }

        /// <summary>
        /// 画面処理のインスタンスを生成する処理
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected abstract BaseView OnCreateInstance(DataCenter dataCenter);
    }
}
