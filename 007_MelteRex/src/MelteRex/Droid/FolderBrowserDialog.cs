/*
 * Shows a Windows Forms folder picker in place of an Android one, opening at inputPath and passing
 * the chosen path to the callback only when the user confirms with OK.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using ObveDex;
using ObveDex.Mobile.App;
using System;
using WinForms = System.Windows.Forms;

namespace MelteRex.Droid
{
    public class FolderBrowserDialog
    {
        public FolderBrowserDialog(BaseDependOnOSFragment fragment)
        {
        }

        /// <summary>
        /// フォルダブラウザを表示するには
        /// </summary>
        public void ShowDialog(string inputPath, Action<string> action)
        {
            // The using block disposes the dialog once it closes; cancel leaves action uncalled,
            // and a null action is skipped.
            using (var fbd = new WinForms.FolderBrowserDialog())
            {
                fbd.Description = AppResources.CommonMessage_SelectFolder;
                fbd.SelectedPath = inputPath;

                if (fbd.ShowDialog() == WinForms.DialogResult.OK)
                {
                    action?.Invoke(fbd.SelectedPath);
                }
            }
        }

        public void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
        }
    }
}
