/*
 * Select-type view object offering two record choices, None and Recored, each paired with fixed
 * display text. Item stores the chosen value with its text, and ToString returns the text of the
 * current selection.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    public class ViewRecordType : ViewObject
    {
        public ViewRecordType()
        {

            StackList.Add(new SelectItemData(RecordType.None,ToString(RecordType.None)));
            StackList.Add(new SelectItemData(RecordType.Recored,ToString(RecordType.Recored)));
            this.ViewControlType = ViewControlType.Select;
        }
        public RecordType Item
        {
            get
            {
                return (RecordType)SelectItemData.Data;
            }
            set
            {
                SetData(value,ToString(value));
            }
        }

        public override string ToString()
        {
            return SelectItemData.Text;
        }

        /// <summary>
        /// Any value other than Recored, None included, gets the not-recorded text.
        /// </summary>
        private static string ToString(RecordType type)
        {
            switch (type)
            {
                case RecordType.Recored:
                    return  "記録する";
                default:
                    return "記録しない";
            }
        }
    }
}
