using System.Drawing;

namespace AccWin.AccTools
{
    /// <summary>The look of lists and reports and the other program-wide settings.</summary>
    public static class AccToolsSettings
    {
        public static bool AccSellFactorTypeVisable = true;
        public static Color ListBackColor = Color.White;
        public static Color ListForeColor = Color.Black;
        public static Color ListHeaderBackColor = Color.LightSteelBlue;
        public static Color ListHeaderForeColor = Color.Navy;
        public static Color ListSelectionBackColor = Color.LightGoldenrodYellow;
        public static Font ListBodyFont = new Font("Tahoma", 9f);
        public static Font ListHeaderFont = new Font("Tahoma", 9f, FontStyle.Bold);
        public static Color ReportBackColor = Color.WhiteSmoke;
        public static Color ReportLabel = Color.DimGray;
        public static Color ReportValue = Color.Navy;

        /// <summary>How long a passing message stays, in milliseconds.</summary>
        public static int WaitMessageTime = 3000;
    }
}
