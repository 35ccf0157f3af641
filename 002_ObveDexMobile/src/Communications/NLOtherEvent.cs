/*
 * Event-argument classes for battery warnings, connection changes, a calibration state and
 * hardware button clicks. GNSSControl forwards the BatteryWaningEventArgs and ConnectionEventArgs
 * objects it receives from the sensor without copying them. ConnectionEventArgs and
 * CalibrationStataEventArgs have public setters. BatteryWaningEventArgs and
 * HardButtonClickedEventArgs can be set only at construction.
 */
using System;
using Brimeto.Ssi.Interfaces.Display;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// バッテリ状態変化
    /// </summary>
    public class BatteryWaningEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>バッテリ状態変化の発生パターン</summary>
        private BatteryConditionType eventTypeField;
        #endregion
        #region プロパティ
        /// <summary>バッテリ状態変化の発生パターン</summary>
        public BatteryConditionType EventType
        {
            // With no setter, the battery condition given to the constructor reaches every
            // subscriber unchanged.
            get
            {
                return this.eventTypeField;
            }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventType">バッテリ状態変化の発生パターン</param>
        public BatteryWaningEventArgs(BatteryConditionType eventType)
        {
            this.eventTypeField = eventType;
        }
        #endregion
    }

    /// <summary>
    /// 接続状態変化通知用のEventArgs
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>接続状態変化の発生パターン</summary>
        private ConnectionEventType eventTypeField;
        #endregion
        #region プロパティ
        /// <summary>接続状態変化の発生パターン</summary>
        public ConnectionEventType EventType
        {
            // Settable, and GNSSControl passes the same object on to its own subscribers, so a
            // change made by one handler is seen by the rest.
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
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventType">接続状態変化の発生パターン</param>
        public ConnectionEventArgs(ConnectionEventType eventType)
        {
            this.eventTypeField = eventType;
        }
        #endregion
    }

    /// <summary>
    /// キャリブレーション状態変化通知用のEventArgs
    /// </summary>
    public class CalibrationStataEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>キャリブレーション状態変化の発生パターン</summary>
        private TPSDKCalibrationState eventTypeField;
        #endregion

        #region プロパティ
        /// <summary>キャリブレーション状態変化の発生パターン</summary>
        public TPSDKCalibrationState EventType
        {
            // Holds a TPSDKCalibrationState, a different type from GNSSControl.CalibrationState,
            // which CalibrationEventArgs carries.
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

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventType">キャリブレーション状態変化の発生パターン</param>
        public CalibrationStataEventArgs(TPSDKCalibrationState eventType)
        {
            this.eventTypeField = eventType;
        }
        #endregion
    }

    /// <summary>
    /// Both properties have private setters, so the event type and button type always come from the
    /// constructor.
    /// </summary>
    public class HardButtonClickedEventArgs : EventArgs
    {
        public ButtonClickedEventType EventType { get; private set; }
        public ButtonType ButtonType { get; private set; }

        public HardButtonClickedEventArgs(ButtonClickedEventType eventType, ButtonType buttonType)
        {
            this.EventType = eventType;
            this.ButtonType = buttonType;
        }
    }
}
