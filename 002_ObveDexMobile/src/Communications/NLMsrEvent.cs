/*
 * Event-argument classes that each carry one event-type value: measurement condition, correction
 * condition, distance measurement, and a UI request that can also carry a parameter object. The
 * first three expose a public setter on EventType, so any handler can change the value that later
 * handlers see on the same object. UIRequestEventArgs fixes both its values at construction.
 */
using System;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// 測定条件変更イベントパラメータクラス
    /// </summary>
    public class MsrConditionEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>測定条件変更イベントの発生パターン</summary>
        private MsrConditionEventType eventTypeField;
        #endregion
        #region プロパティ
        /// <summary>測定条件変更イベントの発生パターン</summary>
        public MsrConditionEventType EventType
        {
            // Because of this public setter, a handler can overwrite EventType, and handlers that
            // run after it see the changed value.
            set
            {
                this.eventTypeField = value;
            }
            get
            {
                return this.eventTypeField;
            }

        }
        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventType"></param>
        public MsrConditionEventArgs(MsrConditionEventType eventType)
        {
            this.eventTypeField = eventType;
        }
    }

    /// <summary>
    /// 補正条件変更イベントパラメータクラス
    /// </summary>
    public class CorrConditionEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>補正条件変更イベントの発生パターン</summary>
        private CorrConditionEventType eventTypeField;
        #endregion
        #region プロパティ
        /// <summary>補正条件変更イベントの発生パターン</summary>
        public CorrConditionEventType EventType
        {
            // Settable like MsrConditionEventArgs, so one handler's change is visible to later
            // handlers on the same object.
            set
            {
                this.eventTypeField = value;
            }
            get
            {
                return this.eventTypeField;
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventType"></param>
        public CorrConditionEventArgs(CorrConditionEventType eventType)
        {
            this.eventTypeField = eventType;
        }

    }

    /// <summary>
    /// 距離測定イベントパラメータクラス
    /// </summary>
    public class MsrDistEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>距離測定イベントの発生パターン</summary>
        private MsrDistEventType eventTypeField;
        #endregion
        #region プロパティ
        /// <summary>距離測定イベントの発生パターン</summary>
        public MsrDistEventType EventType
        {
            // Same settable pattern as the two classes above; the constructor supplies the initial
            // value.
            set
            {
                this.eventTypeField = value;
            }
            get
            {
                return this.eventTypeField;
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventType"></param>
        public MsrDistEventArgs(MsrDistEventType eventType)
        {
            this.eventTypeField = eventType;
        }
    }

    /// <summary>
    /// Unlike the three classes above, both values are fixed at construction. Param is an untyped
    /// object whose meaning depends on EventType, so a handler must cast it accordingly.
    /// </summary>
    public class UIRequestEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>ユーザーインターフェース問い合わせイベントの発生パターン</summary>
        private UIRequestEventType eventTypeField;
        /// <summary>イベント引数</summary>
        private object paramField;
        #endregion
        #region プロパティ
        /// <summary>
        /// ユーザーインターフェース問い合わせイベントの発生パターン。
        /// </summary>
        public UIRequestEventType EventType
        {
            get
            {
                return this.eventTypeField;
            }
        }
        /// <summary>
        /// イベント引数。問い合わせの種類に応じて
        /// 使用方法は異なります。
        /// </summary>
        public object Param
        {
            get
            {
                return this.paramField;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// イベント引数なしのコンストラクタ
        /// </summary>
        /// <param name="eventType">ユーザーインターフェース問い合わせイベントの発生パターン</param>
        public UIRequestEventArgs(UIRequestEventType eventType)
        {
            this.eventTypeField = eventType;
            // With this constructor Param stays null, so handlers must check for null before
            // casting it.
            this.paramField = null;
        }

        /// <summary>
        /// イベント引数ありのコンストラクタ
        /// </summary>
        /// <param name="eventType">ユーザーインターフェース問い合わせイベントの発生パターン</param>
        /// <param name="param">イベント引数</param>
        public UIRequestEventArgs(UIRequestEventType eventType, object param)
        {
            this.eventTypeField = eventType;
            this.paramField = param;
        }
        #endregion
    }
}
