/*
 * Builds display text for sell and buy order documents and saves an order with its vouchers and
 * trucks in one database transaction. GenerateDocDescription takes a description template from the
 * company configuration and fills its «…» placeholders with order values, amounts, lookup titles
 * and due dates. It calls the two-argument GetSellFactorType to write payment terms. Save pushes
 * the typed dataset tables through the shared data adapters, all bound to this object's connection
 * and transaction (myConnection, LockTrans). It then resets the adapters to their default
 * connection.
 */
namespace AccWin.AccReports
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using AccWinData;
    using AccWin.AccTools;
    using DorraTia;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;

    public partial class SellFactor : IDisposable
    {
        /// <summary>
        /// نوع ورود و خروج سفارش را برمی گرداند
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public static string GetSellFactorType(int Type)
        {
            string result;

            // Type is used as an index into PublicValues.SellBuyTypes when it lies between 0 and
            // the last index, and -1 gets the "all" label. Any other value, such as -2 or a number
            // past the end, returns an empty string.
            if (Extensions.Between(Type, 0, PublicValues.SellBuyTypes.Length - 1))
                result = PublicValues.SellBuyTypes[Type];
            else if (Type == -1)
                result = "«همه»";
            else
                result = "";

            return result;
        }

        /// <summary>
        /// نوع و مدت ورود و خروج سفارش را برمی گرداند
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Time"></param>
        /// <returns></returns>
        public static string GetSellFactorType(int Type, int Time)
        {
            // Each type code maps to one fixed label, and some labels add Time formatted with N0.
            // For example, Type 1 with Time 3 gives "3 ماهه از حمل".
            switch (Type)
            {
                case 0:
                    return "نقدی";

                case 1:
                    return string.Format("{0:N0} ماهه از حمل", Time);

                case 2:
                    return string.Format("{0:N0} روزه از حمل", Time);

                case 10:
                    return string.Format("{0:N0} ماهه از سفارش", Time);

                case 11:
                    return string.Format("{0:N0} روزه از سفارش", Time);

                case 12:
                    return string.Format("اکوتام {0:N0} ماهه", Time);

                case 13:
                    return string.Format("اکوتام {0:N0} روزه", Time);

                case 14:
                    return string.Format("پالیز {0:N0} ماهه", Time);

                case 15:
                    return string.Format("پالیز {0:N0} روزه", Time);

                case 3:
                    return "واریزی";

                // Codes 4, 6 and 7 show the duration only when Time is positive, so Time 0 or
                // below gives the bare label.
                case 4:
                    if (Time > 0)
                        return string.Format("وزن پول {0:N0} روزه", Time);
                    return "وزن پول";

                case 5:
                    return "نامشخص";

                case 6:
                    if (Time > 0)
                        return string.Format("حواله {0:N0} روزه", Time);
                    return "حواله";

                case 7:
                    if (Time > 0)
                        return string.Format("تحویلی {0:N0} روزه", Time);
                    return "تحویلی";

                case 8:
                    return "بار رسید";

                case 9:
                    return "عرف";
            }
            // A type code with no case, such as 16 or -1, returns an empty string, so a
            // placeholder filled from it disappears.
            return string.Empty;
        }

        /// <summary>
        /// Fills a configured template by repeated string replacement, so the order of the Replace
        /// calls matters only where a substituted value could itself contain a placeholder key.
        /// Each key is passed through Language.StandardText before matching, so the template must
        /// hold keys in that normalised form. Dest must not be null, because it is trimmed before
        /// use.
        /// </summary>
        public static string GenerateDocDescription(
            int DescType,
            long Number,
            string OrderTitle,
            decimal Weigh,
            decimal SellPrice,
            decimal BuyPrice,
            int SellType,
            int SellTime,
            int BuyType,
            int BuyTime,
            string Dest,
            string City,
            string Address,
            string MelliCode,
            long Unit,
            int TypeNum,
            string Peygiri,
            double Request,
            string TruckName,
            string TruckTel,
            int Unti,
            DateTime OrderDate,
            long OrderUnit,
            string Serial,
            DateTime TruckDate,
            string BSK,
            string Source)
        {
            int ColPrecision;
            string Res = string.Empty;
            string Mohlat = string.Empty;
            string OrderMohlat = string.Empty;

            // ـ انتخاب متن قالب
            switch (DescType)
            {
                // DescType 1 and 8 use the buy template, and 2 uses the sell template. Types 7 and
                // 9 use the sell template with one word replaced. An unlisted DescType leaves Res
                // empty, so the method returns an empty string.
                case 1:
                    Res = SharedData.AppConfig.Company.SellFactor.DescBuy;
                    break;

                case 2:
                    Res = SharedData.AppConfig.Company.SellFactor.DescSell;
                    break;

                case 7:
                    Res = SharedData.AppConfig.Company.SellFactor.DescSell.Replace("فروش ", "سایر درآمدها ");
                    break;

                case 8:
                    Res = SharedData.AppConfig.Company.SellFactor.DescBuy;
                    break;

                case 9:
                    Res = SharedData.AppConfig.Company.SellFactor.DescSell.Replace("فروش ", "سایر درآمدها ");
                    break;

                case 3:
                    Res = SharedData.AppConfig.Company.SellFactor.DescSood;
                    break;

                case 4:
                    Res = SharedData.AppConfig.Company.SellFactor.DescZian;
                    break;

                case 5:
                    Res = SharedData.AppConfig.Company.SellFactor.DescHaml;
                    break;

                case 6:
                    Res = SharedData.AppConfig.Company.SellFactor.DescChapper;
                    break;
            }

            // ـ همه سرفصل‌ها را تبدیل می‌کند
            Res = Res.Replace(Language.StandardText("«سفارش»"), Common.GetShortAccountName(OrderTitle)).Trim();
            // The «سفارش» key gets the short account name from Common.GetShortAccountName. The
            // «سفارش-» key gets the full OrderTitle.
            Res = Res.Replace(Language.StandardText("«سفارش-»"), OrderTitle).Trim();

            // ـ تبدیل نوع سفارش به عنوان سند
            dsApplication.SmallListsRow FindSmall = SharedData.dsoApp.SmallLists.FindByID(TypeNum);
            // TypeNum and Unit are looked up in the SmallLists table. When no row is found, the
            // placeholder is blanked instead of failing.
            if (FindSmall == null)
                Res = Res.Replace(Language.StandardText("«نوع»"), "");
            else
                Res = Res.Replace(Language.StandardText("«نوع»"), FindSmall.Title);

            // ـ تعداد اعشار مبلغ
            string ColFormat = Common.NumberFormat(SharedData.AppConfig.Company.SellFactor.OrderDecimals);

            // ـ تبدیل وزن
            ColPrecision = Common.ActualPrecision(Weigh, SharedData.AppConfig.Company.SellFactor.OrderDecimals);
            // ColFormat comes from the configured order decimals, and ActualPrecision is worked
            // out separately for each amount. Each value is rounded to its own precision and then
            // formatted with the shared format.
            Res = Res.Replace(Language.StandardText("«وزن»"), Math.Round(Weigh, ColPrecision).ToString(ColFormat));

            // ـ تبدیل واحد حمل سفارش
            FindSmall = SharedData.dsoApp.SmallLists.FindByID(Unit);
            string StrUnit = string.Empty;
            if (FindSmall != null)
                StrUnit = FindSmall.Title.Trim();
            Res = Res.Replace(Language.StandardText("«واحد حمل»"), StrUnit);
            Res = Res.Replace(Language.StandardText("«واحدحمل»"), StrUnit);

            // ـ تبدیل شماره وسیله نقلیه
            Res = Res.Replace(Language.StandardText("«شماره خودرو»"), "نرفته");

            // ـ تبدیل فروش
            ColPrecision = Common.ActualPrecision(SellPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals);
            Res = Res.Replace(Language.StandardText("«فی فروش»"), Math.Round(SellPrice, ColPrecision).ToString(ColFormat));

            // ـ تبدیل خرید
            ColPrecision = Common.ActualPrecision(BuyPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals);
            Res = Res.Replace(Language.StandardText("«فی خرید»"), Math.Round(BuyPrice, ColPrecision).ToString(ColFormat));

            // ـ تبدیل سود و زیان
            ColPrecision = Common.ActualPrecision(SellPrice - BuyPrice, SharedData.AppConfig.Company.SellFactor.OrderDecimals);
            // Profit and loss share the precision computed from SellPrice - BuyPrice. For
            // SellPrice 1200 and BuyPrice 1000, «سود» gets 200 and «زیان» gets the formatted -200.
            Res = Res.Replace(Language.StandardText("«سود»"), Math.Round(SellPrice - BuyPrice, ColPrecision).ToString(ColFormat));
            Res = Res.Replace(Language.StandardText("«زیان»"), Math.Round(BuyPrice - SellPrice, ColPrecision).ToString(ColFormat));

            // ـ تبدیل نوع و مدت ورود و خروج
            Res = Res.Replace(Language.StandardText("«مدت فروش»"), AccReports.SellFactor.GetSellFactorType(SellType, SellTime));
            // Both placeholders reuse the two-argument GetSellFactorType, so an unknown sell or
            // buy type code leaves them empty.
            Res = Res.Replace(Language.StandardText("«مدت خرید»"), AccReports.SellFactor.GetSellFactorType(BuyType, BuyTime));

            // ـ تبدیل زمان‌های مورد لزوم به شمسی
            DateTime DT1 = TruckDate, DT2 = TruckDate;
            // The base date for each due date is TruckDate. When the buy or sell type is in
            // PublicValues.TimeTypesOrder, OrderDate is used instead: DT1 for the buy side and DT2
            // for the sell side. PDate always starts from OrderDate.
            if (Extensions.Contains(BuyType, PublicValues.TimeTypesOrder))
                DT1 = OrderDate;
            if (Extensions.Contains(SellType, PublicValues.TimeTypesOrder))
                DT2 = OrderDate;
            PersianDate pDT1 = new PersianDate(DT1);
            PersianDate pDT2 = new PersianDate(DT2);
            var PDate = new PersianDate(OrderDate);

            // ـ تبدیل سررسید
            if (DescType == 5 || DescType == 6)
            {
                // DescType 5 and 6 never show a due date, so both due-date placeholders become
                // empty.
                Mohlat = string.Empty;
                OrderMohlat = string.Empty;
            }
            else if (DescType == 1)
            {
                // For DescType 1 the buy terms set the due date. A buy type outside TimeTypes
                // leaves both due dates empty.
                if (Extensions.Contains(BuyType, PublicValues.TimeTypes))
                {
                    if (Extensions.Contains(BuyType, PublicValues.TimeTypesMonth)) // ـ ماهه
                    {
                        pDT1.Add("M", BuyTime);
                        PDate.Add("M", BuyTime);
                    }
                    else if (Extensions.Contains(BuyType, PublicValues.TimeTypesDays)) // ـ روزه
                    {
                        pDT1.Add("D", BuyTime);
                        PDate.Add("D", BuyTime);
                    }
                    // The digit-order flag passed to get_Value is RevDate when ChangeDigitShapes
                    // is on and its negation otherwise. Both dates use the same Shamsi and century
                    // settings with a "/" separator.
                    Mohlat = $" سررسید {pDT1.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/")}";
                    OrderMohlat = $" سررسید {PDate.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/")}";
                }
            }
            else if (Extensions.Contains(SellType, PublicValues.TimeTypes))
            {
                // Every other DescType, including 8, takes the due date from the sell terms. A
                // month type shifts the base date by SellTime months and a day type by SellTime
                // days. For example, a month type with SellTime 2 moves pDT2 and PDate forward two
                // months.
                if (Extensions.Contains(SellType, PublicValues.TimeTypesMonth)) // ـ ماهه
                {
                    pDT2.Add("M", SellTime);
                    PDate.Add("M", SellTime);
                }
                else if (Extensions.Contains(SellType, PublicValues.TimeTypesDays)) // ـ روزه
                {
                    pDT2.Add("D", SellTime);
                    PDate.Add("D", SellTime);
                }
                Mohlat = $" سررسید {pDT2.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/")}";
                OrderMohlat = $" سررسید {PDate.get_Value(SharedData.AppConfig.Company.TarikhShamsi, (SharedData.AppConfig.Global.ChangeDigitShapes ? SharedData.AppConfig.Global.RevDate : !SharedData.AppConfig.Global.RevDate), !SharedData.AppConfig.Company.TarikhBaGharn, "/")}";
            }
            Res = Res.Replace(Language.StandardText("«سررسید»"), Mohlat);
            // «سررسید» gets the date shifted from the carrier or order base date. «سررسیدسفارش»
            // gets the shift from OrderDate.
            Res = Res.Replace(Language.StandardText("«سررسیدسفارش»"), OrderMohlat);

            // ـ سایر موارد
            Res = Res.Replace(Language.StandardText("«شماره سفارش»"), Number.ToString());
            Res = Res.Replace(Language.StandardText("«سریال»"), Serial);
            // Dates are converted with the inverse of the TarikhShamsi and TarikhBaGharn settings
            // and joined with "/".
            Res = Res.Replace(Language.StandardText("«تاريخ»"), PersianDate.GeorgianToPersian(OrderDate,
                !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Res = Res.Replace(Language.StandardText("«تاريخ سفارش»"), PersianDate.GeorgianToPersian(OrderDate,
                !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Res = Res.Replace(Language.StandardText("«تاريخ حمل»"), PersianDate.GeorgianToPersian(TruckDate,
                !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Res = Res.Replace(Language.StandardText("«پته»"), BSK);
            Res = Res.Replace(Language.StandardText("«مبدا»"), Source);
            Res = Res.Replace(Language.StandardText("«مبداء»"), Source);

            // تبدیل محل مقصد
            string S_Dest = Dest.Trim();
            // A Dest that starts with "@ac" is an account reference. Its digits are normalised and
            // it is split on ';', and parts 1 to 4 are parsed as the account keys for
            // FindAccListRow. A non-numeric part makes long.Parse throw out of this method. Fewer
            // than five parts, or no matching row, leaves the trimmed text as it is.
            if (S_Dest.StartsWith("@ac"))
            {
                string[] SDest = Language.ReversNumFromStandardText(S_Dest).Split(new char[] { ';' });
                if (SDest.Length >= 5)
                {
                    dsAccounts.AccListRow DestRow = SharedData.FindAccListRow(long.Parse(SDest[1]), long.Parse(SDest[2]), long.Parse(SDest[3]), long.Parse(SDest[4]), true, false);
                    if (DestRow != null)
                        S_Dest = DestRow.Title;
                }
            }
            Res = Res.Replace(Language.StandardText("«مقصد»"), S_Dest);
            Res = Res.Replace(Language.StandardText("«گيرنده»"), S_Dest);
            // These placeholders are blanked here, so their text never reaches the description.
            Res = Res.Replace(Language.StandardText("«توضیحات»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«شهر»"), City);
            Res = Res.Replace(Language.StandardText("«آدرس»"), Address);
            Res = Res.Replace(Language.StandardText("«كد ملی»"), MelliCode);
            Res = Res.Replace(Language.StandardText("«هزینه حمل»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«هزینه چاپر»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«مقدار کیسه»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«بارنامه»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«نام فروشنده»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«نام خریدار»"), string.Empty);
            Res = Res.Replace(Language.StandardText("«پیگیری»"), Peygiri);
            // The "#" custom format drops decimals by rounding and gives an empty string for zero.
            // For example, 12.6 becomes "13" and 0 becomes "".
            Res = Res.Replace(Language.StandardText("«درخواست»"), Request.ToString("#"));
            Res = Res.Replace(Language.StandardText("«نام راننده»"), TruckName);
            Res = Res.Replace(Language.StandardText("«تلفن راننده»"), TruckTel);

            // ـ بقیه جایگزینی‌ها
            // واحد
            FindSmall = SharedData.dsoApp.SmallLists.FindByID(OrderUnit);
            // The order's own unit, OrderUnit, fills «واحد», separately from the carrier unit
            // filled from Unit.
            StrUnit = string.Empty;
            if (FindSmall != null)
                StrUnit = FindSmall.Title.Trim();
            Res = Res.Replace(Language.StandardText("«واحد»"), StrUnit);
            // These repeat earlier keys. They change something only where a value inserted after
            // the first pass, such as a title, held the key again.
            Res = Res.Replace(Language.StandardText("«تاريخ»"), PersianDate.GeorgianToPersian(OrderDate,
                !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Res = Res.Replace(Language.StandardText("«تاريخ سفارش»"), PersianDate.GeorgianToPersian(OrderDate,
                !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Res = Res.Replace(Language.StandardText("«سریال»"), Serial);
            Res = Res.Replace(Language.StandardText("«تاریخ حمل»"), PersianDate.GeorgianToPersian(TruckDate,
                !SharedData.AppConfig.Company.TarikhShamsi, !SharedData.AppConfig.Company.TarikhBaGharn, "/"));
            Res = Res.Replace(Language.StandardText("«پته»"), BSK);
            Res = Res.Replace(Language.StandardText("«مبدا»"), Source);
            Res = Res.Replace(Language.StandardText("«مبداء»"), Source);
            // The result is cut to at most 2000 characters before the digits are reshaped. For
            // example, a 2500-character result keeps its first 2000 characters.
            int DescLength = Res.Length;
            if (DescLength > 2000)
                DescLength = 2000;

            // تبدیل اعداد به صورت ابزاری
            return Language.StandardText(Res.Substring(0, DescLength), false, SharedData.AppConfig.Global.ChangeDigitShapes);
        }

        /// <summary>
        /// ذخیره‌سازی فاکتور سفارش/ بارنامه خروج
        /// </summary>
        public void Save(dsDoc ds, bool Deleted, bool Silent, bool CloseConnecton)
        {
            var timeMessage = default(TimeMessage);
            // An empty AccSellFactor table means nothing is saved, no message appears, and the
            // connection is left untouched.
            if (ds.AccSellFactor.Count > 0)
            {
                // With no transaction yet, the connection is opened and a ReadCommitted
                // transaction is started on it. An existing LockTrans is reused only while its
                // connection is still open. Otherwise the user is told and the method returns
                // without saving.
                if (LockTrans == null)
                {
                    myConnection.Open();
                    LockTrans = myConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                }
                else if (myConnection.State != System.Data.ConnectionState.Open)
                {
                    AzMsgBox.Show("ارتباط با بانک اطلاعاتی وجود ندارد", "خطای داخلی");
                    return;
                }

                // ـ تخصیص پارامتر تراکنش به دستور ها
                Common.SetDataAdapterTransaction(SharedData.daSellFactor, LockTrans);
                // All four adapters must share one connection and transaction, so the header,
                // items, order and truck rows commit or fail together.
                Common.SetDataAdapterTransaction(SharedData.daSellFactorTrucks, LockTrans);
                Common.SetDataAdapterTransaction(SharedData.daDocHeader, LockTrans);
                Common.SetDataAdapterTransaction(SharedData.daDocItem, LockTrans);

                SharedData.SetConnection(SharedData.daSellFactor, myConnection);
                SharedData.SetConnection(SharedData.daSellFactorTrucks, myConnection);
                SharedData.SetConnection(SharedData.daDocHeader, myConnection);
                SharedData.SetConnection(SharedData.daDocItem, myConnection);

                // NewNum stays -1 unless a new order is being saved. Num stays 0 when deleting,
                // because the order row may already be marked deleted.
                long NewNum = -1L,
                     Num = 0L;
                if (!Deleted)
                    Num = ds.AccSellFactor[0].Number;
                try
                {
                    // Deleted rows go first trucks, then order, then voucher items, then voucher
                    // header, which is the reverse of the order used when saving.
                    if (Deleted)
                    {
                        // Child rows are written before parent rows here so that no row is removed
                        // while others still point at it.
                        SharedData.daSellFactorTrucks.Update(ds.AccSellFactorTrucks);
                        SharedData.daSellFactor.Update(ds.AccSellFactor);
                        SharedData.daDocItem.Update(ds.AccDocItem);
                        SharedData.daDocHeader.Update(ds.AccDocHeader);
                    }
                    else
                    {
                        // ـ بررسی برای تغییرات شماره سند
                        if (ds.AccSellFactor[0].RowState == System.Data.DataRowState.Added)
                        {
                            // A new order whose number is already taken gets the last stored
                            // number plus one. For example, if Num 120 exists and the highest
                            // number is 150, the order is saved as 151. A free number is kept,
                            // which makes NewNum equal Num.
                            if (GetIDByNumber(Num) > 0)
                            {
                                NewNum = GetLastNumber() + 1L;
                                ds.AccSellFactor[0].Number = NewNum;
                            }
                            else
                            {
                                NewNum = Num;
                            }
                        }

                        // Saving runs header first, then items, then the order, then trucks.
                        SharedData.daDocHeader.Update(ds.AccDocHeader);
                        SharedData.daDocItem.Update(ds.AccDocItem);
                        SharedData.daSellFactor.Update(ds.AccSellFactor);
                        SharedData.daSellFactorTrucks.Update(ds.AccSellFactorTrucks);
                    }

                    // Rows are taken one at a time from the front of the table. Deleting an added
                    // row removes it from the table, so Count drops until the loop ends.
                    while (ds.AccSellFactorAddress.Count > 0)
                    {
                        dsDoc.AccSellFactorAddressRow DR = ds.AccSellFactorAddress[0];
                        // The address text is inserted only when no stored row has the same
                        // NoSpace value, so duplicates by that key are skipped and not updated.
                        var Cmd = new SqlCommand("Select Count(*) from AccSellFactorAddress where NoSpace=@NoSpace", myConnection);
                        try
                        {
                            Cmd.CommandTimeout = Cmd.Connection.ConnectionTimeout;
                            Cmd.Transaction = LockTrans;
                            Cmd.Parameters.AddWithValue("@NoSpace", DR.NoSpace);
                            // The same command is reused for the insert. It keeps the @NoSpace
                            // parameter added for the count and adds the other two parameters.
                            if (Conversions.ToInteger(Cmd.ExecuteScalar()) <= 0)
                            {
                                Cmd.CommandText = "Insert AccSellFactorAddress(Address, Selected, NoSpace) Values(@Address, @Selected, @NoSpace)";
                                Cmd.Parameters.AddWithValue("@Address", DR.Address);
                                Cmd.Parameters.AddWithValue("@Selected", DR.Selected ? 1 : 0);
                                Cmd.ExecuteNonQuery();
                            }

                            // The address row is removed whether or not it was inserted. This
                            // stops the dataset from sending it again.
                            DR.Delete();
                        }
                        finally
                        {
                            Cmd.Dispose();
                        }
                    }

                    // Only the view table's changes are accepted here. The other tables keep
                    // whatever state their adapters' Update calls left.
                    ds.AccSellFactorTrucksView.AcceptChanges();

                    // ـ اگر راه‌اندازی اتصال و تراکنش به صورت داخلی پیاده‌سازی می‌شود
                    if (TransIsMyOwn)
                    {
                        // The commit happens only when this object owns the transaction and the
                        // caller asked to close. Otherwise the caller must commit the shared
                        // LockTrans later.
                        if (CloseConnecton)
                            LockTrans.Commit();
                    }
                    // The number message appears only for a saved new order. NewNum equal to Num
                    // means the requested number was kept, and a different positive NewNum means
                    // it was replaced.
                    if (!Deleted & !Silent)
                    {
                        timeMessage = new TimeMessage();
                        if (NewNum == Num)
                            timeMessage.Show(AccToolsSettings.WaitMessageTime, "شماره سفارش جدید: <RED>" + Conversions.ToString(Num) + "</RED>");
                        else if (NewNum > 0L)
                            timeMessage.Show(AccToolsSettings.WaitMessageTime, "شماره " + Conversions.ToString(Num) + " وجود داشت." + Constants.vbCrLf + " شماره «<RED> " + Conversions.ToString(NewNum) + "</RED> » ایجاد گردید.");
                    }
                }
                catch (System.Data.DBConcurrencyException ex)
                {
                    // A concurrency conflict is reported and shown with the order number. Like any
                    // other failure, it is not passed on to the caller.
                    ProjectData.SetProjectError(ex);
                    Common.ReportErrors(ex);
                    Exception shown = ex;
                    azExceptionShow.Show(ref shown, string.Empty, "سفارش شماره " + Conversions.ToString(Num) + "توسط فرد دیگری اصلاح شده است." + Constants.vbCrLf + "لطفاً جهت انجام اصلاحات لازم، این مورد را گزارش نمایید.");
                    ProjectData.ClearProjectError();
                }
                catch (Exception ex2)
                {
                    // Any other error is shown and then reported. The caller gets no sign of
                    // failure besides the dialog.
                    ProjectData.SetProjectError(ex2);
                    azExceptionShow.Show(ref ex2, "خطای ذخیره", string.Empty);
                    Common.ReportErrors(ex2);
                    ProjectData.ClearProjectError();
                }
                finally
                {
                    // ـ اگر راه‌اندازی اتصال و تراکنش به صورت داخلی پیاده‌سازی شده باشد
                    if (TransIsMyOwn)
                    {
                        // The transaction is disposed and the connection closed only under the
                        // same ownership and close conditions as the commit. This leaves LockTrans
                        // null, so the next Save starts a fresh transaction.
                        if (CloseConnecton)
                        {
                            LockTrans.Dispose();
                            LockTrans = null;
                            myConnection.Close();
                        }
                    }
                    // The one-argument SetConnection call points each adapter back at its default
                    // connection, whether the save succeeded or failed.
                    SharedData.SetConnection(SharedData.daSellFactor);
                    SharedData.SetConnection(SharedData.daSellFactorTrucks);
                    SharedData.SetConnection(SharedData.daDocHeader);
                    SharedData.SetConnection(SharedData.daDocItem);
                }
            }
        }
    }
}
