/*
 * Copies the numeric measurements of an XSectionLineInfo and pairs each one with a display string
 * formatted by AppResources, so callers can show the values without formatting them again. The
 * constructor always runs Initialize first, so every string property is non-null, and they stay
 * empty when the input is null.
 */
#region Using Directives

using System;
using Common = ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
	#region 情報クラス
	/// <summary>
	/// モノ情報クラス
	/// </summary>
	public class XSectionLineInfoEx : XSectionLineInfo
	{
		public XSectionLineInfoEx(XSectionLineInfo input)
		{
			// Running Initialize before the null check means a null input still yields five empty
			// strings, while the numeric properties stay as the base class left them.
			this.Initialize();
			if (input != null)
			{
				this.Length = input.Length;
				this.LengthStr = AppResources.ToString(input.Length);

				this.Height = input.Height;
				this.HeightStr = AppResources.ToString(input.Height);

				this.LineWidth = input.LineWidth;
				this.LineWidthStr = AppResources.ToString(input.LineWidth);

				this.Slope = input.Slope;
				// Slope and SlopeRatio are formatted with ToString_rVp and ToString_rGd, unlike
				// the three distances, which use the plain ToString.
				this.SlopeStr = AppResources.ToString_rVp(input.Slope);

				this.SlopeRatio = input.SlopeRatio;
				this.SlopeRatioStr = AppResources.ToString_rGd(input.SlopeRatio);
			}
		}

		private void Initialize()
		{
			this.LengthStr		= String.Empty;
			this.HeightStr		= String.Empty;
			this.LineWidthStr	= String.Empty;
			this.SlopeStr		= String.Empty;
			this.SlopeRatioStr	= String.Empty;
		}


		#region プロパティ

		/// <summary>
		/// 長さ文字列
		/// </summary>
		public string LengthStr { get; private set; }

		/// <summary>
		/// 高さ文字列
		/// </summary>
		public string HeightStr { get; private set; }

		/// <summary>
		/// 幅文字列
		/// </summary>
		public string LineWidthStr { get; private set; }

		/// <summary>
		/// 傾斜文字列
		/// </summary>
		public string SlopeStr { get; private set; }

		/// <summary>
		/// 縦横比文字列
		/// </summary>
		public string SlopeRatioStr { get; private set; }

		#endregion
	}
	#endregion
}
