/*
 * Executes demo script commands against the instrument behind TSControl. CmdTblDemoCommand maps a
 * command word to a handler; each handler takes a DemoControl plus the rest of the line and
 * returns whether it succeeded. Parameters are space-separated KEY=VALUE tokens split by
 * DemoScriptTool.DivideBySpace, and angle values are read by DemoScriptTool.GetAngle. DemoControl
 * carries the state shared across commands: the TSControl to drive, whether sounds may play, and
 * the running search with its cancel flag, which ProcSearch reads while it polls. Several handlers
 * block the calling thread with Thread.Sleep for delays, waits and search polling.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Shared state for the command handlers. DemoCommand never clears SearchCancel, so once it is
    /// true every later SEARCH stops on its first poll.
    /// </summary>
    class DemoControl
    {
        public DemoControl(TSControl tsControl, bool sound)
        {
            TSControl = tsControl;
            Sound = sound;

            SearchCancel = false;
        }

        public TSControl TSControl { get; private set; }
        /// <summary>
        /// ProcSearch sets this to the running search, and SearchCancel(DemoControl) clears it. It
        /// stays in place when a search finishes on its own.
        /// </summary>
        public TsSearchOperation TsSearchOperation { get; set; }
        public bool Sound { get; private set; }
        public bool SearchCancel { get; set; }
    }

    class DemoCommand
    {
        public delegate bool CmdProc(DemoControl sender, string commandPrm);
        /// <summary>
        /// Keys are matched case-sensitively by the default string comparer, so script words must
        /// be upper case as written here.
        /// </summary>
        public static readonly Dictionary<string, CmdProc> CmdTblDemoCommand = new Dictionary<string, CmdProc>()
        {
          { "TURN",   new CmdProc(ProcTurn) },
          { "FLIP",   new CmdProc(ProcFlip) },
          { "SEARCH", new CmdProc(ProcSearch) },
          { "SET",    new CmdProc(ProcSet) },
          { "MESSAGE",new CmdProc(ProcMessage) },
          { "WAIT",   new CmdProc(ProcWait) }
        };

        /// <summary>
        /// Turns the instrument using HA= and VA= tokens. A value starting with + or - makes both
        /// axes relative; otherwise both are absolute targets. Fails on a null sender, empty text
        /// or a token list of null.
        /// </summary>
        public static bool ProcTurn(DemoControl sender, string commandPrm)
        {
            if (CheckInstance(sender, commandPrm))
            {
                List<string> strTurn = DemoScriptTool.DivideBySpace(commandPrm);
                if (strTurn != null)
                {
                    Angle ha = Angle.DataEmpty;
                    Angle va = Angle.DataEmpty;
                    bool turnTo = true;
                    bool turnSlow = false;

                    foreach (var item in strTurn)
                    {
                        if (item.IndexOf("HA=") == 0)
                        {
                            //ha求める
                            ha = DemoScriptTool.GetAngle(item);
                        }
                        if (item.IndexOf("VA=") == 0)
                        {
                            //va求める
                            va = DemoScriptTool.GetAngle(item);
                        }

                        // The sign test runs on every token, not only HA and VA, so any KEY=+…
                        // token also switches to a relative turn.
                        int equalPos = item.IndexOf("=");
                        string angleSub = item.Substring(equalPos + 1, item.Length - equalPos - 1);
                        if (angleSub[0] == '+' || angleSub[0] == '-')
                        {
                            turnTo = false;
                        }

                        // Overwritten on each token, so only the last token decides the speed:
                        // "HA=10 SPEED=SLOW" turns slowly, but "SPEED=SLOW HA=10" does not.
                        turnSlow = SetSpeedSlow(item);
                    }
                    if (turnTo)
                    {
                        return DoTurnTo(sender, ha, va, turnSlow);
                    }
                    else
                    {
                        return DoTurn(sender, ha, va, turnSlow);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only for exactly SPEED=SLOW. Any other text, a second '=' or a missing '=' gives
        /// false.
        /// </summary>
        public static bool SetSpeedSlow(string commandPrm)
        {
            if (String.IsNullOrEmpty(commandPrm))
            {
                return false;
            }

            string[] strHaVa = commandPrm.Split('=');
            if (strHaVa.Length != 2)
            {
                return false;
            }

            switch (strHaVa[0])
            {
                case "SPEED":
                    if (strHaVa[1] == "SLOW")
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Fills a missing axis with the instrument's current measured angle, so that axis stays
        /// where it is. Fails with no TSControl or when neither axis was given.
        /// </summary>
        private static bool DoTurnTo(DemoControl sender, Angle ha, Angle va, bool turnSlow)
        {
            if (sender.TSControl == null)
            {
                return false;
            }
            if (!ha.HasValue && !va.HasValue)
            {
                return false;
            }

            if (!ha.HasValue)
            {
                ha = sender.TSControl.MeasureAngleData.HA;
            }
            if (!va.HasValue)
            {
                va = sender.TSControl.MeasureAngleData.VA;
            }
            if (turnSlow == true)
            {
                return sender.TSControl.TurnToSlow(ha, va, true, null);
            }
            else
            {
                return sender.TSControl.TurnTo(ha, va, true, null);
            }
        }

        /// <summary>
        /// Relative version of DoTurnTo: a missing axis moves by 0.0 instead of taking the measured
        /// angle.
        /// </summary>
        private static bool DoTurn(DemoControl sender, Angle ha, Angle va, bool turnSlow)
        {
            if (sender.TSControl == null)
            {
                return false;
            }
            if (!ha.HasValue && !va.HasValue)
            {
                return false;
            }
            if (!ha.HasValue)
            {
                ha = (Angle)0.0;
            }
            if (!va.HasValue)
            {
                va = (Angle)0.0;
            }

            if (turnSlow == true)
            {
                return sender.TSControl.TurnSlow(ha, va, true, null);
            }
            else
            {
                return sender.TSControl.Turn(ha, va, true, null);
            }
        }

        /// <summary>
        /// Ignores the parameter and does not go through CheckInstance, so FLIP needs no parameter
        /// text.
        /// </summary>
        private static bool ProcFlip(DemoControl sender, string commandPrm)
        {
            if (sender.TSControl == null)
            {
                return false;
            }

            return sender.TSControl.Flip(true, null);
        }

        /// <summary>
        /// Starts a search over HA_RANGE and VA_RANGE and blocks until it finishes, is cancelled
        /// through SearchCancel, or runs past TIME. Both ranges are required; TIME is optional.
        /// </summary>
        private static bool ProcSearch(DemoControl sender, string commandPrm)
        {
            if (CheckInstance(sender, commandPrm))
            {
                Angle ha = Angle.DataEmpty;
                Angle va = Angle.DataEmpty;
                int time = 0;
                //サーチ範囲求める
                if (!GetSearchAngle(commandPrm, ref ha, ref va, ref time))
                {
                    return false;
                }

                if (sender.TSControl != null && ha.HasValue && va.HasValue)
                {

                    int timeCount = 0;
                    // The handle is stored on sender so SearchCancel can stop it.
                    sender.TsSearchOperation = sender.TSControl.Search(ha, va);

                    while (true)
                    {
                        // Checked before the time limit, so a flag that is already set cancels on
                        // the first poll.
                        if (sender.SearchCancel == true)//サーチ停止
                        {
                            return SearchCancel(sender);
                        }

                        // TIME counts polls, each followed by Thread.Sleep(1). TIME=500 therefore
                        // cancels after 500 sleeps, about half a second or longer, and 0 means no
                        // limit.
                        if (time > 0)
                        {
                            if (time == timeCount)
                            {
                                // A timeout goes through SearchCancel, which returns true, so a
                                // timed-out search also reports success.
                                return SearchCancel(sender);
                            }
                            else
                            {
                                timeCount++;
                            }
                        }

                        Thread.Sleep(1);
                        if (sender.TsSearchOperation.IsFinished() == true)
                        {
                            break;
                        }

                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every token, including HA_RANGE and VA_RANGE ones, also passes through GetSearchTime. A
        /// token without exactly one '=' therefore fails the whole parse, while tokens with other
        /// keys are ignored.
        /// </summary>
        private static bool GetSearchAngle(string commandPrm, ref Angle ha, ref Angle va, ref int time)
        {
            if (string.IsNullOrEmpty(commandPrm))
            {
                return false;
            }

            List<string> strMsg = DemoScriptTool.DivideBySpace(commandPrm);
            if (strMsg != null)
            {
                foreach (var item in strMsg)
                {
                    if (item.IndexOf("HA_RANGE=") == 0)
                    {
                        ha = DemoScriptTool.GetAngle(item);
                    }
                    if (item.IndexOf("VA_RANGE=") == 0)
                    {
                        va = DemoScriptTool.GetAngle(item);
                    }

                    //時間
                    if (!GetSearchTime(item, ref time))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A TIME value must be classified by CheckTimeFormat as milliseconds; a clock time or any
        /// other form is rejected.
        /// </summary>
        private static bool GetSearchTime(string commandPrm, ref int time)
        {
            if (string.IsNullOrEmpty(commandPrm))
            {
                return false;
            }

            string[] strState = commandPrm.Split('=');
            // time is only changed by a TIME= token, so other tokens keep the limit already set.

            if (strState.Length != 2)
            {
                return false;
            }
            switch (strState[0])
            {
                case "TIME":
                    //タイムの確認
                    if (DemoScriptAnalysis.CheckTimeFormat(strState[1]) == DemoScriptAnalysis.TimeType.MSEC)
                    {
                        time = int.Parse(strState[1]);
                    }
                    else
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Cancels only an unfinished search, then drops the handle. Returns true whether or not a
        /// search was running, and false only for a null sender.
        /// </summary>
        private static bool SearchCancel(DemoControl sender)
        {
            if (sender == null)
            {
                return false;
            }

            if (sender.TsSearchOperation != null)
            {
                if (sender.TsSearchOperation.IsFinished() == false)
                {
                    sender.TsSearchOperation.Cancel();
                }
                sender.TsSearchOperation = null;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Uses only the first token, as TARGET=ACTION, for example LASER=ON, TRACK=HIGH or
        /// SOUND=TAP. Later tokens are ignored, and an unknown target returns false.
        /// </summary>
        private static bool ProcSet(DemoControl sender, string commandPrm)
        {
            bool retc = false;
            if (CheckInstance(sender, commandPrm))
            {
                List<string> attribute = DemoScriptTool.DivideBySpace(commandPrm);
                if (attribute != null)
                {
                    string[] state = attribute[0].Split('=');
                    if (state.Length != 2)
                    {
                        return false;
                    }

                    string target = state[0];
                    string action = state[1];

                    switch (target)
                    {
                        case "LASER":
                        {
                            retc = DoLaser(sender, action);
                        }
                        break;
                        case "TRACK":
                        {
                            retc = DoTrack(sender, action);
                        }
                        break;
                        case "SOUND":
                        {
                            // With sounds disabled, SOUND succeeds without checking the action;
                            // this break leaves the switch.
                            if (!sender.Sound)
                            {
                                retc = true;
                                break;
                            }
                            retc = DoSound(action);
                        }
                        break;
                        default:
                            retc = false;
                            break;
                    }
                }
            }
            return retc;
        }

        /// <summary>
        /// Sets the laser pointer, then waits 200 ms before returning. An action other than ON or
        /// OFF leaves the pointer unchanged and returns false.
        /// </summary>
        private static bool DoLaser(DemoControl sender, string action)
        {
            if (sender == null || sender.TSControl == null || string.IsNullOrEmpty(action))
            {
                return false;
            }

            TSControl.HardwareSwitch type = TSControl.HardwareSwitch.OFF;
            if (!SetLaser(action, ref type))
            {
                return false;
            }

            sender.TSControl.LaserPointer = type;
            Thread.Sleep(200);
            return true;
        }

        private static bool SetLaser(string action, ref TSControl.HardwareSwitch type)
        {
            if (string.IsNullOrEmpty(action))
            {
                return false;
            }

            switch (action)
            {
                case "ON":
                    {
                        type = TSControl.HardwareSwitch.ON;
                    }
                    break;
                case "OFF":
                    {
                        type = TSControl.HardwareSwitch.OFF;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        private static bool DoTrack(DemoControl sender, string action)
        {
            if (sender == null || sender.TSControl == null || string.IsNullOrEmpty(action))
            {
                return false;
            }

            TSControl.TracklightSwitch type = TSControl.TracklightSwitch.OFF;
            if (!SetTrack(action, ref type))
            {
                return false;
            }

            sender.TSControl.Tracklight = type;
            return true;
        }

        private static bool SetTrack(string action, ref TSControl.TracklightSwitch type)
        {
            if (string.IsNullOrEmpty(action))
            {
                return false;
            }

            switch (action)
            {
                // NORMAL selects the LOW level; HIGH and OFF match their own levels.
                case "NORMAL":
                    {
                        type = TSControl.TracklightSwitch.LOW;
                    }
                    break;
                case "HIGH":
                    {
                        type = TSControl.TracklightSwitch.HIGH;
                    }
                    break;
                case "OFF":
                    {
                        type = TSControl.TracklightSwitch.OFF;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        private static bool DoSound(string action)
        {
            if (string.IsNullOrEmpty(action))
            {
                return false;
            }

            // -1 marks "not chosen" for both kinds of sound; SetSound writes only the one that the
            // name belongs to.
            Sound.CommonSound c_sound = (Sound.CommonSound)(-1);
            Sound.SystemSound s_sound = (Sound.SystemSound)(-1);
            if (SetSound(action, ref c_sound, ref s_sound))
            {
                // A sound is played only when the name chose a common sound. A system sound name
                // leaves c_sound at -1 and still returns true.
                if (c_sound != (Sound.CommonSound)(-1))
                {
                    Sound.Play(c_sound);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Names are exact and case-sensitive. An unknown name returns false and leaves both values
        /// untouched.
        /// </summary>
        private static bool SetSound(string action, ref Sound.CommonSound s, ref Sound.SystemSound systemSound)
        {
            if (string.IsNullOrEmpty(action))
            {
                return false;
            }

            switch (action)
            {
                case "PIC": { s = Sound.CommonSound.Pic; } break;
                case "TAP": { s = Sound.CommonSound.Tap; } break;
                case "FAIL": { s = Sound.CommonSound.Fail; } break;
                case "MEASURE": { s = Sound.CommonSound.Measure; } break;
                case "TILT": { s = Sound.CommonSound.Tilt; } break;
                case "STAKEOUT": { s = Sound.CommonSound.Stakeout; } break;
                case "SEARCHCOMPLETED": { s = Sound.CommonSound.TSC2_SearchCompleted; } break;
                case "AUTOLOCKON": { s = Sound.CommonSound.TSC2_AutoLockON; } break;
                case "AUTOLOCKOFF": { s = Sound.CommonSound.TSC2_AutoLockOFF; } break;
                case "CONNECTIONCOMPLETED": { s = Sound.CommonSound.TSC2_ConnectionCompleted; } break;
                case "SYSTEMASTERISK": { systemSound = Sound.SystemSound.SystemAsterisk; } break;
                case "SYSTEMDEFAULT": { systemSound = Sound.SystemSound.SystemDefault; } break;
                case "SYSTEMEXCLAMATION": { systemSound = Sound.SystemSound.SystemExclamation; } break;
                case "SYSTEMHAND": { systemSound = Sound.SystemSound.SystemHand; } break;
                case "SYSTEMQUESTION": { systemSound = Sound.SystemSound.SystemQuestion; } break;
                case "SYSTEMSTART": { systemSound = Sound.SystemSound.SystemStart; } break;
                default:
                    return false;
            }
            return true;
        }

        private static bool ProcMessage(DemoControl sender, string commandPrm)
        {
            if (CheckInstance(sender, commandPrm))
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Accepts either a millisecond count or a clock time, as classified by
        /// DemoScriptAnalysis.CheckTimeFormat; anything else returns false.
        /// </summary>
        private static bool ProcWait(DemoControl sender, string commandPrm)
        {
            if (CheckInstance(sender, commandPrm))
            {
                commandPrm = commandPrm.Trim();

                var timeType = DemoScriptAnalysis.TimeType.NONE;
                timeType = DemoScriptAnalysis.CheckTimeFormat(commandPrm);

                if (timeType == DemoScriptAnalysis.TimeType.MSEC)
                {
                    Thread.Sleep(int.Parse(commandPrm));
                    return true;
                }
                else if (timeType == DemoScriptAnalysis.TimeType.TIME)
                {
                    DateTime nowTime = DateTime.Now;
                    // DateTime.Parse of a time-only string gives that time today, so a time that
                    // has already passed returns false instead of waiting until tomorrow.
                    DateTime targetTime = DateTime.Parse(commandPrm);
                    if (targetTime < nowTime)
                    {
                        return false;
                    }
                    else
                    {
                        TimeSpan nowTimeSpan = nowTime.TimeOfDay;
                        TimeSpan targetTimeSpan = targetTime.TimeOfDay;

                        double nowTimeMsec = nowTimeSpan.TotalMilliseconds;

                        // Sleeps for the time-of-day difference: at 10:00:00, a target of 10:00:05
                        // sleeps 5000 ms.
                        Thread.Sleep((int)Math.Abs(targetTimeSpan.TotalMilliseconds - nowTimeMsec));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Common guard requiring a sender and non-empty parameter text; it does not check
        /// TSControl.
        /// </summary>
        private static bool CheckInstance(DemoControl sender, string commandPrm)
        {
            if (sender == null || string.IsNullOrEmpty(commandPrm))
            {
                return false;
            }
            return true;
        }
    }
}
