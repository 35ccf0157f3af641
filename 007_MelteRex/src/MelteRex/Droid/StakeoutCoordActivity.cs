/*
 * Starts the coordinate stakeout flow: on creation it puts a new StakeoutLogic, bound to the data
 * center, into the shared GlobalData and opens the point selection tab fragment as the first
 * screen.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ﾀSﾀ[猬d[
	/// </summary>
	public class StakeoutCoordActivity : BaseActivity
	{
		/// <summary>
		/// ﾏPﾄｸﾛﾛｹﾋｸﾛ̉ﾂﾏﾌm?ﾌ@|ｴﾂｴｽﾄｸﾐﾄﾟｯﾝ
		/// </summary>
		public override string ApplicationTitle
		{
			get
			{
				return AppResources.MainMenu_Stakeout_Coord;
			}
		}

		/// <summary>
		/// ﾀｶｬﾏﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="bundle">ﾌｲﾀ@|ｴﾂｴｽﾄｸﾝｳﾌｷｯﾛｲﾄﾌｷｯ</param>
		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				// A new StakeoutLogic is made on each creation, so any stakeout state already held
				// in GlobalData is replaced.
				GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
				GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutCoordPointSelectTabFragment);
				this.StartFragment(bundle, typeof(StakeoutCoordPointSelectTabFragment));
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
