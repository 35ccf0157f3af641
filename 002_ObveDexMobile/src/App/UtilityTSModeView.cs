/*
 * Keeps the TSControl reference supplied by its caller, builds no view fields, and does nothing
 * when its tab is shown.
 */
#region

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    public class UtilityTSModeView : BaseView
    {
        #region == コンストラクタ ==

        public UtilityTSModeView(TSControl tsControl)
        {
            TSControl = tsControl;
        }

        #endregion

        private TSControl TSControl { get; set; }
        
        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
        }
    }
}
