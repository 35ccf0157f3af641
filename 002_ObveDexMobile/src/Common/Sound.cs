using System.Threading.Tasks;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Wraps SoundService. Play may be called from the UI thread. PlayAsync moves the synchronous
    /// playback to a pool thread.
    /// </summary>
    public class Sound
    {
        /// <summary>
        /// アプリケーションで使用する効果音
        /// </summary>
        public enum CommonSound
        {
            /// <summary>
            /// [カメラ][シャッタ音]
            /// </summary>
            Pic,
            /// <summary>
            /// [書き込み][ボタンタップ音][確認]
            /// </summary>
            Tap,
            /// <summary>
            /// [失敗時]
            /// </summary>
            Fail,
            /// <summary>
            /// [エラー] Fail と同じ音
            /// </summary>
            Err = Fail,
            ERROR = Err,
            /// <summary>
            /// [測定]
            /// </summary>
            Measure,
            /// <summary>
            /// [傾斜検知][端末傾斜]
            /// </summary>
            Tilt,
            /// <summary>
            /// [杭打]
            /// </summary>
            Stakeout,
            /// <summary>
            /// [TSC2 検索終了]
            /// </summary>
            TSC2_SearchCompleted,
            /// <summary>
            /// [TSC2 自動ロックON]
            /// </summary>
            TSC2_AutoLockON,
            /// <summary>
            /// [TSC2 自動ロックOFF]
            /// </summary>
            TSC2_AutoLockOFF,
            /// <summary>
            /// [TSC2 接続完了]
            /// </summary>
            TSC2_ConnectionCompleted,
            /// <summary>
            /// [TSC2 オートフォーカス開始]
            /// </summary>
            TSC2_AutoFocusStart,
            /// <summary>
            /// [TSC2 オートフォーカス終了]
            /// </summary>
            TSC2_AutoFocusCompleted,
            /// <summary>
            /// [SKY Chime]
            /// </summary>
            SKY_Chime,
            /// <summary>
            /// [SKY 終了]
            /// </summary>
            SKY_End,
            /// <summary>
            /// [SKY Epo]
            /// </summary>
            SKY_Epo,
            /// <summary>
            /// [SKY 記録]
            /// </summary>
            SKY_Rec,
            /// <summary>
            /// [SKY 起動]
            /// </summary>
            SKY_Stt,
            /// <summary>
            /// [SKY Fix]
            /// </summary>
            SKY_Fix,
            /// <summary>
            /// [SKY Float]
            /// </summary>
            SKY_Float,
            /// <summary>
            /// 確定
            /// </summary>
            Acceptation,
            /// <summary>
            /// 決定
            /// 
            /// これらの音はプランや機能によって音を使い分けるなど切替えて使うことも視野に入れています。
            /// そのため上記の音で使いづらい場合はこちらを使用してください。
            /// 
            /// </summary>            
            Decision,
            OK = Decision,
            /// <summary>
            /// エラー
            /// </summary>
            TiltError,
            /// <summary>
            /// 測量成果未配置警告[CoarseLocation/エラー]
            /// </summary>
            Coarse,
            NonSound,
            Caution,
            CommConnecting,
            Success,
            /// <summary>完了（Success と同じ音）</summary>
            Comp = Success,
            CommConnected = TSC2_ConnectionCompleted,
            SignalSound = TSC2_AutoLockON,
            SignalSoundErr8 = TSC2_AutoLockOFF,
            TiltAngle = Tilt,
        }

        /// <summary>
        /// Windowsシステム効果音
        /// </summary>
        public enum SystemSound
        {
            /// <summary>
            /// System.Asterisk
            /// </summary>
            SystemAsterisk,
            /// <summary>
            /// System.Default
            /// 
            /// 注意：サスペンド状態のとき音が鳴らない（Windows CEとJOBNETの問題）
            /// </summary>
            SystemDefault,
            /// <summary>
            /// System.Exclamation
            /// </summary>
            SystemExclamation,
            /// <summary>
            /// System.Hand
            /// </summary>
            SystemHand,
            /// <summary>
            /// System.Question
            /// </summary>
            SystemQuestion,
            /// <summary>
            /// System.Start
            /// </summary>
            SystemStart
        }

        /// <summary>
        /// Play Sound
        /// </summary>
        /// <param name="sound">sound</param>
        public static void Play(CommonSound sound)
        {
            // The call is handed to SoundService.Play, so how it blocks or returns is decided
            // there.
            App.SoundService.Play(sound);
        }

        /// <summary>
        /// Play Sound
        /// </summary>
        /// <param name="sound">sound</param>
        public static async Task PlayAsync(CommonSound sound)
        {
            // PlaySync blocks until the sound finishes. Running it on a pool thread keeps the
            // caller responsive, and awaiting this task waits for playback to end.
            await Task.Run(() =>
            {
                App.SoundService.PlaySync(sound);
                return;
            });
        }
    }
}
