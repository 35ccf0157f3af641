/*
 * Both methods read the separator from the current culture on each call, so a culture change takes
 * effect at once. Replace prepares typed text for culture-sensitive parsing, for example before
 * Distance.Parse calls double.Parse, and ReplaceToPeriod turns culture-formatted numbers back into
 * period form for files.
 */
using System.Globalization;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 小数点文字の変換を行います。
	/// 入力文字列は現在のカルチャの小数点文字に、出力ファイル用の文字列はピリオドに揃えます。
	/// </summary>
	public static class NumberDecimalSeparator
	{
		/// <summary>
		/// 現在のカルチャの小数点文字
		/// </summary>
		private static string CurrentSeparator
		{
			get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
		}

		/// <summary>
		/// 入力文字列の小数点文字（ピリオドまたはカンマ）を現在のカルチャの小数点文字に変換します。
		/// 例: カンマを小数点とするカルチャで "1.25" は "1,25" になります。
		/// 現在の小数点文字が既に含まれている場合は、もう一方の文字を桁区切りとみなして変更しません。
		/// </summary>
		/// <param name="input">入力文字列</param>
		/// <returns>変換後の文字列</returns>
		public static string Replace(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return input;
			}
			string separator = CurrentSeparator;
			string other = (separator == ".") ? "," : ".";
			// Text with neither character, such as "12", is returned as is. Under a comma culture
			// "1.000,5" already holds a comma, so its period is kept as a group separator.
			if (input.Contains(separator) || !input.Contains(other))
			{
				return input;
			}
			return input.Replace(other, separator);
		}

		/// <summary>
		/// 現在のカルチャの小数点文字をピリオドに変換します（ファイル出力用）。
		/// </summary>
		/// <param name="input">入力文字列</param>
		/// <returns>変換後の文字列</returns>
		public static string ReplaceToPeriod(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return input;
			}
			string separator = CurrentSeparator;
			if (separator == ".")
			{
				return input;
			}
			// Every occurrence of the culture's separator is replaced, not only the first.
			return input.Replace(separator, ".");
		}
	}
}
