/*
 * Shared base for the coordinate-input screens. On start it sets the OK button caption to the
 * record caption. The list item menu opens the registered-code utility screen, and a string
 * returned from another screen is written into the view's point code. Every handler passes
 * exceptions to MesBox.ShowUnexpected instead of letting them escape.
 */
using System;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    public abstract class BaseCoordInputFragment : BaseFragment
    {
        /// <summary>
        /// ListView_ItemMenuClick.<br/>
        /// 登録コードの〇ボタン　←ここに飛ぶ.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                base.OnListView_ItemMenuClick(sender, e);
                // The base menu handling finishes first, then the utility screen opens with no
                // callback. Its result comes back through OnActivityResult.
                base.StartFragmentEx(typeof(UtilityRegCodeFragment), (Action)null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnStart.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Set after base.OnStart, so this caption replaces any caption the base assigns
                // there.
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                var resultData = this.GetResultExtraEx(data);
                var instance = this.Instance as BaseCoordInputView;
                // A missing or empty result string leaves the current point code unchanged.
                if (instance != null && resultData != null && !string.IsNullOrEmpty(resultData.String))
                {
                    instance.ViewPointCode.Item = resultData.String;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
