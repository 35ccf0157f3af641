/*
 * Keeps the state and brightness settings for three status lights under the Settings\StatusLight
 * key and copies them onto IStatusLightConfiguration lists. Read loads the six values, each with
 * its DefaultValue fallback, Write stores them, and Initialize resets all six to the defaults and
 * writes them. The static helpers walk a configuration list and set each light by its LightType:
 * Green takes the Green values, Foreground takes the Red values and Centerground takes the White
 * values.
 */
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces.StatusLight;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Defines parameters of status light.
    /// Green - Green
    /// </summary>
    public class StatusLightPrmIO
    {
        #region constants

        /// <summary>
        /// All six values are stored as named values under this one key.
        /// </summary>
        private const string m_Key = @"Settings\StatusLight";
        private const string m_RegGreenStatusLightState = "GreenStatusLightState";
        private const string m_RegGreenBrightness = "GreenBrightness";
        private const string m_RegRedStatusLightState = "RedStatusLightState";
        private const string m_RegRedBrightness = "RedBrightness";
        private const string m_RegWhiteStatusLightState = "WhiteStatusLightState";
        private const string m_RegWhiteBrightness = "WhiteBrightness";

        private static class DefaultValue
        {
            /// <summary>
            /// The Green setting defaults to Blue, the Red setting to White and the White setting
            /// to Off, each at brightness 100.
            /// </summary>
            public static readonly StatusLightState GreenStatusLightState = StatusLightState.Blue;
            public static readonly int GreenBrightness = 100;
            public static readonly StatusLightState RedStatusLightState = StatusLightState.White;

            public static readonly int RedBrightness = 100;
            public static readonly StatusLightState WhiteStatusLightState = StatusLightState.Off;

            public static readonly int WhiteBrightness = 100;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Green backlight.
        /// </summary>
        /// <remarks>Green forlight</remarks>
        public StatusLightState GreenStatusLightState { get; set; }

        /// <summary>
        /// Green backlight intensity.
        /// </summary>
        /// <remarks>Green foreglight brightness</remarks>
        public int GreenBrightness { get; set; }

        /// <summary>
        /// Red backlight.
        /// </summary>
        /// <remarks>Red ベースライト</remarks>
        public StatusLightState RedStatusLightState { get; set; }

        /// <summary>
        /// Red backlight intensity.
        /// </summary>
        /// <remarks>Red baselight brightness</remarks>
        public int RedBrightness { get; set; }

        /// <summary>
        /// White backlight.
        /// </summary>
        /// <remarks>White baselight 白ライト</remarks>
        public StatusLightState WhiteStatusLightState { get; set; }

        /// <summary>
        /// White backlight intensity.
        /// </summary>
        /// <remarks>White backlight brightness 白ライト明るさ</remarks>
        public int WhiteBrightness { get; set; }
        #endregion

        #region public

        /// <summary>
        /// Read from storage area.
        /// </summary>
        public void Read()
        {
            // Each value falls back to its DefaultValue entry; brightness is read as an int with
            // no range check.
            this.GreenStatusLightState = Mobile.Common.RegistryMgr.GetValue<StatusLightState>(m_Key, m_RegGreenStatusLightState, DefaultValue.GreenStatusLightState);
            this.GreenBrightness = Mobile.Common.RegistryMgr.GetValue<int>(m_Key, m_RegGreenBrightness, DefaultValue.GreenBrightness);
            this.RedStatusLightState = Mobile.Common.RegistryMgr.GetValue<StatusLightState>(m_Key, m_RegRedStatusLightState, DefaultValue.RedStatusLightState);
            this.RedBrightness = Mobile.Common.RegistryMgr.GetValue<int>(m_Key, m_RegRedBrightness, DefaultValue.RedBrightness);
            this.WhiteStatusLightState = Mobile.Common.RegistryMgr.GetValue<StatusLightState>(m_Key, m_RegWhiteStatusLightState, DefaultValue.WhiteStatusLightState);
            this.WhiteBrightness = Mobile.Common.RegistryMgr.GetValue<int>(m_Key, m_RegWhiteBrightness, DefaultValue.WhiteBrightness);
        }

        /// <summary>
        /// Write to storage area.
        /// </summary>
        public void Write()
        {
            // Writes under the same key and names that Read uses, and each call also passes the
            // matching default to SetValue.
            Mobile.Common.RegistryMgr.SetValue(m_Key, m_RegGreenStatusLightState, this.GreenStatusLightState, DefaultValue.GreenStatusLightState);
            Mobile.Common.RegistryMgr.SetValue(m_Key, m_RegGreenBrightness, this.GreenBrightness, DefaultValue.GreenBrightness);
            Mobile.Common.RegistryMgr.SetValue(m_Key, m_RegRedStatusLightState, this.RedStatusLightState, DefaultValue.RedStatusLightState);
            Mobile.Common.RegistryMgr.SetValue(m_Key, m_RegRedBrightness, this.RedBrightness, DefaultValue.RedBrightness);
            Mobile.Common.RegistryMgr.SetValue(m_Key, m_RegWhiteStatusLightState, this.WhiteStatusLightState, DefaultValue.WhiteStatusLightState);
            Mobile.Common.RegistryMgr.SetValue(m_Key, m_RegWhiteBrightness, this.WhiteBrightness, DefaultValue.WhiteBrightness);
        }

        /// <summary>
        /// Initialize.
        /// 状態&明るさを初期化して、レジストリに書き込む
        /// </summary>
        public void Initialize()
        {
            // The properties are reset first so that the Write that follows stores the defaults as
            // well, not only the in-memory copy.
            this.GreenStatusLightState = DefaultValue.GreenStatusLightState;
            this.GreenBrightness = DefaultValue.GreenBrightness;
            this.RedStatusLightState = DefaultValue.RedStatusLightState;
            this.RedBrightness = DefaultValue.RedBrightness;
            this.WhiteStatusLightState = DefaultValue.WhiteStatusLightState;
            this.WhiteBrightness = DefaultValue.WhiteBrightness;

            this.Write();
        }

        #endregion

        #region static

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="prmList">List of data.</param>
        public static List<IStatusLightConfiguration> SetDefaultValue(List<IStatusLightConfiguration> prmList)
        {
            // A null list is returned as null without change.
            if (prmList != null)
            {
                // Lights are changed in place on the list's own entries, and the same list
                // instance that was passed in is returned.
                foreach (IStatusLightConfiguration light in prmList)
                {
                    // Green and Foreground get literal values equal to DefaultValue's Green and
                    // Red entries, while Centerground reads DefaultValue directly; a light of any
                    // other type is left unchanged.
                    if (light.LightType == StatusLightType.Green)  // 緑
                    {
                        light.LightState = StatusLightState.Blue;
                        light.Brightness = 100;
                    }
                    // These are separate if checks, not else-if, but a light has a single
                    // LightType, so at most one branch runs for it.
                    if (light.LightType == StatusLightType.Foreground)  // 基本
                    {
                        light.LightState = StatusLightState.White;
                        light.Brightness = 100;
                    }
                    if (light.LightType == StatusLightType.Centerground)  // Centerground
                    {
                        light.LightState = DefaultValue.WhiteStatusLightState;
                        light.Brightness = DefaultValue.WhiteBrightness;
                    }
                }
            }
            return prmList;
        }

        /// <summary>
        /// Sets parameter values.
        /// </summary>
        /// <param name="prmList">List of data.</param>
        /// <param name="prm">Setting valueステータスライトの設定値</param>
        public static List<IStatusLightConfiguration> SetParmeterValue(List<IStatusLightConfiguration> prmList, StatusLightPrmIO prm)
        {
            // A null list returns null. prm is only used inside the branches, so it must be
            // non-null whenever the list holds a Green, Foreground or Centerground light.
            if (prmList != null)
            {
                foreach (IStatusLightConfiguration light in prmList)
                {
                    if (light.LightType == StatusLightType.Green)  // Green
                    {
                        light.LightState = prm.GreenStatusLightState;
                        light.Brightness = prm.GreenBrightness;
                    }
                    if (light.LightType == StatusLightType.Foreground)  // Foreground
                    {
                        // Foreground takes the Red properties, just as SetDefaultValue gives it
                        // the Red defaults.
                        light.LightState = prm.RedStatusLightState;
                        light.Brightness = prm.RedBrightness;
                    }
                    if (light.LightType == StatusLightType.Centerground)  // Centerground
                    {
                        // Centerground takes the White properties.
                        light.LightState = prm.WhiteStatusLightState;
                        light.Brightness = prm.WhiteBrightness;
                    }
                }
            }
            return prmList;
        }
        #endregion
    }
}
