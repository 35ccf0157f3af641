/*
 * Two list fragments over the all-coordinates view. The plain one only supplies the view, and the
 * Ex variant also shows the OK button captioned New.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント一覧リスト
    /// </summary>
    public class CoordSelectListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectListAllView(dataCenter);
        }
    }


    /// <summary>
    /// Used by the coordinate tab screen for line, mark and instrument types; the inherited list
    /// gains a New button.
    /// </summary>
    public class CoordSelectListExFragment : CoordSelectListFragment
    {
        public override void OnStart()
        {
            try
            {
                //他画面の処理を実行
                base.OnStart();

                //新規は新規入力である
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_New; //"New";

            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }      
    }
}
