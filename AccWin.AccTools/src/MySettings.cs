/*
 * Keeps per-user report column widths through .NET's ApplicationSettingsBase. It stores
 * user-scoped values and falls back to each DefaultSettingValue while none is saved. The single
 * shared instance is MySettingsProperty.Settings.
 */
using System.Configuration;

namespace AccWin.AccTools.My
{
    /// <summary>The user's saved settings: the report columns' widths.</summary>
    public sealed class MySettings : ApplicationSettingsBase
    {
        [UserScopedSetting, DefaultSettingValue("110")]
        public long NumberColumnWidth
        {
            // NumberColumnWidth is typed long, unlike the other widths. The cast must match the
            // property type, or reading the setting throws InvalidCastException.
            get => (long)this["NumberColumnWidth"];
            set => this["NumberColumnWidth"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("90")]
        public int AccCodeColumnWidth
        {
            get => (int)this["AccCodeColumnWidth"];
            set => this["AccCodeColumnWidth"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("80")]
        public int DateColumnWidth
        {
            get => (int)this["DateColumnWidth"];
            set => this["DateColumnWidth"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("60")]
        public int DocNoColumnWidth
        {
            get => (int)this["DocNoColumnWidth"];
            set => this["DocNoColumnWidth"] = value;
        }
    }

    public static class MySettingsProperty
    {
        public static readonly MySettings Settings = new MySettings();
    }
}
