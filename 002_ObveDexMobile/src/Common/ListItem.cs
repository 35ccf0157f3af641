/*
 * Pairs a title with a text for dialog lists. AddList appends a new item, first creating the list
 * when the caller passes null. The list is passed by reference so the caller's variable then
 * points at the new list.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// ダイアログ用リストアイテムクラス
    /// </summary>
    internal class ListItem
    {
        public ListItem(string title, string text)
        {
            Title = title;
            Text = text;
        }
        public string Title { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// リストに追加
        /// </summary>
        /// <param name="title"></param>
        /// <param name="text"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool AddList(string title, string text, ref List<ListItem> list)
        {
            ListItem add = new ListItem(title, text);
            if (list == null)
            {
                list = new List<ListItem>();
            }
            list.Add(add);
            // Always returns true.
            return true;
        }
    }
}
