/*
 * Keeps a history of up to 20 input strings and persists it through RegistryMgr under a key equal
 * to StackPath, with one value per slot named Stack00, Stack01 and so on. ReadStack loads the
 * saved slots in stored order into StackRegList and exposes them reversed in StackList, so the
 * newest entry comes first. WriteStack builds on that same StackRegList: it drops duplicates of
 * the item given to AddStack, appends that item as newest, trims the oldest beyond 20, rewrites
 * every slot, and writes an empty terminator slot. Call ReadStack and AddStack before WriteStack;
 * with an unread, empty StackRegList, only the new item is saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    public partial class StackTool
    {
        /// <summary>
        /// データタイプを指定してコンストラクタを起す、
        /// メンバを初期化する。
        /// </summary>
        public StackTool(StackDataType dataType)
        {
            // StackPath starts empty, so ReadStack and WriteStack do nothing until a caller sets
            // it.
            this.StackPath = string.Empty;
            this.StackList = new List<string>();
            this.StackRegList = new List<string>();
            this.AddItem = string.Empty;

            this.DataType = dataType;
        }

        /// <summary>
        /// 扱うデータタイプ
        /// </summary>
        public StackDataType DataType { get; private set; }

        #region List Add/Read

        /// <summary>
        ///  保存時に1つ追加しておく これを最後に出す
        /// </summary>
        private string AddItem { get; set; }

        /// <summary>
        /// スタックリスト。
        /// 引数によって変化する。
        /// 保存されている順序が逆となるので
        /// 要求する順序に対して逆へ詰め替えて返り値とする
        /// </summary>
        public List<string> StackList { get; private set; }

        /// <summary>
        /// 外部から設定できるものはスタック群のパス
        /// </summary>
        public string StackPath { get; set; }

        /// <summary>
        /// The number of slots read and kept: ReadStackMain stops after Stack19, and WriteStack
        /// trims the list back to this many.
        /// </summary>
        private static readonly int STACK_SIZE = 20;
        
        /// <summary>
        /// 保存されたスタックリスト。
        /// 保存されている順序がこちらの要求順序であり
        /// 保存時の先頭(保存順序的にValueName.Captionが若い)要素は、末尾に追加している
        /// </summary>
        private  List<string> StackRegList { get; set; }

        /// <summary>
        /// 保存時引数の文字列/書き込みコマンドで使用する
        /// </summary>
        /// <param name="inputItem"></param>
        public void AddStack(string inputItem)
        {
            // The item is only stored here; it is deduplicated and saved when WriteStack runs, and
            // a second AddStack before that replaces it.
            this.AddItem = inputItem;
        }


        /// <summary>
        /// 記録の読み出し
        /// </summary>
        public void ReadStack()
        {
            string stackPath = StackPath;

            if (!string.IsNullOrEmpty(stackPath))
            {
                // temp refers to the same list object as StackRegList, so ReadStackMain fills
                // StackRegList itself, which WriteStack later builds on.
                var temp = StackRegList;

                // 読み出し/内部に格納する順序的は要求順序
                // の記録セットとなる
                StackTool.ReadStackMain(
                    stackPath,
                    ref temp);

                // 要求順序を逆に詰め替える
                // ここで詰め替えるのは先頭(若いValueName.Caption)へ
                // 追加していくがイメージでは Addで末尾に追加していくのを
                // filoで扱うためvalue.initから逆にListに格納する
                StackList.Clear();

                // Copying and then reversing puts the last saved slot first: slots Stack00 "a" and
                // Stack01 "b" give StackList "b", "a".
                foreach (var item in temp)
                {
                    StackList.Add(item);
                }
                // StackList を逆に詰め替える
                StackList.Reverse();
            }
        }

        /// <summary>
        /// 記録の取得
        /// </summary>
        /// <param name="stackPath">記録のパス</param>
        /// <param name="stackList">記録をそのままの順序で返す</param>
        private static void ReadStackMain(string stackPath, ref List<string> stackList)
        {
            // Clearing first means that a missing or empty Stack00 yields an empty list instead of
            // keeping earlier contents.
            stackList.Clear();
            string key = GetStackKey(stackPath);

            // カレントから順に
            for (int ii = 0; ii < STACK_SIZE; ++ii)
            {
                // スタック名を取得する
                string stackName = GetStackName(ii);
                // An absent value comes back as the empty default, which ends the read below.
                string item = RegistryMgr.GetValue(key, stackName, string.Empty);

                // 記録末尾　"\0" で終わる
                Match mat = Regex.Match(item, @"[\0]");
                // Everything from the first NUL character on is dropped, so "ab\0xyz" is kept as
                // "ab".
                if (mat.Success)
                {
                    // 現在のポインタから末尾は無視する
                    item = item.Substring(0, mat.Index);
                }
                // The first empty slot ends the history, and later slots are not read even if they
                // hold text; WriteStack's empty terminator relies on this to hide leftovers from a
                // longer earlier list.
                if (item == string.Empty)
                {
                    return; // 記録終了
                }

                stackList.Add(item);
            }
        }


        /// <summary>
        /// 記録の取得/書き込み
        /// </summary>
        public void WriteStack()
        {
            string stackPath = StackPath;

            if (!string.IsNullOrEmpty(stackPath))
            {
                // This is the same list as StackRegList, so the edits below stay in the instance
                // for the next write.
                var temp = StackRegList;

                // 重複項目を削除する
                StackTool.RemoveDuplicateItem(this.AddItem, this.DataType, ref temp);

                // Addで格納して一番古い(Filo格納のため)つながりで格納する。
                temp.Add(this.AddItem);

                // 記録数が制限うを超えた場合は、最も古い記録から削除
                if (temp.Count > STACK_SIZE)
                {
                    // Only one item is removed because deduplication plus one append grows the
                    // list by at most one: 20 loaded entries plus 1 new entry make 21, so slot 0
                    // is dropped, leaving 20.
                    temp.RemoveAt(0);
                }

                // 記録格納
                string name = string.Empty;
                string key = StackTool.GetStackKey(stackPath);

                // 書き込み用は言われた順序(Filo)でそのまま格納する
                for (int ii = 0; ii < temp.Count; ++ii)
                {
                    name = GetStackName(ii);
                    // Slot numbers follow list order, so the oldest entry goes to Stack00 and the
                    // new item to the last written slot.
                    RegistryMgr.SetValue(key, name, temp[ii]);
                }


                // 記録終了
                name = StackTool.GetStackName(temp.Count);
                // An empty value is written just past the last entry so that ReadStackMain stops
                // there; with 20 entries this is Stack20, which the read loop never reaches
                // anyway.
                RegistryMgr.SetValue(key, name, string.Empty);
            }
        }

        /// <summary>
        /// 重複項目の削除。
        /// 測点の場合：英字、数字が同じ場合は、前に来ていた方を削除する
        /// それ以外：完全に同じ文字列は削除
        /// </summary>
        /// <param name="inputName">入力文字列</param>
        /// <param name="dataType">文字のタイプ</param>
        /// <param name="stackList">操作対象</param>
        private static void RemoveDuplicateItem(string inputName, StackDataType dataType, ref List<string> stackList)
        {
            // If two point names split into the same header and number, the older one is removed
            // even when their remaining text differs; if the input cannot be split, its head is
            // empty, and every stored item that also cannot be split is removed.
            if (dataType == StackDataType.PointName)
            {
                string headerInput = StackTool.GetPointNameHeader(inputName);

                stackList.RemoveAll(item => (StackTool.GetPointNameHeader(item) == headerInput));
            }

            // Exact matches are removed for every data type, point names included.
            stackList.RemoveAll(item => item == inputName);
        }

        /// <summary>
        /// 測点文字列の先頭の英字と数値の取得
        /// </summary>
        /// <param name="input">IN 測点文字列</param>
        /// <returns>Out 英字と数値部分</returns>
        private static string GetPointNameHeader(string input)
        {
            // 頭文字列と数値に分けて取得
            string header = string.Empty;
            string numStr = string.Empty;
            string footer = string.Empty;

            // 引数の文字列を分解
            if (StringToolDivide.DivideNumString(input, ref header, ref numStr, ref footer))
            {
                // The comparison key is the header plus the number, with the remaining text left
                // out.
                return header + numStr;
            }
            else
            {
                // A failed split gives the empty string, which makes all unsplittable names
                // compare equal in RemoveDuplicateItem.
                return string.Empty;
            }
        }

        #endregion List Add/Read

        /// <summary>
        /// 保存名の取得(辞書格納用キー(拡張子抜き絶対パス))
        /// </summary>
        /// <param name="dataCenter">データセンター(nullのときは相対パスを返す)</param>
        /// <param name="path">スタック群のベースのパス相対表記 絶対表記かしても良い。</param>
        /// <returns>辞書用キー</returns>
        public static string GetStackPath(DataCenter dataCenter, string path)
        {
            // Without a data center the path stays relative under App.Stack; in either branch,
            // Path.Combine returns path itself when path is already rooted.
            if (dataCenter == null)
            {
                // スタック用の相対FULLパスをそのまま返す
                return Path.Combine(@"App.Stack", path);
            }
            // ディレクトリの絶対パスFULLパスと、相対パスからスタック用の絶対FULLパスを作成して返す
            return Path.Combine(dataCenter.JobInfo.StackPath, path);
        }

        private static string GetStackKey(string fullPath)
        {
            // The full path is used unchanged as the registry key.
            return fullPath;
        }

        /// <summary>
        /// 保存名の取得(辞書格納用ValueName)
        /// </summary>
        /// <param name="index">記録のインデックス</param>
        /// <returns>辞書用Content名</returns>
        private static string GetStackName(int index)
        {
            // The index is zero-padded to two digits: 3 gives "Stack03" and 20 gives "Stack20".
            return "Stack" + index.ToString("00");
        }
    }
}
