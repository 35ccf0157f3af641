/*
 * Shows a passcode entry field and a read-only device identifier derived from the MAC address, and
 * validates the entered passcode. OnInitialzeView pre-fills the field with the stored passcode and
 * remembers it. DoWork checks the format locally, verifies the code through
 * AppPackageTool.CheckCode, and reports whether the accepted code differs from the one shown at
 * start.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class AuthorizationCheckView : BaseReferencePositionView
    {
        #region Public Member

        public AuthorizationCheckView()
        {
            Initialize();
        }

        public ViewString ViewPasscode { get; private set; }
        public ViewString ViewMacAddress { get; private set; }

        /// <summary>
        /// Only a non-empty stored passcode is copied in; otherwise _oriPasscode stays empty and
        /// any accepted entry then counts as changed.
        /// </summary>
        public override void OnInitialzeView()
        {
            var passcode = AppPackageTool.PassCode;
            if (!string.IsNullOrEmpty(passcode))
            {
                ViewPasscode.Item = passcode;
                _oriPasscode = passcode;
            }

            // Colons are removed before InsertBlankAndroidR formats the identifier for display.
            string mac = Utility.GetMacAddress().Replace(":", "");
            ViewMacAddress.TextData = Utility.InsertBlankAndroidR(mac);
        }

        /// <summary>
        /// Returns (false, false) on a bad format or a rejected code, each after a warning. On
        /// success the second flag compares the entry with _oriPasscode; for example, no stored
        /// code plus a valid entry gives (true, true).
        /// </summary>
        public async Task<(bool result, bool isChangePasscode)> DoWork()
        {
            var passCode = ViewPasscode.Item;

            if (CheckInputData(passCode))
            {
                var check = await AppPackageTool.CheckCode(passCode);
                if (!check)
                {
                    await MesBox.ShowWarningAsync(Properties.Resources.AuthorizationMessage_WrongPasscode);
                    return (false, false);
                }

                var isChangePasscode = _oriPasscode != passCode;

                return (true, isChangePasscode);
            }
            return (false, false);
        }

        /// <summary>
        /// Accepts exactly 20 characters only; null, empty and any other length all show the same
        /// input-passcode warning. The field's Max of 20 matches this length.
        /// </summary>
        private static bool CheckInputData(string passCode)
        {
            if (string.IsNullOrEmpty(passCode))
            {
                MesBox.ShowWarning(Properties.Resources.AuthorizationMessage_InputPasscode);
                return false;
            }
            else
            {
                if (passCode.Length != 20)
                {
                    MesBox.ShowWarning(Properties.Resources.AuthorizationMessage_InputPasscode);
                    return false;
                }
            }

            return true;
        }

        public override void OnGetViewData()
        {
        }

        #endregion Public Member

        #region Private Member

        private string _oriPasscode = string.Empty;

        /// <summary>
        /// Rows are added in display order: passcode, its help text, an empty spacer row, the
        /// read-only identifier, then its help text.
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Properties.Resources.Authorization_Title;

            LayoutType = LayoutType.Normal;

            ViewPasscode = new ViewString();
            ViewPasscode.TextMain = Properties.Resources.Authorization_Passcode;
            ViewPasscode.Min = 0;
            ViewPasscode.Max = 20;
            ViewList.Add(ViewPasscode);

            var listView = ViewList;
            ListTool.AddHelpMessage(Properties.Resources.AuthorizationHelpMessage_Passcode, ref listView, true);
            ListTool.AddList(string.Empty, string.Empty, ref listView);

            ViewMacAddress = new ViewString();
            ViewMacAddress.TextMain = Properties.Resources.AppAbout_IDNumber;
            ViewMacAddress.ReadOnly = true;
            ViewList.Add(ViewMacAddress);
            var listView2 = ViewList;
            ListTool.AddHelpMessage(Properties.Resources.AuthorizationHelpMessage_SerialNo, ref listView2, true);
        }
        #endregion Private Member
    }
}
