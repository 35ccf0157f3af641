/*
 * Turns hard-button presses into joystick motion through JoystickManager. A new direction starts
 * at the small acceleration percentage. After one second, if the same direction is still set, the
 * timer restarts it at the large percentage. A static SemaphoreSlim lets only one start or stop
 * sequence run at a time across all instances. StopJoystick halts the timer, sets the direction to
 * Stop and tries the stop up to three times.
 */
using System;
using Brimeto.Ssi.Interfaces.Joystick;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using ObveDex.Mobile.App;

namespace ProjectSally.Ssi
{
    public class HardButtonJoystickTools
    {
        /// <summary>
        /// Static, so it is shared by every instance.
        /// </summary>
        static SemaphoreSlim _lockObj = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Last requested direction. The timer callback compares against it so that a stale
        /// speed-up is skipped.
        /// </summary>
        DirectionPreset Direction { get; set; }
        System.Timers.Timer _Timer = new System.Timers.Timer();

        public HardButtonJoystickTools()
        {
            this._Timer.Interval = 1000;
            this._Timer.Elapsed += (s, e) =>
            {
                // The timer is stopped inside its own handler, so the speed-up runs once per
                // change of direction.
                this._Timer.Stop();
                StartJoystickMain(Direction, true);
            };
        }

        public void StartJoystick(DirectionPreset direction)
        {
            // Repeated calls with the same direction are ignored, so holding a button does not
            // restart the timer.
            if (Direction != direction)
            {
                this.Direction = direction;

                this.StartJoystickMain(direction, false);
                this._Timer.Interval = 1000;
                this._Timer.Start();
            }
        }

        public void StopJoystick()
        {
            this._Timer.Stop();
            this.Direction = DirectionPreset.Stop;

            this.StopJoystickMain();
        }

        public void Dispose()
        {
            JoystickManager.Dispose();
        }

        /// <summary>
        /// mode is true only for the timer's speed-up call, which selects the large acceleration.
        /// </summary>
        private async void StartJoystickMain(DirectionPreset direction, bool mode)
        {
            //排他制御
            await _lockObj.WaitAsync();

            // If the direction changed or was stopped during the wait, the speed-up is dropped.
            // The lock is released before returning so later calls are not blocked.
            if (mode && this.Direction != direction)
            {
                _lockObj.Release();
                return;
            }

            var prmio = new JoystickSettingPrmIO();
            prmio.Read();


            // When reversed, only Left and Right are swapped; other directions pass through.
            if (prmio.IsReverse)
            {
                switch (direction)
                {
                    case DirectionPreset.Right:
                        direction = DirectionPreset.Left;
                        break;
                    case DirectionPreset.Left:
                        direction = DirectionPreset.Right;
                        break;
                    default:
                        break;
                }
            }

            //加速度割合
            int acceleration = mode ? prmio.LargeAcceleration : prmio.SmallAcceleration;

            //最高速度
            double speed = JoystickManager.TrackSpeedMaximum * acceleration / 100;
            bool startJoysticCompleted = false;
            // Waits for the completion callback by polling in 1 ms steps. The limit of about 1000
            // counts loop turns, not elapsed milliseconds. If StartJoystick returns false, there
            // is no wait.
            if (JoystickManager.StartJoystick(direction, speed, (exp) =>
            {
                startJoysticCompleted = true;
            }))
            {
                var timeout = 0;
                while (true)
                {
                    if (startJoysticCompleted || timeout > 1000)
                    {
                        break;
                    }

                    await Task.Delay(1);
                    timeout++;
                }
            }

            //解除
            _lockObj.Release();
        }

        /// <summary>
        /// Retries the stop up to three times, then releases the lock whether or not it succeeded.
        /// </summary>
        private async void StopJoystickMain()
        {
            //排他制御
            await _lockObj.WaitAsync();

            var count = 0;
            var result = false;

            while (result == false)
            {
                result = await StopJoystickCore();

                if(result)
                {
                    break;
                }

                count++;
                if(count >= 3)
                {
                    break;
                }
            }

            //解除
            _lockObj.Release();
        }

        /// <summary>
        /// Returns true once TurnState reaches Stop. It returns false if StopJoystick(false)
        /// refuses or after about 500 polls.
        /// </summary>
        private async Task<bool> StopJoystickCore()
        {
            if (JoystickManager.StopJoystick(false))
            {
                var timeout = 0;
                while (true)
                {
                    if(JoystickManager.TurnState == TurningState.Stop)
                    {
                        return true;
                    }
                    else
                    {
                        if (timeout > 500)
                        {
                            return false;
                        }
                    }

                    await Task.Delay(1);
                    timeout++;
                }
            }

            return false;
        }
    }
}
