/*
 * Handles the Z footer block of the APA coordinate format, the last state in both the import and
 * export state chains. On import it takes the block and checksum groups from a Z line and verifies
 * the checksum, throwing APA_ERR_CKSILLEGAL on a mismatch. On export it emits one "Z," line with
 * the line terminator. Both directions return null, which ends the caller's state loop.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// APA Coordinate Endステートクラス
    /// </summary>
    internal class APACoordEndState : State
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public APACoordEndState()
        {
            Type = StateType.APA_END;
        }

        /// <summary>
        /// インポート実行<br>
        /// データフォーマットからZブロック文字列の抽出
        /// </summary>
        /// <param name="context">処理委譲先</param>
        /// <param name="param">入力パラメータ</param>
        /// <param name="strLine">データフォーマット文字列</param>
        /// <returns>ステート</returns>
        public override async System.Threading.Tasks.Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            // Awaits an already completed task, so the method runs synchronously to its end.
            await System.Threading.Tasks.Task.Delay(0);
            string blockTemp;
            string sChksum;
            var regexZ = new Regex(RESTR_APA_BLOCK_Z);
            var matchZ = regexZ.Match(strLine);
            // A line that does not match the Z pattern gets no check and still ends the chain with
            // null.
            if (matchZ.Success)
            {
                string tMatch = matchZ.Groups["block"].Value;
                string cks = matchZ.Groups["cks"].Value;

                // The comma is appended before summing, so the checksum covers the trimmed block
                // text plus its comma.
                blockTemp = tMatch.Trim() + ",";

                sChksum = cks.Trim();

                if (CheckBcc(blockTemp, sChksum) == false)
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.APA_ERR_CKSILLEGAL);
                }
            }
            return null;
        }

        /// <summary>
        /// チェックサムの計算結果を比較する
        /// </summary>
        /// <param name="block">ブロック文字列</param>
        /// <param name="cks">チェックサム文字列</param>
        /// <returns>一致した場合true</returns>
        private static bool CheckBcc(string block, string cks)
        {
            // Adds the character codes into a byte, wrapping modulo 256 in the default unchecked
            // context, maps the sum into 0x20–0x5F and compares it with the first checksum
            // character. For "Z," the sum is 90+44=134, 134%64=6, 6+0x20=38, the character '&'. A
            // null or empty checksum fails.
            if (!string.IsNullOrEmpty(cks))
            {
                byte bChksum = 0;
                byte b = (byte)cks[0];
                for (int i = 0; i < block.Length; i++)
                {
                    bChksum += (byte)block[i];
                }
                bChksum = (byte)(bChksum % 64 + 0x20);
                return b == bChksum;
            }
            return false;
        }

        /// <summary>
        /// 要求データエクスポート実行<br>
        /// </summary>
        /// <param name="context">処理委譲先</param>
        /// <param name="param">入力パラメータ</param>
        /// <param name="stringList">データフォーマット文字列リスト</param>
        /// <returns>ステート(制御状態)</returns>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            // 発列の取得
            stringList = new List<string>();
            // With a null context or parameter the list stays empty, but null is still returned so
            // the export loop ends.
            if ((context != null) && (param != null))
            {
                // フッター文字を作成
                string end = "Z,";

                // 終端子付加(CR/LF);
                end = AddEnd(end);
                stringList.Add(end);
            }

            return null;
        }
    }
}
