using System.Text;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 文字列の分解処理を提供します。
	/// </summary>
	public static class StringToolDivide
	{
		/// <summary>
		/// 文字列を反転します。例: "ABC12" は "21CBA" になります。
		/// </summary>
		/// <param name="input">入力文字列</param>
		/// <returns>反転した文字列（null は空文字）</returns>
		public static string StrRev(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return string.Empty;
			}
			char[] chars = input.ToCharArray();
			System.Array.Reverse(chars);
			return new string(chars);
		}

		/// <summary>
		/// 文字列を先頭の文字列・最初の数値・残りの文字列に分解します。
		/// 例: "No12A" は header "No"、numStr "12"、footer "A" になります。
		/// </summary>
		/// <param name="input">入力文字列</param>
		/// <param name="header">先頭の文字列</param>
		/// <param name="numStr">数値部分</param>
		/// <param name="footer">数値の後ろの文字列</param>
		/// <returns>true:数値部分あり false:数値部分なし</returns>
		public static bool DivideNumString(string input, ref string header, ref string numStr, ref string footer)
		{
			header = string.Empty;
			numStr = string.Empty;
			footer = string.Empty;
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}

			int start = 0;
			while (start < input.Length && !IsDigit(input[start]))
			{
				++start;
			}
			if (start >= input.Length)
			{
				// 数値なし
				return false;
			}
			int end = start;
			var number = new StringBuilder();
			while (end < input.Length && IsDigit(input[end]))
			{
				number.Append(input[end]);
				++end;
			}

			header = input.Substring(0, start);
			numStr = number.ToString();
			footer = input.Substring(end);
			return true;
		}

		/// <summary>
		/// 半角数字のみを数値として扱います。
		/// </summary>
		private static bool IsDigit(char c)
		{
			return (c >= '0' && c <= '9');
		}
	}
}
