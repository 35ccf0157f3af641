/*
 * Video measurement settings screen built from three views. The focus view becomes Instance, while
 * the reticle and image views are kept in fields. OnCreateInstance creates all three and wires
 * reticle changes to the crosshair and focus changes to a redraw. InitializeControls then binds
 * the image and reticle lists and hides the focus tab when focus is unsupported. OnStart
 * initializes the vision module; when that finishes, the camera setting button is disabled and
 * both views push their video parameters, and OnDestroy re-enables the button. Four bottom buttons
 * move focus by -3, -1, +1 or +3 steps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ProjectSally;
using ProjectSally.Ssi;
using ProjectSally.View;
using ProjectSally.ViewModel;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using Android.Views;
using Android.Widget;

using AdapterView = Android.Widget.AdapterView;
using BaseView = ObveDex.Mobile.Common.BaseView;

namespace MelteRex.Droid
{
    /// <summary>
    /// ビデオ測定設定(ビデオ)ビューコントローラークラス
    /// </summary>
    public partial class MeasureSettingVideoFragment : BaseCoreFragment
    {
        /// <summary>
        /// ビデオ測定設定(レティクル)
        /// </summary>
        private MeasureSettingVideoReticleView instanceReticle;

        /// <summary>
        /// ビデオ測定設定(画像)
        /// </summary>
        private MeasureSettingVideoImageView instanceImage;

        /// <summary>
        /// フォーカス測定画面用：下部ボタンモデル
        /// </summary>
        private ViewModel.CommonButtonModel ButtonModelFocus;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MeasureSettingVideoFragment()
        {
            // InitializeComponent runs first because the following calls bind ContentList,
            // ContentListButton and ContentListButtonA.
            this.InitializeComponent();

            // コントロールバインド配列を初期化
            InitialzeControls(null, ContentList, ContentListButton);

            // コントロールバインド配列を初期化(フォーカス測定画面用)
            initializeButtonControls_Focus();
        }

        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            // ビデオ測定設定(画像)図インスタンスを生成
            this.instanceImage = new MeasureSettingVideoImageView();

            // ビデオ測定設定(レティクル)インスタンスを生成
            this.instanceReticle = new MeasureSettingVideoReticleView();

            // ビデオ測定設定(レティクル)関連項目変更時のイベント接続
            this.instanceReticle.ReticleParameterChanged += new EventHandler(OnReticleParameterChanged);

            // ビデオ測定設定(フォーカス)インスタンスを生成
            var instanceFocus = new MeasureSettingVideoFocusView();

            // ビデオ測定設定(フォーカス)項目変更時のイベント接続
            instanceFocus.Invalidate += (() =>
            {
                // 画面最新化
                this.Invalidate();
            });

            // Only the focus view is returned and becomes Instance, which later code casts back to
            // MeasureSettingVideoFocusView. The reticle and image views are reachable only through
            // their fields.
            return instanceFocus;
        }

        /// <summary>
        /// コントロールの初期化
        /// </summary>
        /// <remarks>継承先ごとに実装が異なる場合がある。</remarks>
        protected override View InitializeControls(LayoutInflater inflater, ViewGroup container, BaseView input)
        {
            // This step uses the instanceImage and instanceReticle fields, so it depends on
            // OnCreateInstance having already run.
            try
            {
                // コントロールを初期化する
                OnInitializeControls(input, ContentList, null);

                //　ビデオ測定設定(画像)を初期化
                this.instanceImage.OnInitialzeView();

                // 上側メニューに表示するデータのリストを生成
                ContentList3.ItemsSource = this.instanceImage.ViewList;

                //　ビデオ測定設定(レティクル)を初期化
                this.instanceReticle.OnInitialzeView();

                // 上側メニューに表示するデータのリストを生成
                ContentList2.ItemsSource = this.instanceReticle.ViewList;

                // フォーカス非対応の場合、タブ表示切り替え
                var instance = Instance as MeasureSettingVideoFocusView;
                // When focus is unsupported, only FocusTab is hidden; the image and reticle lists
                // stay bound.
                if (!instance.IsSupportedFocus())
                {
                    FocusTab.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }

            // Returns null on both the success path and the error path.
            return null;
        }

        /// <summary>
        /// The base start runs before the vision module is initialized with doVisionCommand set to
        /// true.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                //　ビジョンモジュールの初期化
                OnInitializeVisionModule(true);
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// 画面を一時停止する
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                // ChangeFocusMode(true, null) is called on every pause, after the base pause
                // handling.
                VisionManager.ChangeFocusMode(true, null);
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// 画面を終了する
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();

                // ビデオ内包設定の有効
                Dispatcher.Invoke(async () =>
                {
                    // Dispatcher.Invoke returns at the first await, so OnDestroy does not wait.
                    // The camera setting button is re-enabled later, in the continuation, undoing
                    // the false set in OnInitalizeVisionEnd.
                    await Task.Delay(1);
                    IsEnableCameraSetting = true;
                });
            }
            catch (Exception e)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// ビデオ測定設定(レティクル)関連項目変更時のイベント
        /// </summary>
        private void OnReticleParameterChanged(object sender, EventArgs e)
        {
            // Handles ReticleParameterChanged from instanceReticle. The actual update is deferred
            // to the dispatcher, so any exception inside it is not caught by this try.
            try
            {
                // Dispatcherスレッドで実行
                Dispatcher.Invoke(async () =>
                {
                    // This delay makes Invoke return immediately; the crosshair update runs in the
                    // continuation.
                    await Task.Delay(1);

                    // クロスヘアの各プロパティに変更値を反映する
                    var reticlePrmIO = (sender as VideoReticlePrmIO);
                    var visionViewModel = this.VisionView.DataContext as VisionViewModel;
                    // If the sender is not a VideoReticlePrmIO, or the vision DataContext is not a
                    // VisionViewModel, the event is ignored.
                    if (reticlePrmIO != null && visionViewModel != null)
                    {
                        // The (int) casts drop any fractional part, so, for example, a line width
                        // of 2.9 becomes a CrosshairWeight of 2.
                        visionViewModel.CrosshairLength = (int)reticlePrmIO.LineLength;
                        visionViewModel.CrosshairWeight = (int)reticlePrmIO.LineWidth;
                        visionViewModel.CrosshairSize = (int)reticlePrmIO.CircleSize;
                    }
                });
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// 下部ボタンモデル(フォーカス測定画面用)を初期化
        /// </summary>
        private void initializeButtonControls_Focus()
        {
            // ボタンModelを初期化
            ButtonModelFocus = new ViewModel.CommonButtonModel(ButtonOKClick,
                                                                ButtonCenterClick,
                                                                ButtonLeftClick,
                                                                ButtonBackClick);
            // 下部メニューに表示するデータのリストを生成
            List<ViewModel.CommonButtonModel> list = new List<ViewModel.CommonButtonModel>();
            // The bottom button list for the focus screen holds exactly one model.
            list.Add(ButtonModelFocus);
            ContentListButtonA.ItemsSource = list;

            // The handlers were passed in the order OK, Center, Left, Back. Matching them to these
            // captions gives << as +3, < as +1, > as -1 and >> as -3 focus steps.
            ButtonModelFocus.ButtonBackCaption = "<<";
            ButtonModelFocus.ButtonLeftCaption = "<";
            ButtonModelFocus.ButtonCenterCaption = ">";
            ButtonModelFocus.ButtonOKCaption = ">>";
            // All four buttons are made visible and enabled here. Nothing in this code disables
            // them at a focus limit.
            ButtonModelFocus.VisibleButtonBack = true;
            ButtonModelFocus.VisibleButtonCenter = true;
            ButtonModelFocus.VisibleButtonLeft = true;
            ButtonModelFocus.VisibleButtonOK = true;
            ButtonModelFocus.EnabledButtonBack = true;
            ButtonModelFocus.EnabledButtonCenter = true;
            ButtonModelFocus.EnabledButtonLeft = true;
            ButtonModelFocus.EnabledButtonOK = true;
        }

        /// <summary>
        /// This is an async void handler; any exception thrown by the focus step is caught in
        /// ButtonClick.
        /// </summary>
        private async void ButtonOKClick(object sender, EventArgs e)
        {
            // フォーカスを-3ステップ移動
            await ButtonClick(-3);
        }

        /// <summary>
        /// Each of these click handlers only forwards a fixed step to ButtonClick. The sign and
        /// size of the move come from that argument alone.
        /// </summary>
        private async void ButtonCenterClick(object sender, EventArgs e)
        {
            // フォーカスを-1ステップ移動
            await ButtonClick(-1);
        }

        private async void ButtonLeftClick(object sender, EventArgs e)
        {
            // フォーカスを+1ステップ移動
            await ButtonClick(1);
        }

        private async void ButtonBackClick(object sender, EventArgs e)
        {
            // フォーカスを+3ステップ移動
            await ButtonClick(3);
        }

        /// <summary>
        /// ボタン操作
        /// </summary>
        private async Task ButtonClick(int step)
        {
            // SetFocusStep is awaited inside the try, so its failures reach the error dialog here
            // instead of escaping the async void button handlers.
            try
            {
                // フォーカスの操作
                await (Instance as MeasureSettingVideoFocusView).SetFocusStep(step);
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// 画面を初期化し直す
        /// </summary>
        protected override void ReinitializeControlsMain(object sender, EventArgs e)
        {
            // ビューから変更されたら
            if (sender is BaseView && this.ListView != null)
            {
                // リストビューの内容を再度セットするために、リフレッシュする
                this.ListView.Refresh();
            }
        }

        /// <summary>
        /// [ボタン]ポップアップメニュー制御(継承先で実装する必要がない)
        /// </summary>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                // The popup entries come from the focus view's PopupMenu, not from the reticle or
                // image views.
                var instance = Instance as MeasureSettingVideoFocusView;
                var customPopupMenu = new CustomPopupMenu(Activity, sender);
                // The menu is anchored to the clicked sender, and SetPopupMenuClick wires its item
                // handling before it is shown.
                customPopupMenu.Show(SetPopupMenuClick(instance.PopupMenu));
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// [セル]選択時イベント
        /// </summary>
        protected override void OnListView_ItemStackClick(object sender, EventArgs e)
        {
            // Cell clicks are delegated to the shared handler, using the focus view as the target.
            OnListViewItemStackClick(Instance, sender);
        }

        /// <summary>
        /// [ポップアップメニュー]選択時イベント
        /// </summary>
        protected override async void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            // The base handler runs first, before the menu item is interpreted.
            try
            {
                // バックキー検知しない
                base.OnPopupMenu_ItemClick(sender, e);

                // ポップアップメニュー種類情報を取得
                var selectedItem = MeasureSettingVideoFocusView.PopupMenuItem.FocusLength;
                // When GetMenuItem succeeds, only FocusLength triggers an action and other values
                // do nothing. When it fails, the click falls through to the generic
                // OnPopupMenuItemClick.
                if (SelectItemData.GetMenuItem(sender, ref selectedItem))
                {
                    switch (selectedItem)                    
                    {
                        // フォーカスからの距離
                        case MeasureSettingVideoFocusView.PopupMenuItem.FocusLength:
                            (Instance as MeasureSettingVideoFocusView).SetFocusLength();
                            break;
                        // 上記以外
                        default:
                            break;
                    }
                }
                // 上記以外
                else
                {
                    OnPopupMenuItemClick(Instance, sender);
                }
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        /// <summary>
        /// ビジョンモジュールの初期化
        /// </summary>
        /// <remarks>継承先ごとに実装が異なる場合がある。</remarks>
        public override void OnInitializeVisionModule(bool doVisionCommand)
        {
            // View-specific setup runs before the base vision module initialization, so the base
            // call works with views already prepared here.
            this.InitializeVisionView();
            base.OnInitializeVisionModule(doVisionCommand);
        }

        /// <summary>
        /// ビジョン画面初期生成
        /// </summary>
        private void InitializeVisionView()
        {
            // The DataContexts are fetched with as casts, so either view model can be null when
            // its type differs. Both are passed on unchanged.
            var visionViewModel = this.VisionView.DataContext as VisionViewModel;
            var visionToolsViewModel = this.VisionToolsView.DataContext as VisionToolsViewModel;
            var videoControl = this.VideoControl;
            var gridName = this.GridName;

            this.InitializeVisionView(visionViewModel, visionToolsViewModel, videoControl, gridName);
        }

        /// <summary>
        /// ビジョン初期化完了時の処理
        /// </summary>
        protected override void OnInitalizeVisionEnd()
        {
            // ビデオ内包設定を無効
            this.IsEnableCameraSetting = false;

            // ビデオ測定設定(レティクル)ビデオパラメータの初期設定
            this.instanceReticle.SetupVideoParameter();

            // ビデオ測定設定(画像)ビデオパラメータの初期設定
            this.instanceImage.SetupVideoParameter();
        }

        /// <summary>
        /// ビデオ内包設定ボタンの活性設定
        /// </summary>
        private bool IsEnableCameraSetting
        {
            // Write-only property. The value is dropped silently when the tools DataContext is not
            // a VisionToolsViewModel.
            set
            {
                var visionToolsViewModel = this.VisionToolsView.DataContext as VisionToolsViewModel;
                if (visionToolsViewModel != null)
                {
                    visionToolsViewModel.IsEnableCameraSetting = value;
                }
            }
        }
    }
}
