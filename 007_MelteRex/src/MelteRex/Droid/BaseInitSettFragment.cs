/*
 * Base for settings sub-screens that hand their edits to the view when the fragment goes away.
 * Each subclass builds its view in OnCreateInstance and implements OnDoWork by casting Instance to
 * that view and calling its DoWork. OnDestroy reaches OnDoWork through CallDoWork.
 * OnDestroyOptionsMenu also reaches it when the fragment sits inside a parent fragment, so a
 * nested fragment can run OnDoWork from both callbacks. Every exception on this path is caught and
 * shown with MesBox.ShowUnexpected rather than thrown out of a lifecycle callback.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 初期設定 サブ画面 基底 (クラス) 
    /// </summary>
    public abstract class BaseInitSettFragment : BaseFragment
    {
        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDestroyOptionsMenu()
        {
            try
            {
                // The base teardown runs first. OnDoWork errors are caught inside CallDoWork, so
                // they never reach the catch below.
                base.OnDestroyOptionsMenu();
                // A parent fragment is present only when this screen is hosted as a child, such as
                // a tab; a top-level fragment relies on OnDestroy alone.
                if (this.ParentFragment != null)
                {
                    this.CallDoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Fragment 破棄時の処理を実行します。
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                // Runs whatever ParentFragment is, so every subclass gets OnDoWork on destruction
                // as long as base.OnDestroy does not throw first.
                this.CallDoWork();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public abstract void OnDoWork();

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        private void CallDoWork()
        {
            try
            {
                // Subclass failures stop here, so the callers' own catch blocks only see errors
                // from the base lifecycle calls.
                this.OnDoWork();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　座標　画面 (クラス) 
    /// </summary>
    public class InitSettCoordFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The shared data passed in is not used; the coordinate view is built without it.
            return new InitSettCoordView();
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // The as cast yields null when no view was created or it is of another type, and
                // then nothing is saved.
                InitSettCoordView target = this.Instance as InitSettCoordView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　表示　画面 (クラス) 
    /// </summary>
    public class InitSettDisplayFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new InitSettDisplayView();
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                InitSettDisplayView target = this.Instance as InitSettDisplayView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 初期設定　単位　画面 (クラス) 
    /// </summary>
    public class InitSettUnitFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new InitSettUnitView();
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                InitSettUnitView target = this.Instance as InitSettUnitView;
                if (target != null)
                {
                    target.DoWork();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
