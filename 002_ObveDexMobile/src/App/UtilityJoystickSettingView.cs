/*
 * Edits the joystick's slow and fast speeds and its rotation direction, loading them from and
 * saving them through JoystickSettingPrmIO. OnInitialzeView fills the items and records the
 * accepted speeds. When a speed change would make the slow speed greater than the fast one, the
 * handler shows an error, restores the last accepted value and raises OnItemChaged. DoWork writes
 * whatever the three items hold at that moment.
 */
using ObveDex.Mobile.Common;
using System;

namespace ObveDex.Mobile.App
{
    public class UtilityJoystickSettingView : BaseView
    {
        #region コンストラクタ
        /// <summary>
        /// Passed to ViewTime when the two speed items are built. The slow item gets both
        /// constants, and the fast item gets _LargeCoefficient twice.
        /// </summary>
        const int _SmallCoefficient = 5;
        const int _LargeCoefficient = 10;

        /// <summary>
        /// 速度の値を元に戻した時に通知する
        /// </summary>
        public EventHandler OnItemChaged;

        // 速度（小）の値を記憶
        private int _SmallAcc = 1;
        // 速度（大）の値を記憶
        private int _LargeAcc = 1;
        public UtilityJoystickSettingView()
        {
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            ViewSmallAcc = new ViewTime(1, _LargeCoefficient, _SmallCoefficient, string.Empty);
            ViewSmallAcc.SelectedChanged += OnSmallAcc_SelectedChanged;
            ViewSmallAcc.TextMain = Properties.Resources.JoyStick_SpeedSlow;
            ViewList.Add(ViewSmallAcc);

            ViewLargeAcc = new ViewTime(1, _LargeCoefficient, _LargeCoefficient, string.Empty);
            ViewLargeAcc.SelectedChanged += OnLargeAcc_SelectedChanged;
            ViewLargeAcc.TextMain = Properties.Resources.JoyStick_SpeedFast;
            ViewList.Add(ViewLargeAcc);

            ViewIsReverse = new ViewBool();
            ViewIsReverse.TextMain = Properties.Resources.JoyStick_RotationCCW;
            ViewList.Add(ViewIsReverse);
        }

        /// <summary>
        /// 小の速度変更時の処理
        /// </summary>
        private async void OnSmallAcc_SelectedChanged(object sender, EventArgs e)
        {
            // Skips while either item is missing or either value is 0, so no comparison is made
            // against an unset speed.
            if (ViewSmallAcc == null || ViewLargeAcc == null)
            {
                return;
            }
            if(ViewSmallAcc.Item == 0 || ViewLargeAcc.Item == 0)
            {
                return;
            }

            int smallAcc = ViewSmallAcc.Item;
            int largeAcc = ViewLargeAcc.Item;

            if (smallAcc > largeAcc)
            {
                // The speed shown in the message is the slow speed rounded to a multiple of 10,
                // with halves rounded away from zero. For example, 25 gives 2.5, rounded to 3 and
                // shown as 30; 24 gives 2.4 and is shown as 20.
                double ad = smallAcc / 10.0;
                ad = Math.Round(ad, MidpointRounding.AwayFromZero);
                ad *= 10;
                await MesBox.ShowErrorAsync(string.Format(Properties.Resources.JoyStick_ErrorMessageSpeedFaster, ad.ToString()));

                // Restores the last accepted value and notifies listeners, raising the event with
                // a null sender.
                ViewSmallAcc.Item = _SmallAcc;
                OnItemChaged?.Invoke(null, new EventArgs());
            }
            else
            {
                _SmallAcc = ViewSmallAcc.Item;
            }
        }

        /// <summary>
        /// 大の速度変更時の処理
        /// </summary>
        private async void OnLargeAcc_SelectedChanged(object sender, EventArgs e)
        {
            if (ViewSmallAcc == null || ViewLargeAcc == null)
            {
                return;
            }
            if (ViewSmallAcc.Item == 0 || ViewLargeAcc.Item == 0)
            {
                return;
            }

            int smallAcc = ViewSmallAcc.Item;
            int largeAcc = ViewLargeAcc.Item;

            if (smallAcc > largeAcc)
            {
                // The speed shown in the message is the fast speed rounded to a multiple of 5. For
                // example, 12 gives 2.4, rounded to 2 and shown as 10; 13 gives 2.6 and is shown
                // as 15.
                double ad = largeAcc / 5.0;
                ad = Math.Round(ad, MidpointRounding.AwayFromZero);
                ad *= 5;
                await MesBox.ShowErrorAsync(string.Format(Properties.Resources.JoyStick_ErrorMessageSpeedBelow, ad.ToString()));

                ViewLargeAcc.Item = _LargeAcc; 
                OnItemChaged?.Invoke(null, new EventArgs());
            }
            else
            {
                _LargeAcc = ViewLargeAcc.Item;
            }
        }
        #endregion

        #region 表示項目の属性
        /// <summary>
        /// 速度（小）
        /// </summary>
        public ViewTime ViewSmallAcc { get; private set; }

        /// <summary>
        /// 速度（大）
        /// </summary>
        public ViewTime ViewLargeAcc { get; private set; }

        /// <summary>
        /// 回転方向
        /// </summary>
        public ViewBool ViewIsReverse { get; private set; }
        #endregion

        #region 外部から制御するメソッド

        public override void OnInitialzeView()
        {
            JoystickSettingPrmIO Prm = new JoystickSettingPrmIO();
            Prm.Read();

            ViewSmallAcc.Item = Prm.SmallAcceleration;
            // The accepted value is taken back from the item after assignment, not from Prm, so it
            // matches what the item actually holds.
            _SmallAcc = ViewSmallAcc.Item;

            ViewLargeAcc.Item = Prm.LargeAcceleration;
            _LargeAcc = ViewLargeAcc.Item;

            ViewIsReverse.Item = Prm.IsReverse;
        }

        /// <summary>
        /// データ処理
        /// </summary>
        /// <returns>有効な設定を記録した場合true、そうでなければfalse</returns>
        public bool DoWork()
        {
            // Prm starts from the stored state, then all three values are replaced from the items.
            // The method returns true in every case.
            JoystickSettingPrmIO Prm = new JoystickSettingPrmIO();
            Prm.Read();

            Prm.SmallAcceleration = ViewSmallAcc.Item;
            Prm.LargeAcceleration = ViewLargeAcc.Item;
            Prm.IsReverse = ViewIsReverse.Item;
            Prm.Write();

            return true;
        }
        #endregion
    }
}
