using System;

namespace DorraTia
{
    public class SHMC
    {
        /// <summary>
        /// Returns the trimmed input when it passes the check, otherwise the first variant whose
        /// last digit is replaced by 0 through 9 that passes. When nothing passes, the trimmed
        /// input comes back unchanged. The ref parameter writes the trimmed value back to the
        /// caller.
        /// </summary>
        public static string NearestSHM(ref string mc)
        {
            mc = mc.Trim();

            if (mc.Length != 11)
                return mc;

            if (CheckSHM(ref mc))
                return mc;

            // Only the check digit changes; the first ten digits are always kept as they are.
            for (int i = 0; i < 10; i++)
            {
                var Candidate = mc.Substring(0, 10) + i;

                if (CheckSHM(ref Candidate))
                    return Candidate;
            }

            return mc;
        }

        /// <summary>
        /// Validates an 11-digit identifier whose last digit is a check digit over the first ten.
        /// The ref parameter writes the trimmed value back to the caller.
        /// </summary>
        public static bool CheckSHM(ref string SHM)
        {
            SHM = SHM.Trim();

            if (SHM.Length != 11)
                return false;
            {
                long Number;
                // Rejects non-numeric text before the arithmetic below, which assumes every char
                // is a digit.
                if (!long.TryParse(SHM, out Number))
                    return false;
            }
            if (SHM.Length == 10)
                SHM = SHM + "A";

            var Codes = SHM.ToCharArray();
            long j = 0;
            // Subtracting '0' turns the chars '0'..'9' into the values 0..9.
            for (j = 0; j < Codes.Length; j++)
                Codes[j] = (char)(Codes[j] - '0');

            // Each of the first nine values gets the tenth digit plus 2 added. At j = 9 the tenth
            // becomes itself twice plus 2. Example: with a tenth digit of 4, a first digit of 3
            // becomes 9 and the tenth becomes 10.
            for (j = 0; j < 10; j++)
                Codes[j] = (char)(Codes[j] + Codes[9] + 2);

            // The weights 29, 27, 23, 19, 17 repeat twice. The largest product is 20 * 29 = 580,
            // so the char casts do not wrap.
            Codes[0] = (char)(Codes[0] * 29);
            Codes[1] = (char)(Codes[1] * 27);
            Codes[2] = (char)(Codes[2] * 23);

            Codes[3] = (char)(Codes[3] * 19);
            Codes[4] = (char)(Codes[4] * 17);

            Codes[5] = (char)(Codes[5] * 29);
            Codes[6] = (char)(Codes[6] * 27);
            Codes[7] = (char)(Codes[7] * 23);

            Codes[8] = (char)(Codes[8] * 19);
            Codes[9] = (char)(Codes[9] * 17);

            int Ti;

            Ti = Codes[0] +
                 Codes[1] +
                 Codes[2] +
                 Codes[3] +
                 Codes[4] +
                 Codes[5] +
                 Codes[6] +
                 Codes[7] +
                 Codes[8] +
                 Codes[9];

            // A remainder of 10 has no single digit, so it folds to 0. The result is compared with
            // the numeric value of the last digit.
            Ti = Ti % 11;

            if (Ti >= 10)
                Ti = 0;
            if (Codes[10] == (char)Ti)
                return true;
            return false;
        }
    }
}
