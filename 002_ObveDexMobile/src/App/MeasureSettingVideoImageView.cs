/*
 * Shows the camera's brightness, sharpness and white balance as three selection items. Once
 * enabled, it applies each new selection to the camera through VisionManager and saves it through
 * VideoImagePrmIO. OnInitialzeView loads the stored values for the current instrument type into
 * the items. The change handlers do nothing until SetupVideoParameter sets VideoStarted, so that
 * call must come first for a selection to take effect. Each handler changes the camera only when
 * the selection differs from the camera's current value, then stores and writes the new value.
 * White balance lists only the types the camera reports as supported and is hidden when there are
 * none.
 */
using ObveDex.Mobile.Common;
using ProjectSally.Ssi;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「カメラ」の映像系情報を表示するフォームのビュー
    /// </summary>
    public class MeasureSettingVideoImageView : BaseView
    {
        /// <summary>
        /// 映像系設定の読み書き
        /// </summary>
        private VideoImagePrmIO VideoImagePrmIO { get; set; } = new VideoImagePrmIO(VisionManager.Instrument_Type.SXSeries);

        #region コンストラクタ

        /// <summary>
        /// Builds the item objects at once, so the public View properties are non-null before
        /// OnInitialzeView runs.
        /// </summary>
        public MeasureSettingVideoImageView()
        {
            Initalize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();

            // ビュー名
            ViewTitle = Properties.Resources.VisionSettingsImage_Title;

            // 項目の配置種類
            LayoutType = LayoutType.Setting;

            // 明るさ
            ViewBrightness = new View_Brightness();
            // Each item is created, gets its SelectedChanged handler and is added to ViewList. The
            // handlers stay inactive until VideoStarted is true.
            ViewBrightness.SelectedChanged += Brightness_SelectedChange;
            ViewList.Add(ViewBrightness);

            // 鮮鋭度
            ViewSharpness = new View_Sharpness();
            ViewSharpness.SelectedChanged += Sharpnes_SelectedChange;
            ViewList.Add(ViewSharpness);

            // ホワイトバランス
            ViewWhiteBalance = new View_WhiteBalance();
            ViewWhiteBalance.SelectedChanged += WhiteBalance_SelectedChange;
            ViewList.Add(ViewWhiteBalance);
        }
        #endregion

        #region 表示項目の属性

        /// <summary>
        /// 明るさ情報
        /// </summary>
        public View_Brightness ViewBrightness { get; private set; }
        /// <summary>
        /// 鮮鋭度情報
        /// </summary>
        public View_Sharpness ViewSharpness { get; private set; }
        /// <summary>
        /// ホワイトバランス情報
        /// </summary>
        public View_WhiteBalance ViewWhiteBalance { get; private set; }

        /// <summary>
        /// ビデオを開始したかのフラグ
        /// </summary>
        private bool VideoStarted { get; set; } = false;

        /// <summary>
        /// Static, so the tab caption can be read without creating the view.
        /// </summary>
        public static string TabName { get { return Properties.Resources.VisionSettingsTitle_Vision; } }
        #endregion

        #region イベント

        public override void OnInitialzeView()
        {
            // Replaces the instance built at construction for SXSeries with one for the instrument
            // type VisionManager reports now, then reads its stored values.
            VideoImagePrmIO = new VideoImagePrmIO(VisionManager.InstrumentType);
            VideoImagePrmIO.Read();
            // If assigning Item raises SelectedChanged, the handlers still leave the camera alone
            // unless VideoStarted is true and the value differs from the camera's current one.
            ViewBrightness.Item = VideoImagePrmIO.Brightness;
            ViewSharpness.Item = VideoImagePrmIO.Sharpness;

            // IsSupported is true only when the constructor added at least one white balance type.
            // Otherwise the item is hidden and its stored value is not loaded.
            if (ViewWhiteBalance.IsSupported)
            {
                ViewWhiteBalance.Visible = true;
                ViewWhiteBalance.Item = VideoImagePrmIO.WhiteBalance;
            }
            else
            {
                ViewWhiteBalance.Visible = false;
            }
        }

        /// <summary>
        /// 映像の各種設定を読み込んで、映像系設定を有効にする。
        /// </summary>
        public void SetupVideoParameter()
        {
            // The flag is set before OnInitialzeView reloads the items, so every selection change
            // from here on passes the VideoStarted check, including any raised while reloading.
            VideoStarted = true;
            OnInitialzeView();
        }

        /// <summary>
        /// 明るさ変更イベント
        /// </summary>
        private void Brightness_SelectedChange(object sender, EventArgs e)
        {
            try
            {
                // Ignored until SetupVideoParameter has run.
                if (VideoStarted == true)
                {
                    // Compared as integers. When the camera already reports the selected level's
                    // number, nothing is sent or saved, so reloading an unchanged value causes no
                    // write.
                    if (VisionManager.CurrentBrightness != (int)ViewBrightness.Item)
                    {
                        // The camera is changed first and the setting saved afterwards. If
                        // ChangeBrightness throws, neither the stored Brightness nor the file is
                        // updated.
                        VisionManager.ChangeBrightness(VideoImagePrmIO.ConvertBrightnessType(ViewBrightness.Item));
                        VideoImagePrmIO.Brightness = ViewBrightness.Item;
                        VideoImagePrmIO.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported to the user instead of leaving the event handler.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 鮮鋭度変更イベント
        /// </summary>
        private void Sharpnes_SelectedChange(object sender, EventArgs e)
        {
            try
            {
                if (VideoStarted == true)
                {
                    // Same pattern as brightness: integer comparison with the camera's current
                    // value, conversion through ConvertSharpnessType, camera first, then save.
                    if (VisionManager.CurrentSharpness != (int)ViewSharpness.Item)
                    {
                        VisionManager.ChangeSharpness(VideoImagePrmIO.ConvertSharpnessType(ViewSharpness.Item));
                        VideoImagePrmIO.Sharpness = ViewSharpness.Item;
                        VideoImagePrmIO.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ホワイトバランス変更イベント
        /// </summary>
        private void WhiteBalance_SelectedChange(object sender, EventArgs e)
        {
            try
            {
                if (VideoStarted == true)
                {
                    // Unlike brightness and sharpness, white balance is compared and sent as the
                    // enum itself, with no conversion step.
                    if (VisionManager.CurrentWhiteBalance != ViewWhiteBalance.Item)
                    {
                        VisionManager.ChangeWhiteBalance(ViewWhiteBalance.Item);
                        VideoImagePrmIO.WhiteBalance = ViewWhiteBalance.Item;
                        VideoImagePrmIO.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region 各項目の定義

        /// <summary>
        /// 明るさ情報
        /// </summary>
        public class View_Brightness : ViewObject
        {
            public View_Brightness()
            {
                // The five entries are added from darkest to brightest. Each pairs the enum value
                // with its display text from the static ToString.
                StackList.Add(new SelectItemData(VideoImagePrmIO.BrightnessType.Dark2, ToString(VideoImagePrmIO.BrightnessType.Dark2)));
                StackList.Add(new SelectItemData(VideoImagePrmIO.BrightnessType.Dark1, ToString(VideoImagePrmIO.BrightnessType.Dark1)));
                StackList.Add(new SelectItemData(VideoImagePrmIO.BrightnessType.Normal, ToString(VideoImagePrmIO.BrightnessType.Normal)));
                StackList.Add(new SelectItemData(VideoImagePrmIO.BrightnessType.Bright1, ToString(VideoImagePrmIO.BrightnessType.Bright1)));
                StackList.Add(new SelectItemData(VideoImagePrmIO.BrightnessType.Bright2, ToString(VideoImagePrmIO.BrightnessType.Bright2)));

                TextMain = Properties.Resources.VisionSettingsImage_Brightness;
                // Normal is the selection until OnInitialzeView loads the stored value.
                Item = VideoImagePrmIO.BrightnessType.Normal;
                ViewControlType = ViewControlType.Select;
            }
            public VideoImagePrmIO.BrightnessType Item
            {
                get
                {
                    // The list entries and SetData both receive BrightnessType values here, so the
                    // cast back to that enum matches what was stored.
                    return (VideoImagePrmIO.BrightnessType)SelectItemData.Data;
                }
                set
                {
                    // SetData receives the value together with its display text, which keeps the
                    // item's text in step with the selection.
                    SetData(value, ToString(value));
                }
            }
            /// <summary>
            /// Returns the display text of the current selection, not the enum name.
            /// </summary>
            public override string ToString() { return SelectItemData.Text; }
            private static string ToString(VideoImagePrmIO.BrightnessType type)
            {
                switch (type)
                {
                    case VideoImagePrmIO.BrightnessType.Dark2:  return Properties.Resources.VisionSettingsImage_BrightnessDark2;
                    case VideoImagePrmIO.BrightnessType.Dark1:   return Properties.Resources.VisionSettingsImage_BrightnessDark1;
                    case VideoImagePrmIO.BrightnessType.Normal:  return Properties.Resources.VisionSettingsImage_BrightnessNormal;
                    case VideoImagePrmIO.BrightnessType.Bright1: return Properties.Resources.VisionSettingsImage_BrightnessBright1;
                    case VideoImagePrmIO.BrightnessType.Bright2: return Properties.Resources.VisionSettingsImage_BrightnessBright2;
                    // A value outside the five listed ones is shown by its enum name.
                    default: return type.ToString();
                }
            }
        }

        /// <summary>
        /// 鮮鋭度情報
        /// </summary>
        public class View_Sharpness : ViewObject
        {
            public View_Sharpness()
            {
                // Three entries, Rough, Normal and Thin, with Normal as the initial selection.
                StackList.Add(new SelectItemData(VideoImagePrmIO.SharpnessType.Rough, ToString(VideoImagePrmIO.SharpnessType.Rough)));
                StackList.Add(new SelectItemData(VideoImagePrmIO.SharpnessType.Normal, ToString(VideoImagePrmIO.SharpnessType.Normal)));
                StackList.Add(new SelectItemData(VideoImagePrmIO.SharpnessType.Thin, ToString(VideoImagePrmIO.SharpnessType.Thin)));

                TextMain = Properties.Resources.VisionSettingsImage_Sharpness;
                Item = VideoImagePrmIO.SharpnessType.Normal;
                ViewControlType = ViewControlType.Select;
            }
            public VideoImagePrmIO.SharpnessType Item
            {
                get
                {
                    return (VideoImagePrmIO.SharpnessType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }
            public override string ToString() { return SelectItemData.Text; }
            // 表示する文字
            private static string ToString(VideoImagePrmIO.SharpnessType type)
            {
                switch (type)
                {
                    case VideoImagePrmIO.SharpnessType.Rough: return Properties.Resources.VisionSettingsImage_SharpnessRough;
                    case VideoImagePrmIO.SharpnessType.Thin: return Properties.Resources.VisionSettingsImage_SharpnessThin;
                    // Normal and any unlisted value share the Normal text, whereas brightness
                    // falls back to the enum name.
                    case VideoImagePrmIO.SharpnessType.Normal:
                    default: return Properties.Resources.VisionSettingsImage_SharpnessNormal;
                }
            }
        }

        /// <summary>
        /// ホワイトバランス情報
        /// </summary>
        public class View_WhiteBalance : ViewObject
        {
            public View_WhiteBalance()
            {
                // Support is checked once, when the item is constructed. Each type is added only
                // if VisionManager reports it as supported, so the list holds from none to all
                // four types, always in the order Automatic, Daylight, Cloudy, LightBulb.
                if (VisionManager.IsSupportedWhiteBalanceType(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Automatic))
                {
                    StackList.Add(new SelectItemData(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Automatic, ToString(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Automatic)));
                }
                if (VisionManager.IsSupportedWhiteBalanceType(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Daylight))
                {
                    StackList.Add(new SelectItemData(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Daylight, ToString(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Daylight)));
                }
                if (VisionManager.IsSupportedWhiteBalanceType(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Cloudy))
                {
                    StackList.Add(new SelectItemData(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Cloudy, ToString(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Cloudy)));
                }
                if (VisionManager.IsSupportedWhiteBalanceType(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.LightBulb))
                {
                    StackList.Add(new SelectItemData(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.LightBulb, ToString(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.LightBulb)));
                }

                TextMain = Properties.Resources.VisionSettingsImage_WhiteBalance;
                // Automatic is assigned as the initial selection even when it was not added to the
                // list.
                Item = Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Automatic;
                ViewControlType = ViewControlType.Select;
            }
            public Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType Item
            {
                get
                {
                    return (Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }
            /// <summary>
            /// ホワイトバランス機能に対応しているか
            /// </summary>
            public bool IsSupported
            {
                get
                {
                    // With the null-conditional, a null StackList gives false instead of throwing.
                    return StackList?.Count > 0;
                }
            }
            public override string ToString() { return SelectItemData.Text; }
            // 表示する文字
            private static string ToString(Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType type)
            {
                switch (type)
                {
                    case Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Automatic:  return Properties.Resources.VisionSettingsImage_WhiteBalanceAutomatic;
                    case Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Daylight:   return Properties.Resources.VisionSettingsImage_WhiteBalanceDaylight;
                    case Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.Cloudy:     return Properties.Resources.VisionSettingsImage_WhiteBalanceCloudy;
                    case Brimeto.Ssi.Interfaces.Vision.Image.WhiteBalanceType.LightBulb:  return Properties.Resources.VisionSettingsImage_WhiteBalanceLightBulb;
                    // An unknown type gets empty text.
                    default: return string.Empty;
                }
            }
        }
        #endregion
    }
}
