/*
 * Provides the prefix-setting step of job creation. The fragment takes its view from
 * GlobalData.JobLogic, and when OnDoWork is requested it runs that view's DoWork, reporting any
 * exception through MesBox.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobCreate(接頭語設定)のFragment
	/// <br>Note	: BaseInitSettFragmentの派生クラスであり、現場作成の「接頭語設定」画面を表示する。<br /></br>
	/// </summary>
	public class JobCreatePrefixFragment : BaseInitSettFragment
	{
		/// <summary>
		/// 各画面毎に専用のIDataViewを生成して返す
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		/// <remarks>Fragmentの内部でIDataViewの生成が必要な場合は、派生Fragmentでオーバーライドする。</remarks>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
		{
			return GlobalData.JobLogic.GetJobCreatePrefixView();
		}
		/// <summary>
		/// 処理実行時に要求されます。
		/// </summary>
		public override void OnDoWork()
        {
			try
            {
				// The cast yields null if Instance is not a JobCreatePrefixView, and then no work
				// runs.
				var view = Instance as ObveDex.Mobile.App.JobCreatePrefixView;
				if (null != view)
                {
					view.DoWork();
                }
            }
			catch (Exception ex)
            {
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

		
	}
}
