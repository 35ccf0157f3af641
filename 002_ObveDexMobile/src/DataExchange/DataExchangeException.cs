/*
 * Exception that carries one DeExceptionID code naming the failure. Context branches on Id rather
 * than on the message, for user abort, serial end codes and tolerated point errors. ErrLine is a
 * separate settable slot that the constructor leaves at 0.
 */
using System;

namespace ObveDex.Mobile.DataExchange
{
    public class DataExchangeException : Exception
    {
        public enum DeExceptionID
        {
            APA_ERR_CKSILLEGAL,         //不正なチェックサム
            /// <summary>
            /// Raised by Context.CheckCancel once Cancel is set.
            /// </summary>
            ERR_USERABORT,              //	ユーザーキャンセル
            ERR_FORMAT,                 //	フォーマットエラー
            ERR_OVERRANGE,              //	座標範囲エラー
            ERR_TIMEOUT,                //	タイムアウト
            ERR_DBREGIST,               //	ＤＢ登録エラー
            ERR_NODATA,                 //	データなし
            ERR_ROADDATAEXIST,          //	ミニ道路が存在する場合エラー
            ERR_PTNAMELENGTH_OVER,      //  点名桁数エラー
            ERR_CODELENGTH_OVER,        //  コード桁数エラー
            ERR_NOT_IMPLEMENTED,        //  未実装エラー
            ERR_INVALID_PARAMETER,      //  引数がおかしい場合
            RXL_ERR_PointName,          //RXL内の点名長エラー
            //	データ通信関連エラー
            ERR_SERIAL_IMPORTCOMMECTION,    //  シリアル入力通信エラー
            ERR_SERIAL_EXPORTCOMMECTION,    //  シリアル出力通信エラー
            ERR_SERIAL_EXPORTTIMEOUT,       //  シリアル出力リトライ回数エラー
            ERR_SERIAL_IMPORTTIMEOUT,       //  シリアル入力リトライ回数エラー
            /// <summary>
            /// Swallowed by DataRecivedWaitForACKorNCK, which keeps waiting for ACK or NCK.
            /// </summary>
            ERR_SERIAL_END_CODE,             //  終了コード受信エラー
            ERR_LANDXML_SURFACE_TIN_OVER    //  LandXML出力 Surface OverflowException or IndexOutOfRendeException
        }

        //	例外種別
        private DeExceptionID m_id;

        //	エラー行
        private int m_errLine;

        #region プロパティ

        //	例外ID
        public DeExceptionID Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public int ErrLine
        {
            get { return m_errLine; }
            set { m_errLine = value; }
        }

        #endregion プロパティ

        /// <summary>
        /// No message is passed to the base Exception, so Message is the default text and only Id
        /// identifies the error.
        /// </summary>
        public DataExchangeException(DeExceptionID id)
        {
            m_id = id;
        }
    }
}
