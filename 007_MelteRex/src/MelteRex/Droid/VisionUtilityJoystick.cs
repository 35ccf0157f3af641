/*
 * Sets up the joystick screens. An activity titled with the joystick tab name hosts
 * UtilityJoystickFragment directly. Two tab containers each pair a Search tab with a joystick tab.
 * They differ in base class and joystick fragment: UtilityJoystickFragment under
 * BaseTabVisionFragment, and UtilityJoystickVideoFragment under BaseTabFragment. Both add their
 * tabs in OnCreate and select the joystick tab only on their first start.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// ジョイスティック アクティビティクラス
    /// </summary>
    public class UtilityJoystickActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションタイトル（MainMenuで選択した機能）
        /// </summary>
        public override string ApplicationTitle => UtilityJoystickView.TabName;

        /// <summary>
        /// アクティビティ生成処理
        /// </summary>
        /// <param name="bundle">状態</param>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The saved bundle is passed through, as in the other activities that host a
                // single fragment.
                StartFragment(bundle, typeof(UtilityJoystickFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// TAB機能
    /// </summary>
    public class UtilityJoystickTabVisionFragment : BaseTabVisionFragment
    {
        /// <summary>
        /// フラグメント生成処理
        /// </summary>
        /// <param name="savedInstanceState">状態</param>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // The order of the adds sets the tab indices: Search is index 0 and Joystick is
                // index 1, which OnStart relies on.
                TabContent item1 = new TabContent(typeof(UtilitySearchFragment), UtilitySearchView.TabName);
                TabContent item2 = new TabContent(typeof(UtilityJoystickFragment), UtilityJoystickView.TabName);

                TabContentList.Add(item1);
                TabContentList.Add(item2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // _isFirst starts true for each instance, so index 1, the Joystick tab, is
                // selected only on the first start. Later starts leave CurrentTab unchanged.
                if (_isFirst)
                {
                    CurrentTab = 1;
                    _isFirst = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #region "Variable"
        /// <summary>
        /// 起動完了チェック用
        /// </summary>
        private bool _isFirst = true;
        #endregion
    }

    /// <summary>
    /// TAB機能
    /// </summary>
    public class UtilityJoystickVisionTabFragment : BaseTabFragment
    {
        /// <summary>
        /// フラグメント生成処理
        /// </summary>
        /// <param name="savedInstanceState">状態</param>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                TabContent item1 = new TabContent(typeof(UtilitySearchFragment), UtilitySearchView.TabName);
                // Same layout as the vision container, but the joystick tab uses
                // UtilityJoystickVideoFragment; it is still index 1.
                TabContent item2 = new TabContent(typeof(UtilityJoystickVideoFragment), UtilityJoystickView.TabName);

                TabContentList.Add(item1);
                TabContentList.Add(item2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Same first-start rule: index 1 is selected once, after which CurrentTab is not
                // touched here.
                if (_isFirst)
                {
                    CurrentTab = 1;
                    _isFirst = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #region "Variable"
        /// <summary>
        /// 起動完了チェック用
        /// </summary>
        private bool _isFirst = true;
        #endregion
    }
}
