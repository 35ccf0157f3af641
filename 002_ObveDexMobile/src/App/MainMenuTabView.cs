/*
 * Defines the main-menu tab bar. The abstract base asks a subclass for its ordered TabItem list
 * and looks up one tab by its TabItemType, while two subclasses supply the lists for total-station
 * and GNSS use. Each TabItem is an immutable triple of label text, icon and tab type. Each lookup
 * calls GetMenuTabList again, so the list and its package checks are rebuilt on every call rather
 * than cached.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
    /// メインメニュー：タブ部
    /// </summary>
    public abstract class BaseMainMenuTabView
    {
        #region Enum TabItemType

        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum TabItemType
        {
            /// <summary>
            /// 工事
            /// </summary>
            Job,
            /// <summary>
            /// 測量
            /// </summary>
            Survey,
            /// <summary>
            /// 杭打ち
            /// </summary>
            Stakeout,
            /// <summary>
            /// COGO
            /// </summary>
            Cogo,
            /// <summary>
            /// ユーティリティ
            /// </summary>
            Utility
        }


        #endregion        
        
        #region プロパティ
        /// <summary>
        /// アイコンID
        /// </summary>
        public int IconID { get; private set; }

       /// <summary>
        /// テキスト
        /// </summary>
        public int Text { get; private set; }

        #endregion

        #region Abstractメソッド

        /// <summary>
        /// オブジェクトリスト作成
        /// </summary>
        /// <returns>リスト情報</returns>
        abstract public List<TabItem> GetMenuTabList();
        #endregion

        #region メニューアイテム取得

        /// <summary>
        /// メニューアイテム取得
        /// </summary>
        /// <param name="item">メニューアイテム</param>
        /// <returns>アイテム情報</returns>
        public TabItem GetMenuItemResources(TabItemType item)
        {
            // A fresh list is built per call, so the result reflects the package state at that
            // moment.
            List<TabItem> itemList = this.GetMenuTabList();
            return GetMenuItemResourcesMain(item, itemList);
        }

        /// <summary>
        /// メニューアイテム取得
        /// </summary>
        /// <param name="item">メニューアイテム</param>
        /// <param name="list">アイテムリスト</param>
        /// <returns>アイテム情報</returns>
        private static TabItem GetMenuItemResourcesMain(TabItemType item, List<TabItem> list)
        {
            if (list != null)
            {
                // Find returns the first item whose TabID matches, or null when none does; for
                // example, under the Limited package the lists omit the Cogo tab, so asking for
                // Cogo yields null.
                return list.Find(input => input.TabID == item);
            }
            else
            {
                // Covers a subclass whose GetMenuTabList returns null; callers then get null, just
                // as for a tab that is not in the list.
                return null;
            }
        }
        #endregion

        #region アイテム
        /// <summary>
        /// アイテム
        /// </summary>
        public class TabItem
        {
            /// <summary>
            /// チッププロセスオブジェクト
            /// </summary>
            /// <param name="text">テキスト。</param>
            /// <param name="iconID">アイコンID</param>
            /// <param name="tabID">タブID</param>
            public TabItem(string text, DrawableType iconID, TabItemType tabID)
            {
                // All three properties have private setters and are set only here, so a TabItem
                // never changes after construction.
                this.Text = text;
                this.IconID = iconID;
                this.TabID = tabID;
            }

            /// <summary>
            /// テキスト
            /// </summary>
            public string Text { get; private set; }

            /// <summary>
            /// アイコンID
            /// </summary>
            public DrawableType IconID { get; private set; }

            /// <summary>
            /// タブID
            /// </summary>
            public TabItemType TabID { get; private set; }
        }
        #endregion
    }

    /// <summary>
    /// メインメニュー：タブ部
    /// </summary>
    public class MainMenuTabTSView : BaseMainMenuTabView
    {
        #region オーバーライド 
        /// <summary>
        /// Returns Job, Survey, Stakeout, Cogo and Utility in that order, which is five tabs, or
        /// four when Cogo is dropped.
        /// </summary>
        public override List<TabItem> GetMenuTabList()
        {
            List<TabItem> tabItemList = new List<TabItem>();
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Job, DrawableType.MainMenu_Job, TabItemType.Job));
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Survey, DrawableType.MainMenu_Survey, TabItemType.Survey));
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Stakeout, DrawableType.MainMenu_Stakeout, TabItemType.Stakeout));

            // The Cogo tab is offered only when the Limited package check fails, and Utility is
            // added afterwards so it stays last either way.
            if (!AppPackageTool.CheckPackage(AppPackage.Limited))
            {
                tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Cogo, DrawableType.MainMenu_Cogo, TabItemType.Cogo));
            }
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Utility, DrawableType.MainMenu_Utility, TabItemType.Utility));

            return tabItemList;
        }

        #endregion
    }

    /// <summary>
    /// メインメニュー：タブ部
    /// </summary>
    public class MainMenuTabGNSSView : BaseMainMenuTabView
    {
        #region オーバーライド 
        /// <summary>
        /// Uses the same tabs, order and Limited rule as the TS list; the only difference is that
        /// the Survey tab uses the icon_antenna icon.
        /// </summary>
        public override List<TabItem> GetMenuTabList()
        {
            List<TabItem> tabItemList = new List<TabItem>();
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Job, DrawableType.MainMenu_Job, TabItemType.Job));
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Survey, DrawableType.icon_antenna, TabItemType.Survey));
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Stakeout, DrawableType.MainMenu_Stakeout, TabItemType.Stakeout));
            if (!AppPackageTool.CheckPackage(AppPackage.Limited))
            {
                tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Cogo, DrawableType.MainMenu_Cogo, TabItemType.Cogo));
            }
            tabItemList.Add(new TabItem(Properties.Resources.MainMenu_Utility, DrawableType.MainMenu_Utility, TabItemType.Utility));

            return tabItemList;
        }

        #endregion
    }
}
