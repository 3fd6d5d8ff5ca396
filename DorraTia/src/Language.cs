using System.Text;

namespace DorraTia
{
    /// <summary>
    /// Persian text standardiser: every text that is stored or compared goes through it, so that
    /// Arabic and Persian spellings of the same word meet.
    /// </summary>
    public static class Language
    {
        const string PersianDigits = "۰۱۲۳۴۵۶۷۸۹";
        const string ArabicDigits = "٠١٢٣٤٥٦٧٨٩";

        public static string StandardText(string Text)
        {
            return StandardText(Text, false, false);
        }

        /// <summary>
        /// Maps Arabic yeh, alef maksura and kaf to the Persian letters and trims the text;
        /// RemoveSpaces also takes its spaces out. ChangeDigitShapes writes the digits in Persian
        /// shapes, otherwise Persian and Arabic digits become Latin ones.
        /// </summary>
        public static string StandardText(string Text, bool RemoveSpaces, bool ChangeDigitShapes)
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            var sb = new StringBuilder(Text.Length);
            foreach (char c in Text)
            {
                char r = c == 'ي' || c == 'ى' ? 'ی' : c == 'ك' ? 'ک' : c;
                int d = DigitValue(r);
                if (d >= 0)
                    r = ChangeDigitShapes ? PersianDigits[d] : (char)('0' + d);
                sb.Append(r);
            }
            string Res = sb.ToString().Trim();
            return RemoveSpaces ? RemoveSpace(Res) : Res;
        }

        static int DigitValue(char c)
        {
            int d = PersianDigits.IndexOf(c);
            if (d < 0)
                d = ArabicDigits.IndexOf(c);
            if (d < 0 && c >= '0' && c <= '9')
                d = c - '0';
            return d;
        }

        /// <summary>Removes every space, half-space and tab.</summary>
        public static string RemoveSpace(string Text)
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            var sb = new StringBuilder(Text.Length);
            foreach (char c in Text)
                if (!char.IsWhiteSpace(c) && c != '\u200C')
                    sb.Append(c);
            return sb.ToString();
        }

        /// <summary>
        /// Turns the Persian digit shapes that StandardText may have written back into Latin
        /// digits, so that numbers in a standard text can be parsed or compared with stored ones.
        /// </summary>
        public static string ReversNumFromStandardText(string Text)
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            var chars = Text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                int d = DigitValue(chars[i]);
                if (d >= 0)
                    chars[i] = (char)('0' + d);
            }
            return new string(chars);
        }
    }
}
