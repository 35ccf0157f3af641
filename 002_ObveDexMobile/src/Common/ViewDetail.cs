/*
 * Read-only detail row holding a title in TextMain and a formatted value in TextData, or an image
 * with text. Every constructor runs Initialize first, which sets the Detail control type, an empty
 * TextSub, TripleColumn false and a digits input scope, and then fills in its own fields.
 */
using ObveDex.Mobile.App;
using System;
using System.Windows.Input;

namespace ObveDex.Mobile.Common
{
    public class ViewDetail : BaseViewObject
    {
        public ViewDetail()
        {
            Initialize();
        }

        private void Initialize()
        {
            TextSub = string.Empty;
            this.ViewControlType = ViewControlType.Detail;
            this.TripleColumn = false;
            InputScope input = new InputScope();
            InputScopeName inputName=new InputScopeName();
            inputName.NameValue=InputScopeNameValue.Digits;
            input.Names.Add(inputName);
            InputScopeName = input;
        }
        
		/// <summary>
        /// アイテムをイメージと文字で登録
        /// </summary>
       public ViewDetail(System.Windows.Media.Imaging.BitmapFrame image,string item)
        {
            Initialize();
            Image = image;
            TextMain = item;
        }

        public ViewDetail(System.Windows.Media.Imaging.BitmapFrame image,string item, EventHandler function)
        {
            Initialize();
            Image = image;
            TextMain = item;
            // Subscribes the handler's Invoke to SelectedChanged, so the handler runs on every
            // selection change.
            SelectedChanged += function.Invoke;
        }

        /// <summary>
        /// アイテムをタイトルと文字で登録
        /// </summary>
        public ViewDetail(string titleText, string item)
        {
            Initialize();
            TextMain = titleText;
            TextData = item;
        }

        /// <summary>
        /// アイテムをタイトルと文字で登録
        /// </summary>
        public ViewDetail(string titleText, bool item)
        {
            Initialize();
            TextMain = titleText;
            // ViewBool.ToString supplies the display text for the bool.
            TextData = ViewBool.ToString(item);
        }

        /// <summary>
        /// アイテムをタイトルと文字で登録
        /// </summary>
        public ViewDetail(string titleText, Distance item)
        {
            Initialize();
            TextMain = titleText;
            TextData = AppResources.ToString(item);
        }

        /// <summary>
        /// アイテムをタイトルと文字で登録
        /// </summary>
        public ViewDetail(string titleText, double item)
        {
            Initialize();
            TextMain = titleText;
            // Fixed three decimals: 1.23456 shows as "1.235" and 2 as "2.000".
            TextData = item.ToString("F3");
        }

        /// <summary>
        /// アイテムをタイトルと文字で登録
        /// </summary>
        public ViewDetail(string titleText, Angle item)
        {
            Initialize();
            TextMain = titleText;
            TextData = AppResources.ToString(item);
        }

        /// <summary>
        /// アイテムをタイトルと文字で登録
        /// </summary>
        public ViewDetail(string titleText, DateTime item)
        {
            Initialize();
            TextMain = titleText;
            // ToLocalTime leaves a Local value unchanged and treats an Unspecified Kind as UTC, so
            // an Unspecified time is shifted as if it were UTC.
            TextData = item.ToLocalTime().ToString();
        }

        /// <summary>
        /// アイテムがストリングの場合に使用
        /// </summary>
        public bool TripleColumn { get; set; }
    }
}
