using ProjectSally.Model;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobDetail(現場管理・現場管理詳細)のFragment
	/// <br>Note	: BaseFragmentの派生クラスであり、現場管理と現場管理詳細の各画面を表示する。<br /></br>
	/// </summary>
	public class JobDetailFragment : BaseFragment
	{
		/// <summary>
		/// 各画面毎に専用のIDataViewを生成して返す
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		/// <remarks>BaseFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
		{
			// The same view serves both the job management screen and the job management detail
			// screen.
			return GlobalData.JobLogic.GetJobDetailView();
		}
	}
}
