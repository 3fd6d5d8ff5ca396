namespace AccWin.AccTools
{
    /// <summary>The company's and the program's settings (SharedData.AppConfig), with plain defaults.</summary>
    public class AccConfigurationValues
    {
        public GlobalInfo Global = new GlobalInfo();
        public DefDocumentInfo DefDocument = new DefDocumentInfo();
        public CompanyInfo Company = new CompanyInfo();

        public class GlobalInfo
        {
            /// <summary>Digits are written in Persian shapes.</summary>
            public bool ChangeDigitShapes = false;
            /// <summary>Dates are shown day first.</summary>
            public bool RevDate = false;
            public bool UseMultilineDescription = false;
        }

        public class DefDocumentInfo
        {
            public bool ShowCostCenter = true;
            public string CostCenterText = "مرکز هزینه";
            public bool ShowProject = true;
            public string ProjectText = "پروژه";
        }

        public class CompanyInfo
        {
            public string Title = string.Empty;
            public bool TarikhShamsi = true;
            /// <summary>Years are written with their century (1403 rather than 03).</summary>
            public bool TarikhBaGharn = true;
            public DecimalCutType RialDecimalLedger = DecimalCutType.Adjust;
            public SellFactorInfo SellFactor = new SellFactorInfo();

            /// <summary>
            /// How the ledger and the balance cut decimals. The two report forms name the same
            /// three choices differently, so each has two names.
            /// </summary>
            public enum DecimalCutType
            {
                Rial = 0,
                Adjust = 1,
                None = 2,
                NoDecimal = Rial,
                MillYear = Adjust,
                MillSel = None
            }
        }

        /// <summary>The order settings: units and the description templates with their «…» placeholders.</summary>
        public class SellFactorInfo
        {
            public bool GenFullDoc = false;
            public bool AllSameUnit = true;
            public long TruckUnit = 0;
            public decimal UnitMultiply = 1;
            public int OrderDecimals = 0;
            public bool PriceSwap = false;
            public string DescBuy = "خرید «وزن» «واحد حمل» «سفارش» فی «فی خرید» «مدت خرید»«سررسید» سفارش «شماره سفارش» «تاریخ»";
            public string DescSell = "فروش «وزن» «واحد حمل» «سفارش» فی «فی فروش» «مدت فروش»«سررسید» سفارش «شماره سفارش» «تاریخ»";
            public string DescSood = "سود «سفارش» «وزن» «واحد حمل» فی «سود» سفارش «شماره سفارش»";
            public string DescZian = "زیان «سفارش» «وزن» «واحد حمل» فی «زیان» سفارش «شماره سفارش»";
            public string DescHaml = "هزینه حمل «سفارش» «وزن» «واحد حمل» سفارش «شماره سفارش» به «مقصد»";
            public string DescChapper = "هزینه چاپر «سفارش» «وزن» «واحد حمل» سفارش «شماره سفارش»";
            public string DescBuyMain = "خرید «وزن» «واحد حمل» «سفارش» فی «فی خرید» «مدت خرید»«سررسید» سفارش «شماره سفارش»";
            public string DescSellMain = "فروش «وزن» «واحد حمل» «سفارش» فی «فی فروش» «مدت فروش»«سررسید» سفارش «شماره سفارش»";
            public string DescSoodMain = "سود «سفارش» سفارش «شماره سفارش»";
            public string DescZianMain = "زیان «سفارش» سفارش «شماره سفارش»";
            public string DescAvarezBuyer = "عوارض خریدار «سفارش» سفارش «شماره سفارش»";
            public string DescAvarezSeller = "عوارض فروشنده «سفارش» سفارش «شماره سفارش»";
        }
    }

    public class AccTypes
    {
        /// <summary>The level of an account: its code's parts counted.</summary>
        public enum BookType
        {
            Total = 1,
            Control = 2,
            Detail = 3,
            Detail2 = 4
        }
    }
}
