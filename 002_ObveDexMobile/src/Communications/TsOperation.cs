/*
 * Wraps a joystick operation on top of BaseTsOperation and keeps the joystick interface so that
 * completion can be read from its TurningState. IsFinished is true only for a connected sensor
 * whose joystick state is Finished or Inactive. Cancel and Destroy both go through StopJoystick,
 * which calls ConstApiTS.JoystickStop only while IsFinished is false. WaitForFinish and
 * DidFinishSuccessfully return true immediately, and GetErrorCode always reports tsNoError.
 */
using ObveDex.Mobile.Common;
using System;
using Brimeto.Ssi.Connection;
using static ObveDex.Mobile.Communications.TSControl;

namespace ObveDex.Mobile.Communications
{
    public class TsOperation : BaseTsOperation
    {
        #region enum
        // 成否結果取得対象ID
        public enum TsErrorCode
        {
            tsNoError = 0,
        }
        #endregion     
        #region 基本設定

        # region property
        /// <summary>
        /// Kept alongside the joystick passed to the base constructor, so that Cancel, Destroy and
        /// IsFinished can test it for null and read its TurningState.
        /// </summary>
        private Brimeto.Ssi.Interfaces.Joystick.ISsiJoystick ISsiInterface { get; set; }
        #endregion

        internal TsOperation(Brimeto.Ssi.ISensor sensor, Brimeto.Ssi.Interfaces.Joystick.ISsiJoystick joystick)
            : base(sensor, joystick)
        {
            this.ISsiInterface = joystick;
        }
        ~TsOperation()
        {
        }
        #endregion

        private bool StopJoystick()
        {
            try
            {
                // The stop command is sent only while the operation is not finished; once
                // IsFinished is true this returns false without calling the sensor, and any
                // exception is swallowed and also gives false.
                if(!IsFinished())
                {
                    return ConstApiTS.JoystickStop(Sensor);
                }
            }
            catch { }
            return false;
        }

        #region オーバーライドメソッド
        /// <summary>
        /// 実行中の処理を中断します。
        /// </summary>
        /// <returns>
        /// true:中断する。
        /// false:中断しない。
        /// </returns>
        public override bool Cancel()
        {
            // With no joystick there is nothing to stop, so this returns false before StopJoystick
            // runs.
            if (this.ISsiInterface == null)
            {
                return false;
            }

            return StopJoystick();

        }
        /// <summary>
        /// インターフェースを破棄します。
        /// </summary>
        /// <returns>
        /// true:破棄する。
        /// false:破棄しない。
        /// </returns>
        public override bool Destroy()
        {
            if (this.ISsiInterface == null)
            {
                return false;
            }
            return StopJoystick();
        }
        /// <summary>
        /// 操作を実行中かを取得します。
        /// </summary>
        /// <returns>
        /// true:操作が完了している
        /// false:操作が続いている
        /// </returns>
        public override bool IsFinished()
        {
            try
            {
                if (this.Sensor == null)
                {
                    return false;
                }

                // A missing or disconnected sensor counts as not finished, so StopJoystick still
                // tries JoystickStop in that state.
                if (this.Sensor.ConnectionState != ConnectionState.Connected)
                {
                    return false;
                }

                if (this.ISsiInterface != null)
                {
                    // Inactive counts as finished too, so a joystick that never started turning is
                    // treated as done.
                    return this.ISsiInterface.TurningState == Brimeto.Ssi.Interfaces.Joystick.TurningState.Finished ||
                            this.ISsiInterface.TurningState == Brimeto.Ssi.Interfaces.Joystick.TurningState.Inactive;
                }
            }
            catch (Exception ex)
            {
                // An exception is passed to MesBox.ShowUnexpected and then counts as not finished.
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }
        /// <summary>
        /// 操作が終了するまで待ちます。
        /// </summary>
        /// <returns>
        /// true:終了。
        /// false:未終了。
        /// </returns>
        public override bool WaitForFinish()
        {
            // Returns at once without waiting, whatever the current TurningState is.
            return true;
        }

        /// <summary>
        /// 操作結果を取得します。
        /// </summary>
        /// <returns>
        /// true:成功。
        /// false:失敗。
        /// </returns>
        public override bool DidFinishSuccessfully()
        {
            // Reports success unconditionally, even when IsFinished would still be false.
            return true;
        }
        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        /// <returns>
        /// エラーコード。
        /// </returns>
        public TsErrorCode GetErrorCode()
        {
            return TsErrorCode.tsNoError;
        }
        #endregion
    }
}
