using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// AboutFragmentを生成するクラス
	/// </summary>
	public class AboutActivity : BaseActivity
	{
		/// <summary>
		/// ヘッダメニュー部に表示するタイトル
		/// </summary>
		public override string ApplicationTitle
		{
			get
			{
				// This is a fixed title, not a resource string.
				return "バージョン";
			}
		}

		/// <summary>
		/// 操作中かどうか
		/// </summary>
		public bool IsOperating { get; set; }

		/// <summary>
		/// インストール操作用リクエストコード
		/// </summary>
		public static readonly int PackageInstallerRequestCode = 5565;

		/// <summary>
		/// Android.App.Activity.OnCreate override method
		/// </summary>
		/// <param name="bundle"></param>
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);
				// The bundle is passed through so AboutFragment can restore its state.
				StartFragment(bundle, typeof(AboutFragment));
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}
	}
}//namespace
