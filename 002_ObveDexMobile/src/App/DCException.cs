/*
 * Defines the application's exception type, which tags each error with an IDType value stored as
 * an int in BaseException. It can fill its message from the resource string for that ID. The three
 * constructors cover a message only, an ID with its resource message, and an ID with a
 * caller-supplied message.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// エラー情報クラス
    /// </summary>
    public class DCException : BaseException
    {
        /// <summary>
        /// IDのタイプを定義する列挙型
        /// </summary>
        public enum IDType
        {
            /// <summary>
            /// 未定義エラー
            /// </summary>
            ErrorUndefined,
            /// <summary>
            /// データベース追加エラー
            /// </summary>
            ErrorAddToDB,
            /// <summary>
            /// データベース更新エラー
            /// </summary>
            ErrorUpdateToDB,
            /// <summary>
            /// データベース削除エラー
            /// </summary>
            ErrorDeleteToDB,
            /// <summary>
            /// 道路計算エラー
            /// </summary>
            ErrorCalcRoad,
            /// <summary>
            /// 入力事項エラー
            /// </summary>
            ErrorInput,
            /// <summary>
            /// 卵型表示時に代表桝情報が不足している
            /// </summary>
            ErrorInputEggShape,
            /// <summary>
            /// 同じ座標値が存在する
            /// </summary>
            ErrorSameCoordValue,
            /// <summary>
            /// 同じ名称が存在する
            /// </summary>
            ErrorSameName,
            /// <summary>
            /// ユーザによる中止
            /// </summary>
            UserAbort,
        }

        /// <summary>
        /// エラーIDを取得/設定します。
        /// </summary>
        public IDType ID
        {
            get
            {
                // m_ID is an int inherited from the base class. Casting it back yields an IDType
                // even for a number outside the enum, and such a value equals none of the named
                // members.
                return (IDType)m_ID;
            }
            set
            {
                // Stores the enum's underlying value; for example, ErrorSameName becomes 8.
                // Reordering the enum changes these numbers.
                m_ID = (int)value;
            }
        }

        /// <summary>
        /// メッセージ情報のみを指定する場合のコンストラクタです。
        /// </summary>
        /// <param name="message">メッセージ情報</param>
        public DCException(string message) : base(message)
        {
        }

        /// <summary>
        /// IDのみを指定する場合のコンストラクタです。
        ///   スーパークラスのメンバをidで初期化し、
        ///   IDに対応するメッセージをリソースから設定します。
        /// </summary>
        /// <param name="id">IDType型のエラーID</param>
        public DCException(IDType id)
            : base((int)id)
        {
            // Each listed ID replaces Message with its resource string. ErrorInputEggShape has no
            // case, so its Message stays as the base int constructor set it.
            switch (id)
            {
                case IDType.ErrorAddToDB:
                    this.Message = Resources.DCExceptionMessage_ErrorAddToDB;
                    break;

                case IDType.ErrorCalcRoad:
                    this.Message = Resources.DCExceptionMessage_ErrorCalcRoad;
                    break;

                case IDType.ErrorDeleteToDB:
                    this.Message = Resources.DCExceptionMessage_ErrorDeleteToDB;
                    break;

                case IDType.ErrorInput:
                    this.Message = Resources.DCExceptionMessage_ErrorInput;
                    break;

                case IDType.ErrorSameCoordValue:
                    this.Message = Resources.DCExceptionMessage_ErrorSameCoordValue;
                    break;

                case IDType.ErrorSameName:
                    this.Message = Resources.DCExceptionMessage_ErrorSameName;
                    break;

                case IDType.ErrorUndefined:
                    this.Message = Resources.DCExceptionMessage_ErrorUndefined;
                    break;

                case IDType.ErrorUpdateToDB:
                    this.Message = Resources.DCExceptionMessage_ErrorUpdateToDB;
                    break;

                case IDType.UserAbort:
                    this.Message = Resources.DCExceptionMessage_UserAbort;
                    break;
            }
        }

        /// <summary>
        /// ID、メッセージ情報を指定する場合のコンストラクタです。
        ///   スーパークラスのメンバを初期化します。
        /// </summary>
        /// <param name="id">IDType型のエラーID</param>
        /// <param name="message">メッセージ情報</param>
        public DCException(IDType id, string message)
            : base((int)id, message)
        {
        }
    }
}
