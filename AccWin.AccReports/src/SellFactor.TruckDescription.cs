/*
 * Builds the accounting document description for one truck of a sell factor. A numeric description
 * type picks a template from the company sell-factor settings. Placeholder tokens in it, each
 * normalized through Language.StandardText, are replaced with values from the truck row, its
 * parent AccSellFactorRow, account and small-list lookups, and dates and amounts formatted by
 * company settings. It also writes zero into the truck row's HamlPrice and ChaperPrice when they
 * are null. The result is capped at 2000 characters and passed through Language.StandardText once
 * more.
 */
using System;
using Telerik.WinControls.UI;
using AccWinData;
using AccWin.AccTools;
using DorraTia;
using static AccWinData.dsDoc;
using System.Linq;

namespace AccWin.AccReports
{
    public partial class SellFactor : IDisposable
    {
        /// <summary>
        /// Returns the filled description for TruckRow. DescType selects the template and also
        /// which prices and maturity terms are inserted. The parent AccSellFactorRow and the first
        /// related view row are used without a null or length check.
        /// </summary>
        public static string GenerateDocDescription(AccSellFactorTrucksRow TruckRow, int DescType)
        {
            string Desc = string.Empty;
            // Types 8 and 9 reuse the templates of 1 and 2 but later insert the other price pair,
            // and 7 reuses the sell template with one word swapped. A DescType with no case leaves
            // Desc empty, so every later Replace changes nothing and the method returns an empty
            // string.
            switch (DescType)
            {
                case 1:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescBuy;
                    break;
                case 2:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescSell;
                    break;
                case 7:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescSell.Replace("فروش ", "سایر درآمدها ");
                    break;
                case 8:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescBuy;
                    break;
                case 9:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescSell;
                    break;
                case 3:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescSood;
                    break;
                case 4:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescZian;
                    break;
                case 5:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescHaml;
                    break;
                case 6:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescChapper;
                    break;
                case 10:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescAvarezBuyer;
                    break;
                case 11:
                    Desc = SharedData.AppConfig.Company.SellFactor.DescAvarezSeller;
                    break;
            }

            AccSellFactorRow Row = TruckRow.AccSellFactorRow;

            string OrderTypeTime = string.Empty;
            string SellTypeTime = string.Empty;

            // Both base dates start at the truck's date. Each moves to the order date only when
            // the buy or sell type is listed in PublicValues.TimeTypesOrder, and these bases feed
            // the maturity dates computed further down.
            DateTime BuyDate = TruckRow._Date;
            DateTime SellDate = TruckRow._Date;
            if (PublicValues.TimeTypesOrder.Contains(Row.BuyType))
            {
                BuyDate = Row.OrderDate;
            }
            if (PublicValues.TimeTypesOrder.Contains(Row.SellType))
            {
                SellDate = Row.OrderDate;
            }

            // These objects are shifted in place by Add in the maturity block below, before their
            // values are read.
            PersianDate BuyTimeD = new PersianDate(BuyDate);
            PersianDate SellTimeD = new PersianDate(SellDate);
            PersianDate OrderTimeD = new PersianDate(Row.OrderDate);
            string NumberFormat = Common.NumberFormat(SharedData.AppConfig.Company.SellFactor.OrderDecimals);

            // Finds the order-side account by its four ID levels. When no account is found, the
            // order placeholders stay in the text unchanged.
            AccWinData.dsAccounts.AccListRow AccListRow = SharedData.FindAccListRow(Row.OrderTotalID, Row.OrderControlID, Row.OrderDetailID1, Row.OrderDetailID2, true, false);
            string TypeInfo;

            // A missing type entry yields a fixed non-empty text, so with AccSellFactorTypeVisable
            // on the type placeholder is still filled, in parentheses.
            AccWinData.dsApplication.SmallListsRow TypeRow = SharedData.dsoApp.SmallLists.FindByID(Row.Type);
            if (TypeRow == null)
            {
                TypeInfo = "«نامشخص»";
            }
            else
            {
                TypeInfo = TypeRow.Title;
            }

            if (AccListRow != null)
            {
                Desc = Desc.Replace(Language.StandardText("«سفارش»"), Common.GetShortAccountName(AccListRow.Title).Trim());
                // Here Trim applies to the whole description after the replacement, not to the
                // title.
                Desc = Desc.Replace(Language.StandardText("«سفارش-»"), AccListRow.Title).Trim();
            }

            if (AccToolsSettings.AccSellFactorTypeVisable && TypeInfo.Trim() != "")
            {
                Desc = Desc.Replace(Language.StandardText("«نوع»"), "(" + TypeInfo.Trim() + ")");
            }
            else
            {
                Desc = Desc.Replace(Language.StandardText("«نوع»"), "");
            }

            // The weight is rounded to the precision Common.ActualPrecision derives from the value
            // and OrderDecimals, then printed with the matching NumberFormat. Every amount below
            // uses the same pattern.
            Desc = Desc.Replace(Language.StandardText("«وزن»"), Math.Round(TruckRow.Weigh, Common.ActualPrecision(TruckRow.Weigh, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));

            // Indexing [0] needs at least one related view row; with none it throws
            // IndexOutOfRangeException. Both spellings of the unit placeholder, with and without
            // the space, are handled.
            if (!TruckRow.GetAccSellFactorTrucksViewRows()[0].IsUnitNameNull())
            {
                Desc = Desc.Replace(Language.StandardText("«واحد حمل»"), TruckRow.GetAccSellFactorTrucksViewRows()[0].UnitName).Trim();
                Desc = Desc.Replace(Language.StandardText("«واحدحمل»"), TruckRow.GetAccSellFactorTrucksViewRows()[0].UnitName).Trim();
            }
            else
            {
                Desc = Desc.Replace(Language.StandardText("«واحد حمل»"), string.Empty);
                Desc = Desc.Replace(Language.StandardText("«واحدحمل»"), string.Empty);
            }


            Desc = Desc.Replace(Language.StandardText("«شماره خودرو»"), TruckRow.TruckNo.ToString());
            decimal SellValue, BuyValue, DistributionSellPrice, DistributionBuyPrice;

            // With PriceSwap on, the second price pair is the main value, and a zero there falls
            // back to the first pair; the Distribution values always hold the other pair. Example:
            // SellPrice2 = 0 and SellPrice = 120 give SellValue = 120 and DistributionSellPrice =
            // 120. With PriceSwap off there is no zero fallback.
            if (SharedData.AppConfig.Company.SellFactor.PriceSwap)
            {
                SellValue = Row.SellPrice2;
                BuyValue = Row.BuyPrice2;
                DistributionSellPrice = Row.SellPrice;
                DistributionBuyPrice = Row.BuyPrice;
                if (SellValue == 0)
                {
                    SellValue = DistributionSellPrice;
                }
                if (BuyValue == 0)
                {
                    BuyValue = DistributionBuyPrice;
                }
            }
            else
            {
                SellValue = Row.SellPrice;
                BuyValue = Row.BuyPrice;
                DistributionSellPrice = Row.SellPrice2;
                DistributionBuyPrice = Row.BuyPrice2;
            }

            // Types 8 and 9 put the distribution prices into the unit price placeholders. The
            // profit and loss amounts below still use SellValue and BuyValue for every type.
            if (DescType == 8 || DescType == 9)
            {
                Desc = Desc.Replace(Language.StandardText("«فی فروش»"), Math.Round(DistributionSellPrice, Common.ActualPrecision(DistributionSellPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
                Desc = Desc.Replace(Language.StandardText("«فی خرید»"), Math.Round(DistributionBuyPrice, Common.ActualPrecision(DistributionBuyPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            }
            else
            {
                Desc = Desc.Replace(Language.StandardText("«فی فروش»"), Math.Round(SellValue, Common.ActualPrecision(SellValue, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
                Desc = Desc.Replace(Language.StandardText("«فی خرید»"), Math.Round(BuyValue, Common.ActualPrecision(BuyValue, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            }

            // Profit and loss are the two signs of one difference: sell 150 and buy 120 give 30
            // and -30. Both use the precision derived from SellValue - BuyValue.
            Desc = Desc.Replace(Language.StandardText("«سود»"), Math.Round(SellValue - BuyValue, Common.ActualPrecision(SellValue - BuyValue, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            Desc = Desc.Replace(Language.StandardText("«زیان»"), Math.Round(BuyValue - SellValue, Common.ActualPrecision(SellValue - BuyValue, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            Desc = Desc.Replace(Language.StandardText("«مدت فروش»"), SellFactor.GetSellFactorType(Row.SellType, Row.SellTime));
            Desc = Desc.Replace(Language.StandardText("«مدت خرید»"), SellFactor.GetSellFactorType(Row.BuyType, Row.BuyTime));

            // Types 5 and 6 get no maturity text. Type 1 takes it from the buy terms, and every
            // other type, unknown ones included, takes it from the sell terms. Both strings stay
            // empty when the type is not in PublicValues.TimeTypes, which removes the maturity
            // placeholders.
            if (DescType == 5 || DescType == 6)
            {
                OrderTypeTime = string.Empty;
                SellTypeTime = string.Empty;
            }
            else if (DescType == 1)
            {
                // Month types add BuyTime months and day types add BuyTime days, to both the base
                // date and the order date. A time type in neither list is printed without
                // shifting. Example: a day type with BuyTime 30 and the order date as base gives
                // the order date plus 30 days in both strings.
                if (PublicValues.TimeTypes.Contains(Row.BuyType))
                {
                    if (PublicValues.TimeTypesMonth.Contains(Row.BuyType))
                    {
                        BuyTimeD.Add("M", Row.BuyTime);
                        OrderTimeD.Add("M", Row.BuyTime);
                    }
                    else if (PublicValues.TimeTypesDays.Contains(Row.BuyType))
                    {
                        BuyTimeD.Add("D", Row.BuyTime);
                        OrderTimeD.Add("D", Row.BuyTime);
                    }
                    // The reverse-date flag passed is RevDate itself when ChangeDigitShapes is on
                    // and its negation otherwise. The century flag is the negation of
                    // TarikhBaGharn.
                    OrderTypeTime = " سررسید " + BuyTimeD.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/");
                    SellTypeTime = " سررسید " + OrderTimeD.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/");
                }
            }
            else
            {
                // Same steps as the buy branch, driven by SellType and SellTime.
                if (PublicValues.TimeTypes.Contains(Row.SellType))
                {
                    if (PublicValues.TimeTypesMonth.Contains(Row.SellType))
                    {
                        SellTimeD.Add("M", Row.SellTime);
                        OrderTimeD.Add("M", Row.SellTime);
                    }
                    else if (PublicValues.TimeTypesDays.Contains(Row.SellType))
                    {
                        SellTimeD.Add("D", Row.SellTime);
                        OrderTimeD.Add("D", Row.SellTime);
                    }
                    OrderTypeTime = " سررسید " + SellTimeD.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/");
                    SellTypeTime = " سررسید " + OrderTimeD.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/");
                }
            }
            Desc = Desc.Replace(Language.StandardText("«سررسید»"), OrderTypeTime);
            Desc = Desc.Replace(Language.StandardText("«سررسیدسفارش»"), SellTypeTime);

            Desc = Desc.Replace(Language.StandardText("«شماره سفارش»"), Row.Number.ToString());
            string Destination = Row.Destination.Trim();
            // A destination starting with "@ac" holds account IDs separated by semicolons after
            // ReversNumFromStandardText, and tokens 1 to 4 are the four ID levels. Int64.Parse
            // throws on a non-numeric token. With fewer than five tokens, or no matching account,
            // the raw text is inserted, prefix included.
            if (Destination.StartsWith("@ac"))
            {
                string[] TokensStr = Language.ReversNumFromStandardText(Destination).Split(';');

                if (TokensStr.Length >= 5)
                {
                    AccWinData.dsAccounts.AccListRow DestRow = SharedData.FindAccListRow(Int64.Parse(TokensStr[1]), Int64.Parse(TokensStr[2]), Int64.Parse(TokensStr[3]), Int64.Parse(TokensStr[4]), true, false);
                    if (DestRow != null)
                    {
                        Destination = DestRow.Title;
                    }
                }
            }
            // The receiver placeholder appears in two spellings that differ in one character, and
            // both also get the destination.
            Desc = Desc.Replace(Language.StandardText("«مقصد»"), Destination);
            Desc = Desc.Replace(Language.StandardText("«گیرنده»"), Destination);
            Desc = Desc.Replace(Language.StandardText("«گيرنده»"), Destination);
            // The factor's own Description is included only when AddDescriptionToDoc is set;
            // otherwise its placeholder is removed.
            if (Row.AddDescriptionToDoc)
            {
                Desc = Desc.Replace(Language.StandardText("«توضیحات»"), Row.Description).Trim();
            }
            else
            {
                Desc = Desc.Replace(Language.StandardText("«توضیحات»"), string.Empty);
            }
            Desc = Desc.Replace(Language.StandardText("«شهر»"), Row.City).Trim();
            Desc = Desc.Replace(Language.StandardText("«آدرس»"), Row.Address).Trim();
            Desc = Desc.Replace(Language.StandardText("«كد ملی»"), Row.MelliCode).Trim();
            // These assignments change the caller's truck row, so the null prices stay zero on
            // that row after this method returns.
            if (TruckRow.IsHamlPriceNull())
                TruckRow.HamlPrice = 0;
            if (TruckRow.IsChaperPriceNull())
                TruckRow.ChaperPrice = 0;
            Desc = Desc.Replace(Language.StandardText("«هزینه حمل»"), Math.Round(TruckRow.HamlPrice, Common.ActualPrecision(TruckRow.HamlPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            Desc = Desc.Replace(Language.StandardText("«هزینه چاپر»"), Math.Round(TruckRow.ChaperPrice, Common.ActualPrecision(TruckRow.ChaperPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            // Pack is cast to decimal so it can use the same rounding and format as the prices.
            Desc = Desc.Replace(Language.StandardText("«مقدار کیسه»"), Math.Round((decimal)TruckRow.Pack, Common.ActualPrecision((decimal)TruckRow.Pack, SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumberFormat));
            Desc = Desc.Replace(Language.StandardText("«بارنامه»"), TruckRow.BarName);
            string Str;
            // Seller and buyer accounts are looked up like the order account. A missing one
            // inserts a fixed fallback text instead of leaving the placeholder.
            AccListRow = SharedData.FindAccListRow(Row.SellerTotalID, Row.SellerControlID, Row.SellerDetailID1, Row.SellerDetailID2, true, false);
            Str = string.Empty;
            if (AccListRow == null)
            {
                Str = "نامشخص";
            }
            else
            {
                Str = AccListRow.Title;
            }
            Desc = Desc.Replace(Language.StandardText("«نام فروشنده»"), Str);
            AccListRow = SharedData.FindAccListRow(Row.BuyerTotalID, Row.BuyerControlID, Row.BuyerDetailID1, Row.BuyerDetailID2, true, false);
            if (AccListRow == null)
            {
                Str = "نامشخص";
            }
            else
            {
                Str = AccListRow.Title;
            }
            Desc = Desc.Replace(Language.StandardText("«نام خریدار»"), Str);
            Desc = Desc.Replace(Language.StandardText("«پیگیری»"), Row.BPeygiri);            
            // The "#" custom format prints nothing for zero, so a request of 0 removes its
            // placeholder, while 12 prints "12".
            Desc = Desc.Replace(Language.StandardText("«درخواست»"), Row.Request.ToString("#"));
            Desc = Desc.Replace(Language.StandardText("«نام راننده»"), TruckRow.TruckName);
            Desc = Desc.Replace(Language.StandardText("«تلفن راننده»"), TruckRow.TruckTel);
            // RequestUnit is checked for null before the lookup because reading a null typed
            // column throws. A missing list entry also gives an empty title.
            AccWinData.dsApplication.SmallListsRow SmallListRow = Row.IsRequestUnitNull() ? null : SharedData.dsoApp.SmallLists.FindByID(Row.RequestUnit);

            string RequestUnit_Title = string.Empty;
            if(SmallListRow != null)
            {
                RequestUnit_Title = SmallListRow.Title.Trim();
            }
            Desc = Desc.Replace(Language.StandardText("«واحد»"), RequestUnit_Title);
            // Both date placeholders take the order date. Here the calendar and century flags
            // passed are the negations of TarikhShamsi and TarikhBaGharn.
            Desc = Desc.Replace(Language.StandardText("«تاريخ»"), PersianDate.GeorgianToPersian(Row.OrderDate, !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Desc = Desc.Replace(Language.StandardText("«تاريخ سفارش»"), PersianDate.GeorgianToPersian(Row.OrderDate, !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Desc = Desc.Replace(Language.StandardText("«سریال»"), TruckRow.BarnameSerial);
            // The shipping date comes from the truck row, not the order.
            Desc = Desc.Replace(Language.StandardText("«تاریخ حمل»"), PersianDate.GeorgianToPersian(TruckRow._Date, !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Desc = Desc.Replace(Language.StandardText("«پته»"), TruckRow.BSK);
            // Both spellings of the source placeholder get Row.Source.
            Desc = Desc.Replace(Language.StandardText("«مبدا»"), Row.Source);
            Desc = Desc.Replace(Language.StandardText("«مبداء»"), Row.Source);
            int DescLength = Desc.Length;

            // Caps the text: a 2500-character description keeps its first 2000 characters, and
            // shorter text is kept whole.
            if (DescLength > 2000)
                DescLength = 2000;

            // The final StandardText call gets false and ChangeDigitShapes after the cut, so the
            // limit applies to the text before this last conversion.
            return Language.StandardText(Desc.Substring(0, DescLength), false, SharedData.AppConfig.Global.ChangeDigitShapes);
        }
    }
}
