namespace MelteRex.Droid
{
	/// <summary>
	/// Web表示画面の基底Fragment
	/// <br>Note	: BaseCoreFragmentの派生クラスであり、Web表示を行う画面の基底となる。<br /></br>
	/// </summary>
	public class WebViewFragment : BaseCoreFragment
    {
		/// <summary>
		/// overrideしないといけないメソッド.
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
		{
			// Returns null, so subclasses must override this to get a view.
			return null;
		}
	}
}
