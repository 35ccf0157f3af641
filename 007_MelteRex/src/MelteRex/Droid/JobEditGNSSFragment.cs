/*
 * Edits a job's GNSS settings. The fragment builds a JobEditGNSSView directly on the passed data
 * center and shows the OK button on start. On OK it runs the view's DoWork and then closes the
 * module.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobEditGNSS(現場のGNSS設定編集)のFragment
	/// <br>Note	: BaseFragmentの派生クラスであり、現場のGNSS設定の「編集」画面を表示する。<br /></br>
	/// </summary>
	public class JobEditGNSSFragment : BaseFragment
    {
        /// <summary>
        /// 各画面毎に専用のIDataViewを生成して返す
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        /// <remarks>BaseFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
			// Unlike the JobLogic-supplied views used by the job-creation screens, this view is
			// constructed fresh from the dataCenter argument each time.
			return new ObveDex.Mobile.App.JobEditGNSSView(dataCenter);
        }

        /// <summary>
        /// 呼び出しは Android Runtimeで行われます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OKボタンを表示しておく
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「OK」ボタンがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobEditGNSSView;
                if (null != view)
                {
                    view.DoWork();
                    // FinishModule runs only after DoWork returns normally. If DoWork throws, the
                    // catch reports it and the screen stays open.
                    FinishModule();
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
