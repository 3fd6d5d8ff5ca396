using System;
using System.Globalization;

namespace DorraTia
{
    /// <summary>
    /// A date that is counted and shown in the Persian (Shamsi) calendar, or in the Gregorian one
    /// when asked.
    /// </summary>
    public class PersianDate
    {
        static readonly PersianCalendar pc = new PersianCalendar();
        DateTime _Date;

        public PersianDate(DateTime Date)
        {
            _Date = Date;
        }

        /// <summary>Adds months ("M") or days ("D"); a month end past the new month's last day falls on its last day.</summary>
        public void Add(string Part, int Count)
        {
            switch (Part.ToUpper())
            {
                case "M":
                    _Date = pc.AddMonths(_Date, Count);
                    break;
                case "D":
                    _Date = pc.AddDays(_Date, Count);
                    break;
                default:
                    throw new ArgumentException("Part");
            }
        }

        /// <summary>
        /// The date as yyyy/mm/dd (Shamsi or Gregorian); Reverse gives dd/mm/yyyy and NoCentury a
        /// two-digit year.
        /// </summary>
        public string get_Value(bool Shamsi, bool Reverse, bool NoCentury, string Separator)
        {
            return Format(_Date, Shamsi, Reverse, NoCentury, Separator);
        }

        public static string GeorgianToPersian(DateTime Date, bool Gregorian, bool NoCentury, string Separator)
        {
            return Format(Date, !Gregorian, false, NoCentury, Separator);
        }

        static string Format(DateTime Date, bool Shamsi, bool Reverse, bool NoCentury, string Separator)
        {
            int y = Shamsi ? pc.GetYear(Date) : Date.Year;
            int m = Shamsi ? pc.GetMonth(Date) : Date.Month;
            int d = Shamsi ? pc.GetDayOfMonth(Date) : Date.Day;
            string Year = NoCentury ? (y % 100).ToString("00") : y.ToString("0000");
            string Month = m.ToString("00"), Day = d.ToString("00");
            return Reverse ? Day + Separator + Month + Separator + Year : Year + Separator + Month + Separator + Day;
        }
    }
}
