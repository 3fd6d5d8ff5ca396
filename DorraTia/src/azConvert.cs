/*
 * Converts text held in a single-byte DOS layout for Arabic-script letters into Unicode text in
 * logical order. Each of the three static methods walks the input once. A first switch maps each
 * char to output text and a direction mode, and a second switch files that text into three local
 * string buffers. Right-to-left text is prepended so it comes out reversed, while left-to-right
 * runs keep their order. The methods share no fields and keep no state between calls, so they can
 * be called in any order; they differ in the code table, in the U+200C marks they add and in how
 * the space is classed.
 */
namespace DorraTia
{
    /// <summary>
    /// Holds only static methods and static-free locals; no object of this class is needed to call
    /// any of them.
    /// </summary>
    public class azConvert
    {
        /// <summary>
        /// Each input char is treated as one DOS code unit (0x80..0xFE) and mapped to a Unicode
        /// letter, digit or punctuation mark. Text stored in visual order is rebuilt in logical
        /// order. Null input returns null; empty input returns empty.
        /// </summary>
        public static string Dos2Win(string Name)
        {
            // Null is handed back rather than passed on, because the ToCharArray call below cannot
            // run on a null string; an empty string skips the loop and returns empty.
            if (Name == null) return Name;
            int i;
            // LCharInCenter collects the current left-to-right run (digits, Latin and other
            // unmapped chars) in its original order. UnionText holds pending mode-0 text.
            // lastCharInContinue holds the output built so far, with each right-to-left char
            // prepended so those chars end up reversed.
            string UnionText, LCharInCenter, curChar, lastCharInContinue;
            // Holds a copy of the input, so the input string itself is never changed; the bracket
            // test reads neighbours two places away from this copy.
            char[] cName;

            // This buffer only ever grows at its front: every mode-1 char, and any buffer flushed
            // with it, is put before what is already there, which is what reverses the
            // right-to-left text.
            lastCharInContinue = string.Empty;
            // 0 => Normal
            // 1 => Left
            // 2 => Union
            int lastMode = 0, curMode = 0;

            // Both pending buffers are emptied again whenever a mode-1 char moves their contents
            // into lastCharInContinue, so they never carry text past a right-to-left char.
            LCharInCenter = string.Empty;
            UnionText = string.Empty;
            cName = Name.ToCharArray();
            // One left-to-right pass. Each char is classified and placed before the next is read,
            // so where a char lands depends only on the chars before it, apart from the bracket
            // test, which looks two places ahead.
            for (i = 0; i < cName.Length; i++)
            {
                // curMode is not reset here. A char that leaves it unset, such as a swapped
                // bracket, keeps the previous char's mode, or 0 at the start.
                curChar = string.Empty;
                // Switches on the numeric char value, so ASCII chars and DOS codes share one
                // table; any value with no case goes to the default branch.
                switch ((int)cName[i])
                {
                    // In this variant the space takes mode 1, so it reverses together with the
                    // Persian letters.
                    case 0x20:
                        curChar = " ";
                        // Worked case: DOS digits 1, space, 2 give "2 1" in this method. The space
                        // flushes the run "1" to the reversed side, and "2" starts a new run that
                        // is placed in front of it.
                        curMode = 1;
                        break;
                    case 0x2F:
                        // The slash is mode 1 in all three methods, so DOS digits 1, slash, 2 come
                        // out as "2/1": each side of the slash is its own run and the two runs
                        // swap places.
                        curChar = "/";
                        curMode = 1;
                        break;
                    // DOS digits take mode 2, so runs of digits keep their left-to-right order.
                    case 0x80:
                        // The ten codes from 0x80 give the digits 0 through 9 in order, so the
                        // digit is the code minus 0x80; for example 0x83 gives 3.
                        curChar = "0";
                        curMode = 2;
                        break;
                    case 0x81:
                        curChar = "1";
                        curMode = 2;
                        break;
                    case 0x82:
                        curChar = "2";
                        curMode = 2;
                        break;
                    case 0x83:
                        curChar = "3";
                        curMode = 2;
                        break;
                    case 0x84:
                        curChar = "4";
                        curMode = 2;
                        break;
                    case 0x85:
                        curChar = "5";
                        curMode = 2;
                        break;
                    case 0x86:
                        curChar = "6";
                        curMode = 2;
                        break;
                    case 0x87:
                        curChar = "7";
                        curMode = 2;
                        break;
                    case 0x88:
                        curChar = "8";
                        curMode = 2;
                        break;
                    case 0x89:
                        curChar = "9";
                        curMode = 2;
                        break;
                    case 0x8A:
                        // From 0x8A on, every listed code takes mode 1, punctuation marks as well
                        // as letters, so all of them reverse with the right-to-left text.
                        curChar = "\u060C";
                        curMode = 1;
                        break;
                    case 0x8B:
                        curChar = "\u0640";
                        curMode = 1;
                        break;
                    case 0x8C:
                        curChar = "\u061F";
                        curMode = 1;
                        break;
                    case 0x8D:
                        curChar = "\u0622";
                        curMode = 1;
                        break;
                    case 0x8E:
                        curChar = "\u0626";
                        curMode = 1;
                        break;
                    case 0x8F:
                        curChar = "\u0621";
                        curMode = 1;
                        break;
                    case 0x90:
                        curChar = "\u0627";
                        curMode = 1;
                        break;
                    // Two DOS codes often map to one Unicode letter. Unicode uses a single code
                    // point, and the renderer picks the joined shape.
                    case 0x91:
                        curChar = "\u0627";
                        curMode = 1;
                        break;
                    case 0x92:
                        curChar = "\u0628";
                        curMode = 1;
                        break;
                    case 0x93:
                        curChar = "\u0628";
                        curMode = 1;
                        break;
                    case 0x94:
                        curChar = "\u067E";
                        curMode = 1;
                        break;
                    case 0x95:
                        curChar = "\u067E";
                        curMode = 1;
                        break;
                    case 0x96:
                        curChar = "\u062A";
                        curMode = 1;
                        break;
                    case 0x97:
                        curChar = "\u062A";
                        curMode = 1;
                        break;
                    case 0x98:
                        curChar = "\u062B";
                        curMode = 1;
                        break;
                    case 0x99:
                        curChar = "\u062B";
                        curMode = 1;
                        break;
                    case 0x9A:
                        curChar = "\u062C";
                        curMode = 1;
                        break;
                    case 0x9B:
                        curChar = "\u062C";
                        curMode = 1;
                        break;
                    case 0x9C:
                        curChar = "\u0686";
                        curMode = 1;
                        break;
                    case 0x9D:
                        curChar = "\u0686";
                        curMode = 1;
                        break;
                    case 0x9E:
                        curChar = "\u062D";
                        curMode = 1;
                        break;
                    case 0x9F:
                        curChar = "\u062D";
                        curMode = 1;
                        break;
                    case 0xA0:
                        curChar = "\u062E";
                        curMode = 1;
                        break;
                    case 0xA1:
                        curChar = "\u062E";
                        curMode = 1;
                        break;
                    case 0xA2:
                        curChar = "\u062F";
                        curMode = 1;
                        break;
                    case 0xA3:
                        curChar = "\u0630";
                        curMode = 1;
                        break;
                    case 0xA4:
                        curChar = "\u0631";
                        curMode = 1;
                        break;
                    case 0xA5:
                        curChar = "\u0632";
                        curMode = 1;
                        break;
                    case 0xA6:
                        curChar = "\u0698";
                        curMode = 1;
                        break;
                    case 0xA7:
                        curChar = "\u0633";
                        curMode = 1;
                        break;
                    case 0xA8:
                        curChar = "\u0633";
                        curMode = 1;
                        break;
                    case 0xA9:
                        curChar = "\u0634";
                        curMode = 1;
                        break;
                    case 0xAA:
                        curChar = "\u0634";
                        curMode = 1;
                        break;
                    case 0xAB:
                        curChar = "\u0635";
                        curMode = 1;
                        break;
                    case 0xAC:
                        curChar = "\u0635";
                        curMode = 1;
                        break;
                    case 0xAD:
                        curChar = "\u0636";
                        curMode = 1;
                        break;
                    case 0xAE:
                        curChar = "\u0636";
                        curMode = 1;
                        break;
                    case 0xAF:
                        curChar = "\u0637";
                        curMode = 1;
                        break;
                    // The listed codes jump from 0xAF to 0xE0. The 48 codes from 0xB0 to 0xDF, and
                    // 0xFF, have no case, so the default branch copies them unchanged as
                    // left-to-right chars.
                    case 0xE0:
                        curChar = "\u0638";
                        curMode = 1;	//Zoal
                        break;
                    // Each pair of labels shares one body. In this method 0xE1 through 0xE4 all
                    // give the same output, although they sit in two separate groups.
                    case 0xE1:
                    case 0xE2:
                        curChar = "\u0639";
                        curMode = 1;//Ain
                        break;
                    case 0xE3:
                    case 0xE4:
                        curChar = "\u0639";
                        curMode = 1;//Ain
                        break;
                    case 0xE5:
                    case 0xE6:
                        curChar = "\u063A";
                        curMode = 1;//Gheyn
                        break;
                    case 0xE7:
                    case 0xE8:
                        curChar = "\u063A";
                        curMode = 1;//Gheyn
                        break;
                    case 0xE9:
                        curChar = "\u0641";
                        curMode = 1;//Fe
                        break;
                    case 0xEA:
                        curChar = "\u0641";
                        curMode = 1;//Fe
                        break;
                    case 0xEB:
                        curChar = "\u0642";
                        curMode = 1;
                        break;
                    case 0xEC:
                        curChar = "\u0642";
                        curMode = 1;
                        break;
                    case 0xED:
                        curChar = "\u06A9";
                        curMode = 1;
                        break;
                    case 0xEE:
                        curChar = "\u06A9";
                        curMode = 1;
                        break;
                    case 0xEF:
                        curChar = "\u06AF";
                        curMode = 1;
                        break;
                    case 0xF0:
                        curChar = "\u06AF";
                        curMode = 1;
                        break;
                    // 0xF1 and 0xF3 give the same letter, while 0xF2, which lies between them, has
                    // its own case below with a two-letter output.
                    case 0xF1:
                        curChar = "\u0644";
                        curMode = 1;
                        break;
                    case 0xF3:
                        curChar = "\u0644";
                        curMode = 1;
                        break;
                    // This single code emits two letters, so curChar can hold more than one char.
                    case 0xF2:
                        curChar = "\u0644\u0627";
                        curMode = 1;
                        break;
                    case 0xF4:
                        curChar = "\u0645";
                        curMode = 1;
                        break;
                    case 0xF5:
                        curChar = "\u0645";
                        curMode = 1;
                        break;
                    case 0xF6:
                        curChar = "\u0646";
                        curMode = 1;
                        break;
                    case 0xF7:
                        curChar = "\u0646";
                        curMode = 1;
                        break;
                    case 0xF8:
                        curChar = "\u0648";
                        curMode = 1;
                        break;
                    case 0xF9:
                        curChar = "\u0647";
                        curMode = 1;
                        break;
                    case 0xFA:
                    // Three codes, 0xF9, 0xFA and 0xFB, give the same letter in this method.
                    case 0xFB:
                        curChar = "\u0647";
                        curMode = 1;
                        break;
                    case 0xFC:
                    case 0xFD:
                        curChar = "\u06CC";
                        curMode = 1;
                        break;
                    case 0xFE:
                        curChar = "\u064A";
                        curMode = 1;
                        break;

                    // Covers ASCII text and every unlisted high code alike. The char is copied
                    // unchanged, and unless it is a mirrored bracket it takes mode 2 and joins a
                    // left-to-right run. Other ASCII punctuation, such as a hyphen or a full stop,
                    // also joins the run this way. The bracket test uses the raw input value, so a
                    // DOS digit two places away also counts as above 127 and triggers the swap.
                    default:
                        curChar = cName[i].ToString();
                        // Brackets are mirrored when a char above 127 sits two places away,
                        // because the surrounding text is reversed. Without this swap, the
                        // brackets would face the wrong way after reordering.
                        if (curChar == "(" && i < cName.Length - 2 && cName[i + 2] > 127)
                            curChar = ")";
                        else
                            if (curChar == ")" && i >= 2 && cName[i - 2] > 127)
                                curChar = "(";
                            else
                                curMode = 2;

                        break;
                }

                // Places the char according to its mode, from the previous mode and the three
                // buffers.
                switch (curMode)
                {
                    // No case in this method assigns mode 0, so this branch runs only for a
                    // mirrored bracket met before any other char has set curMode.
                    case 0:
                        // Mode-0 text waits in UnionText until the next char decides which side it
                        // joins.
                        UnionText = UnionText + curChar;
                        // After a run, 3 records that neutral text now follows it. Because the
                        // test here checks only for 2, a second mode-0 char in a row sets lastMode
                        // back to 0.
                        if (lastMode != 2) lastMode = 0;
                        else lastMode = 3;
                        break;
                    // Worked case: DOS digits 1, 2 and then a letter L give "L12". The letter
                    // finds lastMode 2 and is put in front of the run "12", which keeps its own
                    // order.
                    case 1:
                        // The char is prepended, which reverses the right-to-left text. A pending
                        // left-to-right run moves in as one block so its own order is kept. After
                        // a run, UnionText goes after the run; otherwise it goes before it.
                        if (lastMode == 2)
                            lastCharInContinue = curChar + LCharInCenter + UnionText + lastCharInContinue;
                        else
                            lastCharInContinue = curChar + UnionText + LCharInCenter + lastCharInContinue;

                        // The next mode-1 char will see lastMode 1 and take the second branch,
                        // where both pending buffers are empty, so it simply goes in front.
                        lastMode = 1;
                        LCharInCenter = string.Empty;
                        UnionText = string.Empty;
                        break;
                    case 2:
                        // Follows a left-to-right run directly or across mode-0 text, so the
                        // pending text joins the run.
                        if (lastMode == 2 || lastMode == 3)
                        {
                            // Example: DOS digits 1 and 2 in a row give LCharInCenter "12",
                            // because run chars are appended in reading order rather than
                            // prepended.
                            LCharInCenter = LCharInCenter + UnionText + curChar;
                        }
                        else
                        {
                            // A new left-to-right run starts. Pending mode-0 text goes to the
                            // right-to-left side first.
                            lastCharInContinue = UnionText + lastCharInContinue;
                            // Example: a letter L and then DOS digit 5 leave lastCharInContinue as
                            // "L" and start LCharInCenter as "5"; if the input ends there, the
                            // result is "5L".
                            LCharInCenter = LCharInCenter + curChar;
                        }

                        // Set even when the run has just started, so the next mode-2 char extends
                        // this run and the next mode-0 char turns lastMode into 3.
                        lastMode = 2;
                        // UnionText has just been copied into one of the buffers above, so it is
                        // cleared to keep it from being placed twice.
                        UnionText = string.Empty;
                        break;
                }
            }
            // Whatever is still buffered is placed before the reversed text. Example: the DOS
            // codes for two letters A, B followed by "12" produce "12" + B + A.
            return LCharInCenter + UnionText + lastCharInContinue;
        }


        /// <summary>
        /// Uses the same reordering as Dos2Win with two differences. The space takes mode 0, so its
        /// side depends on its neighbours. Several codes also emit U+200C (zero-width non-joiner)
        /// after the letter, so it does not join the following char.
        /// </summary>
        public static string Dos2Win2(string Name)
        {
            // Null input returns null here too, before ToCharArray is reached; empty input returns
            // empty.
            if (Name == null) return Name;
            int i;
            string UnionText, LCharInCenter, curChar, lastCharInContinue;
            char[] cName;

            // All three buffers start empty on every call, and nothing carries over from an
            // earlier call or from the other methods.
            lastCharInContinue = string.Empty;
            // 0 => Normal
            // 1 => Left
            // 2 => Union
            int lastMode = 0, curMode = 0;

            LCharInCenter = string.Empty;
            UnionText = string.Empty;
            cName = Name.ToCharArray();
            // The pass is the same as in Dos2Win. The differences lie in the table, in the space
            // taking mode 0, and in case 0, which keeps lastMode at 3 across several neutral
            // chars.
            for (i = 0; i < cName.Length; i++)
            {
                curChar = string.Empty;
                switch ((int)cName[i])
                {
                    // Mode 0: a space between two left-to-right runs stays inside the run
                    // (lastMode 3). Otherwise it falls to the right-to-left side.
                    case 0x20:
                        // Worked case: letter A, space, letter B give "B A". The space waits in
                        // UnionText, and B puts itself and the space in front of A.
                        curChar = " ";
                        curMode = 0;
                        break;
                    case 0x2F:
                        // Unlike the space, the slash keeps mode 1 in this method, so DOS digits
                        // 1, slash, 2 still come out as "2/1".
                        curChar = "/";
                        curMode = 1;
                        break;
                    case 0x80:
                        curChar = "0";
                        curMode = 2;
                        break;
                    case 0x81:
                        curChar = "1";
                        curMode = 2;
                        break;
                    case 0x82:
                        curChar = "2";
                        curMode = 2;
                        break;
                    case 0x83:
                        curChar = "3";
                        curMode = 2;
                        break;
                    case 0x84:
                        curChar = "4";
                        curMode = 2;
                        break;
                    case 0x85:
                        curChar = "5";
                        curMode = 2;
                        break;
                    case 0x86:
                        curChar = "6";
                        curMode = 2;
                        break;
                    case 0x87:
                        curChar = "7";
                        curMode = 2;
                        break;
                    case 0x88:
                        curChar = "8";
                        curMode = 2;
                        break;
                    case 0x89:
                        curChar = "9";
                        curMode = 2;
                        break;
                    case 0x8A:
                        curChar = "\u060C";
                        curMode = 1;
                        break;
                    case 0x8B:
                        curChar = "\u0640";
                        curMode = 1;
                        break;
                    case 0x8C:
                        curChar = "\u061F";
                        curMode = 1;
                        break;
                    case 0x8D:
                        curChar = "\u0622";
                        curMode = 1;
                        break;
                    case 0x8E:
                        curChar = "\u0626";
                        curMode = 1;
                        break;
                    case 0x8F:
                        curChar = "\u0621";
                        curMode = 1;
                        break;
                    case 0x90:
                        curChar = "\u0627";
                        curMode = 1;
                        break;
                    case 0x91:
                        curChar = "\u0627";
                        curMode = 1;
                        break;
                    case 0x92:
                        // U+200C is appended, so this code ends the letter's joining even when
                        // another letter follows.
                        curChar = "\u0628\u200C";
                        curMode = 1;
                        break;
                    // For most letter pairs in this table, the first code of the pair adds U+200C
                    // and the next one gives the bare letter; 0x92 and 0x93 are the first such
                    // pair.
                    case 0x93:
                        curChar = "\u0628";
                        curMode = 1;
                        break;
                    case 0x94:
                        curChar = "\u067E\u200C";
                        curMode = 1;
                        break;
                    case 0x95:
                        curChar = "\u067E";
                        curMode = 1;
                        break;
                    case 0x96:
                        curChar = "\u062A\u200C";
                        curMode = 1;
                        break;
                    case 0x97:
                        curChar = "\u062A";
                        curMode = 1;
                        break;
                    case 0x98:
                        curChar = "\u062B\u200C";
                        curMode = 1;
                        break;
                    case 0x99:
                        curChar = "\u062B";
                        curMode = 1;
                        break;
                    case 0x9A:
                        curChar = "\u062C\u200C";
                        curMode = 1;
                        break;
                    case 0x9B:
                        curChar = "\u062C";
                        curMode = 1;
                        break;
                    case 0x9C:
                        curChar = "\u0686\u200C";
                        curMode = 1;
                        break;
                    case 0x9D:
                        curChar = "\u0686";
                        curMode = 1;
                        break;
                    case 0x9E:
                        curChar = "\u062D\u200C";
                        curMode = 1;
                        break;
                    case 0x9F:
                        curChar = "\u062D";
                        curMode = 1;
                        break;
                    case 0xA0:
                        curChar = "\u062E\u200C";
                        curMode = 1;
                        break;
                    case 0xA1:
                        curChar = "\u062E";
                        curMode = 1;
                        break;
                    case 0xA2:
                        // 0xA2 through 0xA6 give bare letters with no U+200C, unlike the paired
                        // codes before and after them.
                        curChar = "\u062F";
                        curMode = 1;
                        break;
                    case 0xA3:
                        curChar = "\u0630";
                        curMode = 1;
                        break;
                    case 0xA4:
                        curChar = "\u0631";
                        curMode = 1;
                        break;
                    case 0xA5:
                        curChar = "\u0632";
                        curMode = 1;
                        break;
                    case 0xA6:
                        curChar = "\u0698";
                        curMode = 1;
                        break;
                    case 0xA7:
                        curChar = "\u0633\u200C";
                        curMode = 1;
                        break;
                    case 0xA8:
                        curChar = "\u0633";
                        curMode = 1;
                        break;
                    case 0xA9:
                        curChar = "\u0634\u200C";
                        curMode = 1;
                        break;
                    case 0xAA:
                        curChar = "\u0634";
                        curMode = 1;
                        break;
                    case 0xAB:
                        curChar = "\u0635\u200C";
                        curMode = 1;
                        break;
                    case 0xAC:
                        curChar = "\u0635";
                        curMode = 1;
                        break;
                    case 0xAD:
                        curChar = "\u0636\u200C";
                        curMode = 1;
                        break;
                    case 0xAE:
                        curChar = "\u0636";
                        curMode = 1;
                        break;
                    case 0xAF:
                        curChar = "\u0637";
                        curMode = 1;
                        break;
                    case 0xE0:
                        curChar = "\u0638";
                        curMode = 1;	//Zoal
                        break;
                    // Here 0xE1 and 0xE2 add U+200C while 0xE3 and 0xE4 give the bare letter,
                    // whereas Dos2Win gives all four codes the same output.
                    case 0xE1:
                    case 0xE2:
                        curChar = "\u0639\u200C";
                        curMode = 1;//Ain
                        break;
                    case 0xE3:
                    case 0xE4:
                        curChar = "\u0639";
                        curMode = 1;//Ain
                        break;
                    case 0xE5:
                    case 0xE6:
                        curChar = "\u063A\u200C";
                        curMode = 1;//Gheyn
                        break;
                    case 0xE7:
                    case 0xE8:
                        curChar = "\u063A";
                        curMode = 1;//Gheyn
                        break;
                    case 0xE9:
                        curChar = "\u0641\u200C";
                        curMode = 1;//Fe
                        break;
                    case 0xEA:
                        curChar = "\u0641";
                        curMode = 1;//Fe
                        break;
                    case 0xEB:
                        curChar = "\u0642\u200C";
                        curMode = 1;
                        break;
                    case 0xEC:
                        curChar = "\u0642";
                        curMode = 1;
                        break;
                    case 0xED:
                        // Unlike Dos2Win, this code yields U+0643 rather than U+06A9.
                        curChar = "\u0643\u200C";
                        curMode = 1;
                        break;
                    case 0xEE:
                        curChar = "\u06A9";
                        curMode = 1;
                        break;
                    case 0xEF:
                        curChar = "\u06AF\u200C";
                        curMode = 1;
                        break;
                    case 0xF0:
                        curChar = "\u06AF";
                        curMode = 1;
                        break;
                    // 0xF1 adds U+200C and 0xF3 does not, so two codes that Dos2Win treats alike
                    // give different outputs here.
                    case 0xF1:
                        curChar = "\u0644\u200C";
                        curMode = 1;
                        break;
                    case 0xF3:
                        curChar = "\u0644";
                        curMode = 1;
                        break;
                    // The two-letter code carries no U+200C and gives the same output as in
                    // Dos2Win.
                    case 0xF2:
                        curChar = "\u0644\u0627";
                        curMode = 1;
                        break;
                    case 0xF4:
                        curChar = "\u0645\u200C";
                        curMode = 1;
                        break;
                    case 0xF5:
                        curChar = "\u0645";
                        curMode = 1;
                        break;
                    case 0xF6:
                        curChar = "\u0646\u200C";
                        curMode = 1;
                        break;
                    case 0xF7:
                        curChar = "\u0646";
                        curMode = 1;
                        break;
                    case 0xF8:
                        curChar = "\u0648";
                        curMode = 1;
                        break;
                    // Only 0xF9 of the three codes for this letter adds U+200C; 0xFA and 0xFB give
                    // the bare letter.
                    case 0xF9:
                        curChar = "\u0647\u200C";
                        curMode = 1;
                        break;
                    case 0xFA:
                    case 0xFB:
                        curChar = "\u0647";
                        curMode = 1;
                        break;
                    case 0xFC:
                    case 0xFD:
                        curChar = "\u06CC";
                        curMode = 1;
                        break;
                    case 0xFE:
                        curChar = "\u064A";
                        curMode = 1;
                        break;

                    // Default handling and bracket mirroring are the same as in Dos2Win. Because
                    // the space now sets mode 0, a bracket mirrored right after a space keeps mode
                    // 0 as well and waits in UnionText with the space.
                    default:
                        curChar = cName[i].ToString();
                        if (curChar == "(" && i < cName.Length - 2 && cName[i + 2] > 127)
                            curChar = ")";
                        else
                            if (curChar == ")" && i >= 2 && cName[i - 2] > 127)
                                curChar = "(";
                            else
                                curMode = 2;

                        break;
                }

                // Placement is the same as in Dos2Win. The one difference is case 0, which now
                // receives real input because the space takes mode 0.
                switch (curMode)
                {
                    case 0:
                        // Worked case: DOS digits 1, space, space, 2 give "1  2". Both spaces stay
                        // in UnionText because lastMode stays 3, and the 2 then pulls them into
                        // the run.
                        UnionText = UnionText + curChar;
                        // 3 marks mode-0 text (one char or more) that comes right after a
                        // left-to-right run, so a following run absorbs it.
                        if (lastMode != 2 && lastMode != 3) lastMode = 0;
                        else lastMode = 3;
                        break;
                    // Worked case: DOS digit 1, space, letter A give "A 1". With lastMode 3 the
                    // second branch is taken, which puts the space between the letter and the run.
                    case 1:
                        if (lastMode == 2)
                        {
                            // UnionText is always empty here, because any mode-0 char after the
                            // run would have moved lastMode off 2, so the order of the last two
                            // parts has no effect.
                            lastCharInContinue = curChar + LCharInCenter + UnionText + lastCharInContinue;
                        }
                        else
                        {
                            // With lastMode 0 or 1, LCharInCenter is empty. With lastMode 3 it
                            // holds the run that the neutral text followed, and that run ends up
                            // after the neutral text.
                            lastCharInContinue = curChar + UnionText + LCharInCenter + lastCharInContinue;
                        }

                        lastMode = 1;
                        LCharInCenter = string.Empty;
                        UnionText = string.Empty;
                        break;
                    case 2:
                        if (lastMode == 2 || lastMode == 3)
                        {
                            LCharInCenter = LCharInCenter + UnionText + curChar;
                        }
                        else
                        {
                            // Worked case: a leading space and then DOS digit 1 give "1 ". The
                            // space is moved to the right-to-left side before the run begins, and
                            // the run is placed in front of it at the end.
                            lastCharInContinue = UnionText + lastCharInContinue;
                            LCharInCenter = LCharInCenter + curChar;
                        }

                        lastMode = 2;
                        UnionText = string.Empty;
                        break;
                }
            }
            // Worked case: letter A and then a trailing space give " A". The space is still in
            // UnionText when the loop ends, so it lands before the reversed text.
            return LCharInCenter + UnionText + lastCharInContinue;
        }


        /// <summary>
        /// Uses the same reordering as Dos2Win2, but most case labels are code points above 0xFF.
        /// The input is matched after its bytes were already decoded to other Unicode chars. Any
        /// value not listed falls to the default branch and is kept as a left-to-right char.
        /// </summary>
        public static string Dos2Win3(string Name)
        {
            if (Name == null) return Name;
            int i;
            string UnionText, LCharInCenter, curChar, lastCharInContinue;
            char[] cName;

            lastCharInContinue = string.Empty;
            // 0 => Normal
            // 1 => Left
            // 2 => Union
            int lastMode = 0, curMode = 0;

            LCharInCenter = string.Empty;
            UnionText = string.Empty;
            cName = Name.ToCharArray();
            // Same pass and placement as Dos2Win2; only the table in the first switch differs.
            for (i = 0; i < cName.Length; i++)
            {
                // curChar is cleared on each pass but curMode is not, so a bracket mirrored right
                // after one of the silent codes takes mode 1.
                curChar = string.Empty;
                // Any char value can match, because the switch is on its int value; labels must be
                // unique, so each input value appears in at most one case.
                switch ((int)cName[i])
                {
                    // These three codes emit nothing. They still take mode 1, which flushes any
                    // pending run to the output.
                    case (0xE2):
                    case (0xE9):
                    case (0xEF):
                        curChar = string.Empty;
                        curMode = 1;
                        break;
                    // The space takes mode 0 here, as in Dos2Win2.
                    case (0x20):
                        curChar = " ";
                        curMode = 0;
                        break;
                    case (0x2F):
                        curChar = "/";
                        curMode = 1;
                        break;
                    case (0x80):
                        // 0x80 still gives the digit 0 here, and 0x82 through 0x89 give 2 through
                        // 9 as in the other two methods.
                        curChar = "0";
                        curMode = 2;
                        break;
                    case (0x8100):
                        curChar = "1";
                        curMode = 2;
                        break;
                    case (0x82):
                        curChar = "2";
                        curMode = 2;
                        break;
                    case (0x83):
                        curChar = "3";
                        curMode = 2;
                        break;
                    case (0x84):
                        curChar = "4";
                        curMode = 2;
                        break;
                    case (0x85):
                        curChar = "5";
                        curMode = 2;
                        break;
                    case (0x86):
                        curChar = "6";
                        curMode = 2;
                        break;
                    case (0x87):
                        curChar = "7";
                        curMode = 2;
                        break;
                    case (0x88):
                        curChar = "8";
                        curMode = 2;
                        break;
                    case (0x89):
                        curChar = "9";
                        curMode = 2;
                        break;
                    case (0x8A):
                        // 0x8A, 0x8B and 0x8C keep the same punctuation outputs they have in the
                        // other two methods.
                        curChar = "\u060C";
                        curMode = 1;
                        break;
                    case (0x8B):
                        curChar = "\u0640";
                        curMode = 1;
                        break;
                    case (0x8C):
                        curChar = "\u061F";
                        curMode = 1;
                        break;
                    // Here 0xEB maps to U+0622, a different letter than the same code gives in the
                    // other two variants.
                    case (0xEB):
                        curChar = "\u0622";
                        curMode = 1;
                        break;
                    // 0x8E, 0x8F and 0x90 also match the other methods, but 0x8D has no case here,
                    // so it is copied unchanged and takes mode 2.
                    case (0x8E):
                        curChar = "\u0626";
                        curMode = 1;
                        break;
                    case (0x8F):
                        curChar = "\u0621";
                        curMode = 1;
                        break;
                    case (0x90):
                        curChar = "\u0627";
                        curMode = 1;
                        break;
                    // From here many labels are Arabic-block code points, and most of them map to
                    // a different code point than their own. For example, an input U+0627 comes
                    // out as U+062D.
                    case (0x651):
                        curChar = "\u0627";
                        curMode = 1;
                        break;
                    case (0x652):
                        curChar = "\u0628\u200C";
                        curMode = 1;
                        break;
                    case (0x93):
                    // Two unrelated values, 0x93 and 0xF4, share this output; in Dos2Win 0xF4
                    // gives a different letter.
                    case (0xF4):
                        curChar = "\u0628";
                        curMode = 1;
                        break;
                    case (0x640):
                        curChar = "\u067E";
                        curMode = 1;
                        break;
                    case (0xF9):
                    case (0xFB):
                        curChar = "\u062A";
                        curMode = 1;
                        break;
                    case (0x621):
                        curChar = "\u062B\u200C";
                        curMode = 1;
                        break;
                    case (0x622):
                        curChar = "\u062B";
                        curMode = 1;
                        break;
                    case (0x623):
                        curChar = "\u062C\u200C";
                        curMode = 1;
                        break;
                    case (0x624):
                        curChar = "\u062C";
                        curMode = 1;
                        break;
                    case (0x625):
                        curChar = "\u0686";
                        curMode = 1;
                        break;
                    case (0x626):
                        curChar = "\u062D\u200C";
                        curMode = 1;
                        break;
                    case (0x627):
                        curChar = "\u062D";
                        curMode = 1;
                        break;
                    case (0x628):
                        curChar = "\u062E\u200C";
                        curMode = 1;
                        break;
                    case (0x629):
                        curChar = "\u062E";
                        curMode = 1;
                        break;
                    case (0x62A):
                        curChar = "\u062F";
                        curMode = 1;
                        break;
                    case (0x62B):
                        curChar = "\u0630";
                        curMode = 1;
                        break;
                    case (0x62C):
                        curChar = "\u0631";
                        curMode = 1;
                        break;
                    case (0x62D):
                        curChar = "\u0632";
                        curMode = 1;
                        break;
                    case (0x62E):
                        curChar = "\u0698";
                        curMode = 1;
                        break;
                    case (0x62F):
                        curChar = "\u0633\u200C";
                        curMode = 1;
                        break;
                    case (0x630):
                        curChar = "\u0633";
                        curMode = 1;
                        break;
                    case (0x631):
                        curChar = "\u0634\u200C";
                        curMode = 1;
                        break;
                    case (0x632):
                        curChar = "\u0634";
                        curMode = 1;
                        break;
                    case (0x633):
                        curChar = "\u0635\u200C";
                        curMode = 1;
                        break;
                    case (0x634):
                        curChar = "\u0635";
                        curMode = 1;
                        break;
                    case (0xAB):
                    // 0xAB and 0xAE share one output here, while in Dos2Win2 these two codes give
                    // different outputs.
                    case (0xAE):
                        curChar = "\u0636";
                        curMode = 1;
                        break;
                    case (0xBB):
                        curChar = "\u0637";
                        curMode = 1;
                        break;
                    // Labels such as 0x2593, 0x2261 and 0x25A0 are matched as plain code points.
                    case (0x2593):
                        curChar = "\u0638";
                        curMode = 1;
                        break;
                    case (0x637):
                        curChar = "\u0639\u200C";
                        curMode = 1;
                        break;
                    case (0x638):
                    // Three labels share this bare letter, and for 0x639 the output equals the
                    // input, so that char passes through with mode 1.
                    case (0x639):
                    case (0x63A):
                        curChar = "\u0639";
                        curMode = 1;
                        break;
                    case (0x642):
                        curChar = "\u063A\u200C";
                        curMode = 1;
                        break;
                    case (0x643):
                        curChar = "\u063A";
                        curMode = 1;
                        break;
                    case (0x644):
                        curChar = "\u0641\u200C";
                        curMode = 1;
                        break;
                    case (0x645):
                        curChar = "\u0641";
                        curMode = 1;
                        break;
                    case (0x646):
                        curChar = "\u0642\u200C";
                        curMode = 1;
                        break;
                    case (0x647):
                        curChar = "\u0642";
                        curMode = 1;
                        break;
                    case (0x648):
                    case (0x649):
                        curChar = "\u06A9";
                        curMode = 1;
                        break;
                    case (0x64A):
                        curChar = "\u0643\u200C";
                        curMode = 1;
                        break;
                    case (0x2261):
                        curChar = "\u06AF";
                        curMode = 1;
                        break;
                    // This code emits lam followed by an ordinary space, not U+200C.
                    case (0x64B):
                        curChar = "\u0644 ";
                        curMode = 1;
                        break;
                    case (0x64C):
                        // This two-letter output is the same pair that 0xF2 gives in the other two
                        // methods.
                        curChar = "\u0644\u0627";
                        curMode = 1;
                        break;
                    case (0x64D):
                        curChar = "\u0644";
                        curMode = 1;
                        break;
                    case (0x64E):
                        curChar = "\u0645\u200C";
                        curMode = 1;
                        break;
                    case (0x64F):
                        curChar = "\u0645";
                        curMode = 1;
                        break;
                    case (0x650):
                    case (0x2248):
                        curChar = "\u0646";
                        curMode = 1;
                        break;
                    case (0xB0):
                        // 0xB0 has no case in the other two methods; here it gives a letter and
                        // takes mode 1 instead of being copied.
                        curChar = "\u0648";
                        curMode = 1;
                        break;
                    // Here 0x81 is a letter with U+200C, not the digit 1 as in the other variants.
                    case (0x81):
                        curChar = "\u0647\u200C";
                        curMode = 1;
                        break;
                    case (0xB7):
                    // Five labels share this letter. Among them is 0xF8, which gives a different
                    // letter in the other two methods.
                    case (0xF8):
                    case (0xFA):
                    case (0x2219):
                    case (0x221A):
                        curChar = "\u0647";
                        curMode = 1;
                        break;
                    // Four different input codes map to the same letter-plus-U+200C output.
                    case (0xB2):
                    case (0xFC):
                    case (0xFD):
                    case (0x207F):
                        curChar = "\u06CC\u200C";
                        curMode = 1;
                        break;
                    case (0x25A0):
                        curChar = "\u064A";
                        curMode = 1;
                        break;
                    default:
                        // Unlisted values include plain ASCII digits and Latin letters, so they
                        // still form left-to-right runs, as do unlisted high codes such as 0x91.
                        curChar = cName[i].ToString();
                        // The brackets are mirrored in the same way as in Dos2Win. A non-ASCII
                        // neighbour is judged by the decoded char value being above 127.
                        if (curChar == "(" && i < cName.Length - 2 && cName[i + 2] > 127)
                            curChar = ")";
                        else
                            if (curChar == ")" && i >= 2 && cName[i - 2] > 127)
                                curChar = "(";
                            else
                                curMode = 2;

                        break;
                }

                // Placement matches Dos2Win2 case by case, including the rule that keeps lastMode
                // at 3 across several neutral chars.
                switch (curMode)
                {
                    case 0:
                        UnionText = UnionText + curChar;
                        if (lastMode != 2 && lastMode != 3) lastMode = 0;
                        else lastMode = 3;
                        break;
                    case 1:
                        // Worked case: DOS 0, then 0xE2, then DOS 2 give "20". The silent code
                        // moves the run "0" out, so the later run "2" is placed before it; without
                        // the silent code the run "02" would keep its order.
                        if (lastMode == 2)
                        {
                            lastCharInContinue = curChar + LCharInCenter + UnionText + lastCharInContinue;
                        }
                        else
                        {
                            lastCharInContinue = curChar + UnionText + LCharInCenter + lastCharInContinue;
                        }

                        lastMode = 1;
                        LCharInCenter = string.Empty;
                        UnionText = string.Empty;
                        break;
                    case 2:
                        if (lastMode == 2 || lastMode == 3)
                        {
                            LCharInCenter = LCharInCenter + UnionText + curChar;
                        }
                        else
                        {
                            lastCharInContinue = UnionText + lastCharInContinue;
                            LCharInCenter = LCharInCenter + curChar;
                        }

                        lastMode = 2;
                        UnionText = string.Empty;
                        break;
                }
            }
            // Same final assembly as Dos2Win: the left-to-right buffer, then pending text, then
            // the reversed right-to-left text.
            return LCharInCenter + UnionText + lastCharInContinue;
        }

    }
  
}
