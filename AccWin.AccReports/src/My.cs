using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.Devices;

namespace AccWin.AccReports.My
{
    /// <summary>The reports read the user's settings that AccTools saves and reloads (SharedData.SaveSetting / LoadSetting).</summary>
    public static class MySettingsProperty
    {
        public static AccTools.My.MySettings Settings => AccTools.My.MySettingsProperty.Settings;
    }

    public static class MyProject
    {
        public static readonly Computer Computer = new Computer();
        public static readonly User User = new User();
    }
}
