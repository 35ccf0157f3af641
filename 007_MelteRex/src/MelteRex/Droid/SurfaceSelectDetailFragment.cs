/*
 * Shows details for one surface, with the view built on the data center's database connection and
 * the surface ID taken from the parameters passed by the calling screen.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	public class SurfaceSelectDetailFragment : BaseFragment
	{

		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new SurfaceSelectDetailView(dataCenter.DBConnection);
		}

		/// <summary>
		/// 親からのパラメータを取得する
		/// </summary>
		protected override void OnGetParcelableData()
		{
			try
			{
				base.OnGetParcelableData();

				this.ParcelableData = GetParcelableExtra();

				if (Instance is SurfaceSelectDetailView instance)
				{
					// With no passed data, the ID is 0.
					instance.SurfaceID = this.ParcelableData != null ? this.ParcelableData.ID : 0;
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

	}
}
