/*
 * Reads a demo script (.scp) into lines, checks it command by command, and builds an expanded
 * list. In that list REM and LOOP lines are dropped, LOOP bodies are unrolled, and '#' in MESSAGE
 * lines is replaced by the current loop counter. AnalysisList drives the work: it strips an outer
 * bracket pair, splits each line on single spaces and dispatches on the first token to the
 * per-command checkers. Nested loops are tracked on a stack of CallStackElement values. The
 * checkers share IsHankaku, CheckTimeFormat and DemoScriptTool.ConvertToAngle for parsing values.
 * Failures come back as an ErrType plus a 1-based line number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// デモスクリプト解析クラス
    /// </summary>
    class DemoScriptAnalysis
    {
        /// <summary>
        /// スクリプトファイル読込
        /// </summary>
        public bool ReadScriptFile(string scriptFilePath, ref List<string> list)
        {
            // Returns false and leaves list untouched when the path is null or empty, the file
            // does not exist, or the extension is not exactly ".scp". The comparison is
            // case-sensitive, so ".SCP" is rejected.
            if(string.IsNullOrEmpty(scriptFilePath))
            {
                return false; 
            }

            if(!File.Exists(scriptFilePath))
            {
                return false; 
            }

            string filepath = scriptFilePath;
            string ext = Path.GetExtension(filepath);
            if(ext != ".scp")
            {
                return false;
            }
            // On success the caller's list is replaced by a new one holding one entry per line,
            // read as Shift_JIS, without line breaks. An empty file yields an empty list and still
            // returns true.
            list = new List<string>();
            StreamReader sr = new StreamReader(filepath, Encoding.GetEncoding("SHIFT_JIS"));
            while (sr.EndOfStream == false)
            {
                string line = sr.ReadLine();
                list.Add(line);
            }
            sr.Close();
            return true;
        }

        /// <summary>
        ///ShiftJIS→Unicode変換
        /// </summary>
        private static bool ShiftJISToUnicode(ref Byte[] readBuffer, ref List<string> listBuff, ref int index)
        {
            if (listBuff == null) return false;

            // Decodes the whole buffer with the UTF-8 decoder and trims surrounding whitespace. If
            // no text remains, it returns false and leaves the buffer and index as they were.
            string buff = Encoding.UTF8.GetString(readBuffer);
            buff = buff.Trim();

            if (buff.Length == 0) return false;

            // The buffer is zeroed and index reset to 0 only after a non-empty line has been
            // stored, so the caller can refill the buffer from the start.
            listBuff.Add(buff);

            //clear
            for (int i = 0; i < readBuffer.Length; i++)
            {
                readBuffer[i] = 0x00;
            }
            index = 0;

            return true;
        }

        /// <summary>
        /// listBuffのそれぞれの要素の後ろに改行を挿入し、要素を１つにする。その後、listBuffを削除し、listに挿入
        /// </summary>
        private static bool AddListWithCRLF(ref List<string> listBuff, ref List<string> list)
        {
            //nullの場合は新規に作成してあげる
            if (listBuff == null) return false;
            if (list == null)
            {
                list = new List<string>();
            }

            //CRLFを付けて要素を１つにする
            string buff = string.Empty;
            // Appends "\n" after each element and then trims the ends, so ["a", "b"] gives "a\nb".
            // An empty listBuff adds an empty string. listBuff is cleared afterwards so it can
            // collect the next group.
            foreach (string i in listBuff)
            {
                buff += i;
                buff += "\n";
            }
            buff = buff.Trim();

            //1つにした要素をlistに挿入し、listBuffを削除。
            list.Add(buff);
            listBuff.Clear();       

            return true;
        }

        /// <summary>
        /// スクリプトファイル解析
        /// </summary>
        public ErrType AnalysisList(List<string> list, ref List<string> newlist, ref int errorline)
        {
            // indexInt can be moved backwards by LOOP END, so lines inside a loop are checked and
            // copied to newlist again on every pass; newlist therefore receives the unrolled
            // script.
            int indexInt = 0;
            bool OCheck = true;

            // Holds one element per open LOOP with the innermost on top; LOOP END and MESSAGE only
            // look at the top element.
            Stack<CallStackElement> CallStack = new Stack<CallStackElement>();

            errorline = 0;

            // newlist must be created by the caller. It is only appended to, never cleared, so
            // entries from an earlier call stay in it.
            if (list == null || newlist == null)
            {
                return ErrType.INVALID;
            }

            // Check行ずつ確認
            while (indexInt < list.Count & OCheck)
            {
                string targetStr = list[indexInt];
                // A bracketed line such as "[WAIT 500]" loses all leading '[' and trailing ']'
                // characters before splitting. The trimmed text is what goes to newlist.
                if (targetStr.Length > 0 && targetStr[0] == '[')
                {
                    char[] ch4 = { '[', ']' };
                    targetStr = targetStr.Trim(ch4);
                }
                string[] token;
                char[] ch3 = { ' ' };
                // Splitting on a single space means two spaces in a row produce an empty token,
                // which fails the argument checks. An empty line gives token[0] == "" and is
                // reported as an unknown command.
                token = targetStr.Split(ch3);
                ErrType StrOK = ErrType.NONE;

                switch (token[0])
                {
                    // Comment lines are neither validated nor copied to newlist.
                    case "REM":
                        indexInt++;
                        continue;
                    case "TURN":
                        if (!CheckTURNCommand(token))
                        {
                            StrOK = ErrType.INVALID;
                        }
                        break;
                    case "FLIP":
                        if (token.Length != 1)
                        {
                            StrOK = ErrType.INVALID;
                        }
                        break;
                    case "SEARCH":
                        if (!CheckSEARCHCommand(token))
                        {
                            StrOK = ErrType.INVALID;
                        }
                        break;
                    case "WAIT":
                        ErrType err = CheckWAITCommand(token);
                        if (err != ErrType.NONE)
                        {
                            StrOK = err;
                        }
                        break;
                    case "SET":
                        if (!CheckSETCommand(token))
                        {
                            StrOK = ErrType.INVALID;
                        }
                        break;
                    case "MESSAGE":
                        // MESSAGE needs text after the command word. Outside any loop the line is
                        // copied unchanged, '#' included.
                        if (token.Length == 1)
                        {
                            StrOK = ErrType.INVALID;
                        }

                        if (CallStack.Count == 0)
                        {
                            break;
                        }

                        CallStackElement loop = CallStack.Pop();
                        // Inside a loop, '#' becomes the innermost Count, and then the Count text
                        // written twice is turned back into '#', so "##" yields a literal '#'.
                        // With Count 3, "No.# ##" becomes "No.3 33" and then "No.3 #". The element
                        // is pushed back unchanged.
                        string tmp = loop.Count.ToString() + loop.Count.ToString();

                        targetStr = targetStr.Replace("#", loop.Count.ToString());
                        targetStr = targetStr.Replace(tmp, "#");
                        CallStack.Push(loop);
                        break;
                    case "LOOP":
                        // A new element starts with Times 0, Count 0 and ConutType NONE as struct
                        // defaults, which a bare "LOOP" keeps, so its body runs once.
                        CallStackElement c = new CallStackElement();
                        string mathchPattern = @"^[0-9]+$";

                        if (token.Length == 1)
                        {
                            c.Times = 0;
                        }
                        else if (token.Length == 2)
                        {
                            if (token[1] == "END")
                            {
                                // LOOP END with no open loop is an error at that line. LOOP END
                                // lines are never copied to newlist.
                                if (CallStack.Count == 0)
                                {
                                    StrOK = ErrType.LOOPINVALID;
                                    break;
                                }
                                CallStackElement callstack = CallStack.Pop();
                                // Times counts the jumps back still due. At 0 the element is
                                // discarded and analysis continues after LOOP END.
                                if (callstack.Times == 0)
                                {
                                    indexInt++;
                                    continue;
                                }
                                else
                                {
                                    callstack.Times--;
                                    // Otherwise analysis jumps back to the first body line, Count
                                    // is stepped for counted loops (left alone for NONE), and the
                                    // element is pushed back.
                                    indexInt = callstack.StartIndex;
                                    if (callstack.ConutType == CountType.UP)
                                    {
                                        callstack.Count++;
                                    }
                                    else if (callstack.ConutType == CountType.DOWN)
                                    {
                                        callstack.Count--;
                                    }
                                    CallStack.Push(callstack);
                                    continue;
                                }
                            }

                            // A second token other than END must be digits only; a sign or decimal
                            // point gives LOOPINVALID.
                            if (!Regex.IsMatch(token[1], mathchPattern))
                            {
                                StrOK = ErrType.LOOPINVALID;
                                break;
                            }
                            // "LOOP n" runs the body n times (once for 0): the first pass plus n-1 jumps back.
                            // Count stays at n, so "#" shows n on every pass.
                            c.Times = Math.Max(int.Parse(token[1]) - 1, 0);
                            c.Count = int.Parse(token[1]);
                            c.ConutType = CountType.NONE;
                        }
                        else if (token.Length == 4)
                        {
                            // The four-token form is "LOOP in a b" with the literal word "in" and
                            // two unsigned integers.
                            if (token[1] != "in" || !Regex.IsMatch(token[2], mathchPattern) || !Regex.IsMatch(token[3], mathchPattern))
                            {
                                StrOK = ErrType.LOOPINVALID;
                                break;
                            }

                            int start = int.Parse(token[2]);
                            int end = int.Parse(token[3]);

                            // The body runs |a-b|+1 times with Count stepping by one. "LOOP in 1
                            // 3" gives Count 1, 2, 3 and "LOOP in 3 1" gives 3, 2, 1. Equal bounds
                            // run once with DOWN, which then never steps.
                            c.Times = Math.Abs(start - end);
                            c.Count = start;
                            if (start < end)
                            {
                                c.ConutType = CountType.UP;
                            }
                            else
                            {
                                c.ConutType = CountType.DOWN;
                            }
                        }
                        else
                        {
                            StrOK = ErrType.LOOPINVALID;
                            break;
                        }
                        // StartIndex is the index just after the LOOP line, so the LOOP line
                        // itself never reaches newlist.
                        c.StartIndex = indexInt + 1;
                        CallStack.Push(c);

                        indexInt++;
                        continue;
                    default:
                        errorline = indexInt + 1; // エラー行を計算し直す(+1は0行目を無いものとしているから)
                        return ErrType.COMMNDINVALID;
                }

                // Any failed check stops the analysis at once, and lines already accepted remain
                // in newlist.
                if (StrOK != ErrType.NONE)
                {
                    errorline = indexInt + 1; // エラー行を計算し直す(+1は0行目を無いものとしているから)
                    return StrOK;
                }
                else
                {
                    newlist.Add(targetStr);
                    indexInt++;
                }
            }

            // A LOOP still open at the end is an error, and with several open the innermost is
            // reported. Because StartIndex is the LOOP line's index plus one, it equals that
            // line's 1-based number.
            if (CallStack.Count != 0)
            {
                CallStackElement s = CallStack.Pop();
                errorline = s.StartIndex; // エラー行を計算し直す(+1は0行目を無いものとしているから)
                return ErrType.LOOPINVALID;
            }
            else
            {
                return ErrType.NONE;
            }
        }
        /// <summary>
        /// WAITコマンドチェック
        /// </summary>
        private ErrType CheckWAITCommand(string[] list)
        {
            // WAIT takes exactly one argument, either a millisecond count or a clock time.
            if (list == null) { return ErrType.INVALID; }

            // 引数の個数チェック
            if (list.Length != 2) { return ErrType.INVALID; }

            // 時間設定のフォーマットチェック
            TimeType timeType = TimeType.NONE;
            timeType = CheckTimeFormat(list[1]);
            // Milliseconds must be 1 to 3,600,000. "0" and values with a leading zero fail the
            // format check and come back as INVALID.
            if (timeType == TimeType.MSEC)
            {
                // The digits-only format is checked first, so parsing here fails only on values
                // beyond int range, which are rejected.
                int msec;
                if (!int.TryParse(list[1], out msec) || 1000 * 60 * 60 < msec) return ErrType.INVALID;    //1時間=3,600,000msec
                return ErrType.NONE;
            }
            else if (timeType == TimeType.TIME)
            {
                // A time-only string parses as that time today, so a time already passed is
                // TIMEWRONG rather than being taken as tomorrow. For example, "08:00" at 09:00
                // fails. A time equal to now passes.
                DateTime now = DateTime.Now;
                if (DateTime.Parse(list[1]) < now) return ErrType.TIMEWRONG;        //現在時刻より以前ならNG
                return ErrType.NONE;
            }
            else
            {
                return ErrType.INVALID;
            }
        }

        /// <summary>
        /// 時間設定のフォーマットチェック
        /// ミリ秒の場合のMax(3600000)より大きい場合は、パースできないのでNGとしていることに注意！！
        /// </summary>
        public static TimeType CheckTimeFormat(string value)
        {
            if (string.IsNullOrEmpty(value)) { return TimeType.NONE; }
            string patternMSEC = @"^[1-9][0-9]*$";
            string[] patternTIME = { @"^([01]?[0-9]|2[0-3]):([0-5][0-9])$", @"^([01]?[0-9]|2[0-3]):([0-5][0-9]):([0-5][0-9])$" };

            // The MSEC pattern is tried first: digits without a leading zero. Then TIME accepts
            // H:MM or H:MM:SS with hours 0–23 written with one or two digits. "7:05" and
            // "23:59:59" match, while "24:00" and "0" give NONE.
            if (Regex.IsMatch(value, patternMSEC)) { return TimeType.MSEC; }
            for (int i = 0; i < patternTIME.Length; i++)
            {
                if (Regex.IsMatch(value, patternTIME[i])) { return TimeType.TIME; }
            }
            return TimeType.NONE;
        }

        /// <summary>
        /// SETコマンドチェック
        /// </summary>
        private bool CheckSETCommand(string[] list)
        {
            if (list == null) { return false; }

            // 引数の個数チェック
            if (list.Length != 2) { return false; }

            string[] lasers = { "ON", "OFF" };
            string[] tracks = { "OFF", "NORMAL", "HIGH" };
            string[] sounds = { "PIC", "TAP", "FAIL", "MEASURE", "TILT", "STAKEOUT", "SEARCHCOMPLETED", "AUTOLOCKON", "AUTOLOCKOFF", "CONNECTIONCOMPLETED", "SYSTEMASTERISK", "SYSTEMDEFAULT", "SYSTEMEXCLAMATION", "SYSTEMHAND", "SYSTEMQUESTION", "SYSTEMSTART" };

            string[] kind;
            char[] ch2 = { '=' };
            // The argument must contain exactly one '='. The key selects the allowed values, and
            // the value must match one of them exactly, case included. "LASER=ON" and "SOUND=TAP"
            // pass, while "LASER=on" and "SOUND=" fail.
            string[] id = list[1].Split(ch2);
            if (id.Length != 2)
            {
                return false;
            }

            switch (id[0])
            {
                case "LASER":
                    kind = lasers;
                    break;
                case "TRACK":
                    kind = tracks;
                    break;
                case "SOUND":
                    kind = sounds;
                    break;
                default:
                    return false;
            }

            for (int i = 0; i < kind.Length; i++)
            {
                if (id[1] == kind[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SEARCHコマンドチェック
        /// </summary>
        private bool CheckSEARCHCommand(string[] list)
        {
            if (list == null) { return false; }
            // 引数の個数チェック
            if (list.Length == 1 || 4 < list.Length) { return false; }

            // key[0]=値、key[1]=値
            bool h_flag = false;
            bool v_flag = false;

            // Each argument is KEY=VALUE. A repeated range key, an unknown key or a token without
            // exactly one '=' fails at once.
            for (int i = 1; i < list.Length; i++)
            {
                char[] ch2 = { '=' };
                string[] result = list[i].Split(ch2);
                if (result.Length != 2)
                {
                    return false;
                }
                Angle tmpAngle = Angle.DataEmpty;
                switch (result[0])
                {
                    case "HA_RANGE":
                        if (!h_flag)
                        {
                            h_flag = true;
                            // Range values must be printable ASCII without spaces and must convert
                            // to an angle. The limits are the radian values of 1° and 130°.
                            if (!IsHankaku(result[1]))
                            {
                                return false;
                            }
                            // A signed value such as "-10.0000" converts to a negative angle and
                            // so always fails the 1° floor.
                            tmpAngle = DemoScriptTool.ConvertToAngle(result[1]);
                            if (tmpAngle == Angle.DataEmpty)
                            {
                                return false;
                            }
                            // 1度～130度の範囲外ならNG
                            if ((double)tmpAngle < 0.017453292519943295 || 2.2689280275926285 < (double)tmpAngle)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "VA_RANGE":
                        if (!v_flag)
                        {
                            v_flag = true;
                            if (!IsHankaku(result[1]))
                            {
                                return false;
                            }
                            tmpAngle = DemoScriptTool.ConvertToAngle(result[1]);
                            if (tmpAngle == Angle.DataEmpty)
                            {
                                return false;
                            }
                            // 1度～180度の範囲外ならNG
                            if ((double)tmpAngle < 0.017453292519943295 || System.Math.PI < (double)tmpAngle)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "TIME":
                        // TIME must be in MSEC format and at most 3,600,000 ms, the same limit as
                        // WAIT. TIME has no repeat flag, but the 4-token cap combined with both
                        // required range keys leaves room for only one TIME.
                        if (CheckTimeFormat(result[1]) != TimeType.MSEC)
                        {
                            return false;
                        }
                        int timeMsec;
                        if (!int.TryParse(result[1], out timeMsec) || 3600000 < timeMsec) return false;    //1時間=3,600,000msec
                        break;
                    default:
                        return false;
                }
            }

            if (!h_flag || !v_flag)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// TURNコマンドチェック
        /// </summary>
        private bool CheckTURNCommand(string[] list)
        {
            if (list == null) { return false; }
            // 引数の個数チェック
            if (list.Length == 1 || 4 < list.Length) { return false; }
            // key[0]=値、key[1]=値
            bool h_flag = false;
            bool v_flag = false;
            bool s_flag = false;
            // HA, VA and SPEED may each appear once; any other key or a repeat fails.
            for (int i = 1; i < list.Length; i++)
            {
                bool speed_flag;
                char[] ch2 = { '=' };
                string[] result = list[i].Split(ch2);
                if (result.Length != 2)
                {
                    return false;
                }
                switch (result[0])
                {
                    case "HA":
                        if (!h_flag)
                        {
                            h_flag = true;
                            // 角度値をチェック（符号付きは±180度、符号なしは360度まで）
                            if (!CheckTURNAngleValue(result[1]))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "VA":
                        if (!v_flag)
                        {
                            v_flag = true;
                            // 角度値をチェック（符号付きは±180度、符号なしは360度まで）
                            if (!CheckTURNAngleValue(result[1]))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "SPEED":
                        speed_flag = false;
                        if (!s_flag)
                        {
                            s_flag = true;
                            // SPEEDコマンドは「NORMAL」or「SLOW」のみ許容
                            string[] speed = { "NORMAL", "SLOW" };
                            for (int j = 0; j < speed.Length; j++)
                            {
                                if (result[1] == speed[j])
                                {
                                    speed_flag = true;
                                    break;
                                }
                            }
                            if (!speed_flag)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    default:
                        return false;
                }
            }

            // SPEED alone, as in "TURN SPEED=SLOW", is rejected. Without SPEED, the token count
            // and key checks already force at least one HA or VA.
            if (s_flag)
            {
                if (!h_flag && !v_flag)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// TURNコマンド、角度入力チェック（値+-小数値複数入力文字チェック、値+-小数値範囲チェック）
        /// </summary>
        private bool CheckTURNAngleValue(string value)
        {
            Angle valAngle = Angle.DataEmpty;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            if (!IsHankaku(value))
            {
                return false;
            }
            valAngle = DemoScriptTool.ConvertToAngle(value);
            if (valAngle == Angle.DataEmpty)
            {
                return false;
            }
            // Only the first character decides which limit applies. With '+' or '-' the converted
            // angle must lie within ±π; an unsigned value may reach 2π.
            if (value[0] == '+' || value[0] == '-')
            {
                if (System.Math.PI < (double)valAngle || (double)valAngle < -System.Math.PI)
                {
                    return false;
                }
            }
            else if (System.Math.PI * 2 < (double)valAngle)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 半角英数字記号か判定
        /// </summary>
        private static bool IsHankaku(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // Admits ASCII letters, digits and the ASCII punctuation ranges !-/, :-@, [-` and {-~,
            // which is printable ASCII except the space; full-width characters fail.
            string pattern = @"^[a-zA-Z0-9!-/:-@\[-`{-~]+$";
            return Regex.IsMatch(value, pattern);
        }

        /// <summary>
        /// Loop state kept on the stack. StartIndex is the first body line's index, Times is the
        /// jumps back still due, Count is the value substituted for '#' in MESSAGE lines, and
        /// ConutType says whether Count rises, falls or stays.
        /// </summary>
        struct CallStackElement
        {
            public int ReturnIndex { get; set; }
            public int StartIndex { get; set; }
            public int Times { get; set; }
            public int Count { get; set; }
            public CountType ConutType { get; set; }
        }
        enum CountType
        {
            NONE,
            UP,
            DOWN
        };

        public enum ErrType
        {
            NONE,
            /// <summary>
            /// Noerr is another name for NONE, so the two compare equal.
            /// </summary>
            Noerr = NONE,
            INVALID,
            TIMEWRONG,
            COMMNDINVALID,
            LOOPINVALID
        };
        public enum TimeType
        {
            NONE,
            MSEC,
            TIME
        };
    }
}
