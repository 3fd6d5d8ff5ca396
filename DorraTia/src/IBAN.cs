/*
 * Validates, builds and takes apart 26-character Iranian IBANs made of "IR" plus 24 digits.
 * CheckIBAN and BankName run the same checks in the same order. They check length, then the
 * prefix, then that the rest is digits, then a bank code looked up in Banks, then the mod-97 check
 * digits. CreateIBAN gets a code from BankIBANCode, pads the account, computes check digits and
 * re-validates through CheckIBAN. CreateAccountFromIBAN cuts the account back out.
 */
using System;

namespace DorraTia
{
    public class IBAN
    {
        public enum Errors
        {
            CheckDigit, BankID, NotIran, Lenght, InvalidChar, Valid
        }

        #region Properties
        /// <summary>
        /// Texts follow the declared order of Errors, so ErrorsText[(int)e] works from CheckDigit
        /// through InvalidChar. Valid has no entry.
        /// </summary>
        public static string[] ErrorsText = { "ارقال کنترلی اشتباه است",
                                              "کد بانک اشتباه است",
                                              "با IR شروع نشده است",
                                              "طول آن 26 نیست" ,
                                              "بجز دو حرف اول حروف غیر رقمی وجود دارد" };

        /// <summary>
        /// Indexed by bank code minus 10, so index 0 is code 10 and index 60, the last, is code 70.
        /// Entries shorter than four characters, such as "23", mark codes that the checks reject.
        /// </summary>
        static string[] Banks = { "بانك مركزي",
        									"بانك صنعت و معدن",
        									"بانك ملت",
        									"بانك رفاه",
        									"بانك مسكن",
        									"بانك سپه",
        									"بانك كشاورزي",
        									"بانك ملي ايران",
        									"بانك تجارت",
        									"بانك صادرات ايران",
        									"بانك توسعه صادرات",
        									"پست بانك ايران",
        									"بانك توسعه تعاون ",
        									"23",
        									"24",
        									"25",
        									"26",
        									"27",
        									"28",
        									"29",
        									"30",
        									"31",
        									"32",
        									"33",
        									"34",
        									"35",
        									"36",
        									"37",
        									"38",
        									"39",
        									"40",
        									"41",
        									"42",
        									"43",
        									"44",
        									"45",
        									"46",
        									"47",
        									"48",
        									"49",
        									"50",
        									"مؤسسه اعتباري توسعه",
        									"52",
        									"بانك كارآفرين",
        									"بانك پارسيان",
        									"بانك اقتصاد نوين",
        									"بانك سامان",
        									"بانك پاسارگاد",
        									"بانك سرمايه",
        									"بانك 59",
        									"بانك مهر ايران",
        									"بانك 61",
        									"بانك 62",
        									"بانك انصار",
        									"بانك 64",
        									"بانك 65",
        									"بانك دي",
        									"بانك 67",
        									"بانك 68",
        									"بانك 69",
        									"بانك قرض\u200Cالحسنه رسالت"
        								};
        #endregion

        #region Methods
        public static Errors CheckIBAN(string IBAN)
        {
            IBAN = IBAN.Trim();

            // The length is checked first so that every Substring below stays inside the string.
            if (IBAN.Length != 26)
            {
                return Errors.Lenght;
            }

            if (!IBAN.StartsWith("IR"))
            {
                return Errors.NotIran;
            }

            decimal Val;

            // The 24 chars after "IR" must be digits alone (no sign, point or separator). This
            // parse happens before the substring reads below.
            if (!decimal.TryParse(IBAN.Substring(2), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out Val))
                return Errors.InvalidChar;

            // Characters 5 to 7, after the check digits, are the bank code. The parse above
            // already proved they are digits.
            decimal.TryParse(IBAN.Substring(4, 3), out Val);

            if (Val < 10 || Val > 70)
                return Errors.BankID;

            if (Banks[(int)Val - 10].Length < 4)
                return Errors.BankID;

            if (!decimal.TryParse(IBAN.Substring(4) + "1827" + IBAN.Substring(2, 2), out Val))
                return Errors.InvalidChar;

            if (Val % 97 != 1)
            {
                return Errors.CheckDigit;
            }

            return Errors.Valid;
        }

        public static string BankName(string IBAN)
        {
            IBAN = IBAN.Trim();

            if (IBAN.Length != 26)
            {
                return "شبا صحیح نیست";
            }

            if (!IBAN.StartsWith("IR"))
            {
                return "شبا صحیح نیست";
            }
            decimal Val;

            // Uses the default integer style, which unlike CheckIBAN also accepts a sign or
            // surrounding white space.
            if (!decimal.TryParse(IBAN.Substring(2), out Val))
                return "شبا صحیح نیست";

            decimal.TryParse(IBAN.Substring(4, 3), out Val);

            if (Val < 10 || Val > 70)
                return "شبا صحیح نیست";

            if (Banks[(int)Val - 10].Length < 4)
                return "شبا صحیح نیست";
            var Bank = Banks[(int)Val - 10];

            if (!decimal.TryParse(IBAN.Substring(4) + "1827" + IBAN.Substring(2, 2), out Val))
                return "شبا صحیح نیست";

            if (Val % 97 != 1)
            {
                return "شبا صحیح نیست";
            }

            return Bank;
        }
        #endregion

        #region converters



        private static string AddZero(string Text, int n)
        {
            Text = Text.Trim();
            // Pads on the left only, so AddZero("62", 3) gives "062". Text already n long or
            // longer comes back unchanged.
            while (Text.Length < n)
                Text = "0" + Text;
            return Text;
        }

        private static string BankIBANCode(string BankName)
        {
            BankName = BankName.Trim();
            // Matches the full name, or the name with "بانك", "ايران" or both removed, and returns
            // index + 10 as three digits. An unknown name gives "000", which CheckIBAN later
            // rejects.
            for (int i = 0; i < Banks.Length; i++)
            {
                if (BankName == Banks[i])
                {
                    return AddZero((i + 10).ToString(), 3);
                }
                else if (BankName == Banks[i].Replace("بانك", "").Trim())
                {
                    return AddZero((i + 10).ToString(), 3);
                }
                else if (BankName == Banks[i].Replace("ايران", "").Trim())
                {
                    return AddZero((i + 10).ToString(), 3);
                }
                else if (BankName == Banks[i].Replace("بانك", "").Replace("ايران", "").Trim())
                {
                    return AddZero((i + 10).ToString(), 3);
                }
            }
            return "000";
        }

        public static string CreateIBAN(string Hessab, string Bank)
        {
            if (Bank.Contains("مركزي") || Bank.Contains("مرکزی"))
                return Hessab;

            Hessab = Hessab.Replace("-", "").Replace("/", "");

            if (Bank.Contains("تعاون") && Hessab.Length == 15)
                Hessab = Hessab.Substring(0, 4) + "0" + Hessab.Substring(4, 10) + "00" + Hessab.Substring(14, 1);

            // Rearranged form with "00" as the check digits: the bank code, a 0, the 18-digit
            // account, then 1827 for IR.
            string str = BankIBANCode(Bank) + "0" + AddZero(Hessab, 18) + "182700";

            decimal val;
            if (!decimal.TryParse(str, out val))
                return Hessab;

            // Makes the finished number leave remainder 1 mod 97. A remainder of 95 gives 3, which
            // is padded to "03" below.
            val = 98 - (val % 97);

            string strVal = val.ToString();
            if (strVal.Length < 2)
                strVal = "0" + strVal;

            // The first 22 characters drop the trailing 182700.
            str = "IR" + strVal + str.Substring(0, 22);

            if (CheckIBAN(str) != Errors.Valid )
                return Hessab;
            return str;
        }

        public static string CreateAccountFromIBAN(string IBAN)
        {
            if (IBAN.Length != 26)
                return IBAN;

            // Skips IR, the check digits, the bank code and one more digit, then strips leading
            // zeros. An all-zero account returns an empty string.
            var Account = IBAN.Substring(8);
            while (Account.StartsWith("0"))
                Account = Account.Substring(1);
            return Account;
        }
        #endregion
    }
}
