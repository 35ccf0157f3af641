/*
 * Title row: a BaseViewObject whose only set-up is the Title control type.
 */
namespace ObveDex.Mobile.Common
{
    public class ViewTitle : BaseViewObject
    {
        public ViewTitle()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.ViewControlType = ViewControlType.Title;
        }
    }
}
