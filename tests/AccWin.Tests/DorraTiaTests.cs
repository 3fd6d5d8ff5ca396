using DorraTia;
using Xunit;

namespace AccWin.Tests
{
    public class DorraTiaTests
    {
        const string Bad = "شبا صحیح نیست";

        // "0170" + account 000000000123456789 + "1827" + "00" is 78 mod 97, so the check digits are 98 - 78 = 20.
        [Fact]
        public void CheckIBANAndBankName()
        {
            var iban = " IR200170000000000123456789 ";
            Assert.Equal(IBAN.Errors.Valid, IBAN.CheckIBAN(iban));
            Assert.Equal("بانك ملي ايران", IBAN.BankName(iban));
        }

        // The first failed check wins: length, "IR", digits, bank code, mod 97; BankName gives its message on each.
        // 071 and the placeholder 023 carry right check digits (66, 79), so only the bank code rejects them; 009 carries
        // "00" (right: 06) and must still fail on the bank. 010 and 070 (check digits 32, 40) are the table's ends.
        [Theory]
        [InlineData("XXAB", IBAN.Errors.Lenght, Bad)]
        [InlineData("ir20017000000000012345678A", IBAN.Errors.NotIran, Bad)]
        [InlineData("IR00099A000000000000000000", IBAN.Errors.InvalidChar, Bad)]
        [InlineData("IR000090000000000123456789", IBAN.Errors.BankID, Bad)]
        [InlineData("IR660710000000000123456789", IBAN.Errors.BankID, Bad)]
        [InlineData("IR790230000000000123456789", IBAN.Errors.BankID, Bad)]
        [InlineData("IR210170000000000123456789", IBAN.Errors.CheckDigit, Bad)]
        [InlineData("IR320100000000000123456789", IBAN.Errors.Valid, "بانك مركزي")]
        [InlineData("IR400700000000000123456789", IBAN.Errors.Valid, "بانك قرض\u200Cالحسنه رسالت")]
        public void IBANChecksInOrder(string iban, IBAN.Errors error, string bank)
        {
            Assert.Equal(error, IBAN.CheckIBAN(iban));
            Assert.Equal(bank, IBAN.BankName(iban));
        }

        // "0170" + 000000000001234573 + "182700" is 95 mod 97: check digits 98 - 95 = 3, written "03".
        [Fact]
        public void CreateIBANAndBack()
        {
            var iban = IBAN.CreateIBAN("12/34-573", "ملي");
            Assert.Equal("IR030170000000000001234573", iban);
            Assert.Equal("1234573", IBAN.CreateAccountFromIBAN(iban));
        }

        // Central bank: untouched; unknown bank or a letter: the account without separators; a 15-digit account of
        // bank 022 becomes 1234 0 5678901234 00 5 (check digits 73).
        [Theory]
        [InlineData("12/34-573", "بانك مركزي", "12/34-573")]
        [InlineData("12/34-573", "بانك آينده", "1234573")]
        [InlineData("12-3A", "ملي", "123A")]
        [InlineData("1234-5678901234/5", "توسعه تعاون", "IR730220123405678901234005")]
        public void CreateIBANRules(string account, string bank, string expected)
        {
            Assert.Equal(expected, IBAN.CreateIBAN(account, bank));
        }

        // No trimming: a padded IBAN is not 26 chars and comes back as it is. A full 18-digit account loses no digit.
        [Theory]
        [InlineData(" IR030170000000000001234573", " IR030170000000000001234573")]
        [InlineData("IR730220123405678901234005", "123405678901234005")]
        public void AccountFromIBANRules(string iban, string expected)
        {
            Assert.Equal(expected, IBAN.CreateAccountFromIBAN(iban));
        }

        // Each of 1010034567 plus 7 + 2, weighted 29 27 23 19 17 twice, sums to 2665; 2665 mod 11 = 3.
        [Fact]
        public void CheckAndCorrectSHM()
        {
            var id = "10100345673";
            var typo = "10100345670";
            Assert.True(SHMC.CheckSHM(ref id));
            Assert.Equal(id, SHMC.NearestSHM(ref typo));
            // The check digit 9 is tried too.
            var nine = "10415868340";
            Assert.Equal("10415868349", SHMC.NearestSHM(ref nine));
        }

        // 1004114426 sums to 2331, 10 mod 11, so its check digit is 0. ';' is '0' + 11: the sum mod 11 still fits, only
        // the digits-only rule rejects it.
        [Theory]
        [InlineData("10041144260", true)]
        [InlineData("10100345674", false)]
        [InlineData("1010034567", false)]
        [InlineData("1;100345673", false)]
        public void CheckSHMRules(string id, bool expected)
        {
            Assert.Equal(expected, SHMC.CheckSHM(ref id));
        }

        [Theory]
        [InlineData(" 1010034567 ", "1010034567")]
        [InlineData("1;100345670", "1;100345670")]
        public void NearestSHMWithoutFix(string id, string expected)
        {
            Assert.Equal(expected, SHMC.NearestSHM(ref id));
        }

        // DOS keeps the screen's order: "1400", a space, then lam, alef, sin.
        [Fact]
        public void DosToUnicode()
        {
            Assert.Equal("\u0633\u0627\u0644 1400", azConvert.Dos2Win("\u0081\u0084\u0080\u0080 \u00F3\u0091\u00A8"));
            Assert.Equal("\u0633\u0627\u0644 1400", azConvert.Dos2Win2("\u0081\u0084\u0080\u0080 \u00F3\u0091\u00A8"));
            Assert.Equal("\u0633\u0627\u0644 1400", azConvert.Dos2Win3("\u8100\u0084\u0080\u0080 \u064D\u0651\u0630"));
        }

        static readonly System.Func<string, string>[] Variants = { azConvert.Dos2Win, azConvert.Dos2Win2, azConvert.Dos2Win3 };

        // Screen order beh, "12 34", sin. Dos2Win's space is right-to-left, so the two numbers swap; in the others a
        // space between digits stays in the number, and so do two. Brackets beside Persian letters are mirrored, beside
        // digits kept.
        [Theory]
        [InlineData(0, "\u0093 \u0081\u0082 \u0083\u0084 \u00A8", "\u0633 34 12 \u0628")]
        [InlineData(1, "\u0093 \u0081\u0082 \u0083\u0084 \u00A8", "\u0633 12 34 \u0628")]
        [InlineData(2, "\u0093 \u8100\u0082 \u0083\u0084 \u0630", "\u0633 12 34 \u0628")]
        [InlineData(1, "\u0093 \u0081\u0082  \u0083\u0084 \u00A8", "\u0633 12  34 \u0628")]
        [InlineData(2, "\u0093 \u8100\u0082  \u0083\u0084 \u0630", "\u0633 12  34 \u0628")]
        [InlineData(0, "(\u00A4\u0092)", "(\u0628\u0631)")]
        [InlineData(1, "(\u00A4\u0092)", "(\u0628\u200C\u0631)")]
        [InlineData(2, "(\u062C\u0652)", "(\u0628\u200C\u0631)")]
        [InlineData(0, "(12)", "(12)")]
        [InlineData(0, null, null)]
        [InlineData(1, null, null)]
        [InlineData(2, null, null)]
        public void DosReorder(int variant, string dos, string expected)
        {
            Assert.Equal(expected, Variants[variant](dos));
        }
    }
}
