/*
 * Controls camera focus for the vision view through an auto-focus toggle and a focus-distance
 * field limited to 0 to 300 with 0.01 rounding. Switching the toggle calls
 * VisionManager.ChangeFocusMode; when auto focus comes on, the callback reloads step and distance
 * and raises Invalidate. Manual changes go through SetManualFocus, either as a step offset from
 * SetFocusStep or as an entered distance from SetFocusLength, and are refused with a warning while
 * auto focus is on or the camera reports focus unavailable. FocusStep caches the last step read
 * from VisionManager and is the base for relative moves.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Wrap;
using ProjectSally.Ssi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
	public class MeasureSettingVideoFocusView : BaseView
    {
        /// <summary>
        /// Set by the owner to redraw the view; null is allowed, and it is raised only after auto
        /// focus is switched on and the controls are reloaded.
        /// </summary>
        public Action Invalidate;

		#region Constructor

		public MeasureSettingVideoFocusView()
        {
            Initalize();
        }

        #endregion Constructor

        #region Initialize

        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.AutoFocusSettings_Title;
            LayoutType = LayoutType.Setting;
            ViewAutoFocus = new ViewBool();
            ViewAutoFocus.TextMain = Resources.AutoFocusSettings_AutoFocus;
            // The toggle is set on before SelectedChanged is subscribed, so this initial value
            // does not call ChangeFocusMode.
            ViewAutoFocus.Item = true;
			ViewAutoFocus.SelectedChanged += ViewAutoFocusChanged;
            ViewList.Add(ViewAutoFocus);

            ViewFocusDistance = new ViewDistance();
            ViewFocusDistance.TextMain = Resources.AutoFocusSettings_FocusLength;
            ViewFocusDistance.Min = 0;
            ViewFocusDistance.Max = 300;
            ViewFocusDistance.Round = 0.01;
            ViewFocusDistance.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Entered distances are kept under this stack path; SetManualFocus writes and reads
            // the stack after each change.
            ViewFocusDistance.StackPath = StackTool.GetStackPath(null, @"VisionFocus\FocusDistance");
            ViewFocusDistance.ImageItemMenu = AppResources.GetImage(DrawableType.AutoFocus);
            ViewList.Add(ViewFocusDistance);
		}

        public ViewBool ViewAutoFocus { get; private set; }

        private void ViewAutoFocusChanged(object sender, EventArgs e)
        {
            VisionManager.ChangeFocusMode(ViewAutoFocus.Item, () =>
            {
                // Only switching on reloads; switching to manual leaves the shown distance and
                // cached step as they were.
                if (ViewAutoFocus.Item)
                {
                    InitializeControls();
                    Invalidate?.Invoke();
                }
            });
        }

        public ViewDistance ViewFocusDistance { get; private set; }
        public bool ButtonEnabled { get; private set; }
        public static string TabName { get { return Resources.VisionSettingsTitle_Focus; } }

        #endregion Initialize

        #region Override

        public override void OnInitialzeView()
        {
            InitializeControls();
        }

        private  void InitializeControls()
        {
            FocusStep = VisionManager.GetFocusStep();
            var dis = VisionManager.GetFocus();
            // FocusStep is always refreshed, but a distance without a value leaves the shown
            // distance untouched.
            if (dis.HasValue)
            {
                ViewFocusDistance.Item = dis;
            }
        }

        /// <summary>
        /// 手動時のフォーカス
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public async Task SetFocusStep(int step)
        {
            await SetManualFocus(step, Distance.DataEmpty);
        }
        
        /// <summary>
        /// フォーカスステップ
        /// </summary>
        private int FocusStep { get; set; }
        
        /// <summary>
        /// フォーカスレンズのライスアップ
        /// </summary>
        /// <param name="step"></param>
        /// <param name="focusLength"></param>
        /// <returns></returns>
        private async Task SetManualFocus(int step, Distance focusLength)
        {
            if (!ViewAutoFocus.Item)
            {
                if (VisionManager.IsEnableFocus())//カメラの状態を確認します。
                {
                    if (focusLength.HasValue)
                    {
                        //入力画面からの更新
                        VisionManager.SetFocus((double)focusLength);
                    }
                    else
                    {
                        // Steps are relative to the cached FocusStep and clamped by GetStep; for
                        // example FocusStep 375 with step +10 gives 385, which is sent as 380.
                        VisionManager.SetFocusStep(GetStep(FocusStep + step));
                    }
                    // The value is written to the stack before it is read back, so the entered
                    // distance is recorded before the display changes.
                    ViewFocusDistance.WriteStack();
                    ViewFocusDistance.ReadStack();
                    await Task.Delay(100);//内部値と表示の差異が出ないように更新後適当な時間をあけた
                    // After the delay both the shown distance and the cached step come from the
                    // camera rather than from the request, so clamping or camera rounding shows on
                    // screen.
                    ViewFocusDistance.Item = VisionManager.GetFocus();
                    FocusStep = VisionManager.GetFocusStep();
                }
                else
                {
                    MesBox.ShowWarning(Resources.AutoFocusSettings_WaringCameraAngle);
                }
            }
            else
            {
                MesBox.ShowWarning(Resources.AutoFocusSettings_WarningAFOn);
            }
		}

        /// <summary>
        /// Clamps to 0..380; for example -5 becomes 0 and 400 becomes 380.
        /// </summary>
        private static int GetStep(int step)
        {
            if (step < 0)
            {
                step = 0;
            }

            if (step > 380)
            {
                step = 380;
            }

            return step;
        }

        /// <summary>
        /// フォーカスの長さ設定
        /// </summary>
        public async void SetFocusLength()
        {
            // Step 0 with the entered distance takes the distance branch when it has a value;
            // without one it re-sends the cached FocusStep unchanged. As async void, callers
            // cannot await it or catch its exceptions.
            await SetManualFocus(0, ViewFocusDistance.Item);
		}

        #endregion Override
                
        public bool IsSupportedFocus()
        {
            return VisionManager.IsSupportedFocus();
        }

        /// <summary>
        /// このビューで保持するアイテム一覧の管理
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the focus-distance field keeps stack items; any other selection is ignored.
            if (SelItem == ViewFocusDistance)
            {
				await ViewFocusDistance.SetStackItem(item);
			}
        }

        #region CommandMenu

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> listResult = new List<SelectItemData>();
                // Focus and FocusLength share the value 0, so the popup holds a single entry.
                SelectItemData.AddMenuItem<PopupMenuItem>("Focus", PopupMenuItem.Focus, ref listResult);

                return listResult;
            }
        }

        public enum PopupMenuItem : int
        {
            Focus,
            FocusLength = Focus,
        }

        #endregion CommandMenu
    }
}
