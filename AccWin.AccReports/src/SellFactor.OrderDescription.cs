/*
 * Builds the text of an accounting document description from a sell-factor order row by picking a
 * template from company settings and filling its Persian placeholders in one pass of string
 * replacements. Each placeholder is passed through DorraTia.Language.StandardText before matching,
 * and values come from the row, account lookups through AccTools.SharedData.FindAccListRow, and
 * configured number and date formats. Replacements run in sequence, so text inserted by an earlier
 * step is still scanned by later ones. The result is cut to 2000 characters and standardised once
 * more before it is returned.
 */
using System;
using System.Windows.Forms;

namespace AccWin.AccReports
{
	public partial class SellFactor : IDisposable
	{
		public static string GenerateDocDescription(AccWinData.dsDoc.AccSellFactorRow OrderRow, int DescType)
		{
			// If DescType matches no case below, Desc stays empty, every later Replace finds
			// nothing, and the method returns the standardised empty string.
			string Desc = string.Empty;
			
			// Placeholders are wrapped by DorraTia.Language.StandardText before matching, so the
			// template is assumed to hold them in that standardised form.
			switch (DescType)
			{
				case 1: //Buy
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescBuyMain;
					break;
				case 2: //Sell
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescSellMain;
					break;
				case 7: //Other Sells
					// Reuses the sell template with one leading word swapped for another, so a
					// change to the sell template also changes this one.
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescSellMain.Replace("فروش ", "سایر درآمدها ");
					break;
				case 8: //KhadamatPorsant
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescBuyMain;
					break;
				case 9: //KhadamatPorsant
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescSellMain;
					break;

				case 3: //Sood
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescSoodMain;
					break;
				case 4: //Zian
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescZianMain;
					break;
				case 5: //Haml
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescHaml;
					break;
				case 6: //Chapper
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescChapper;
					break;
				case 10: //Avarez Buyer
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescAvarezBuyer;
					break;
				case 11: //Avarez Seller
					Desc = AccTools.SharedData.AppConfig.Company.SellFactor.DescAvarezSeller;
					break;
			}

			string DateR = string.Empty;
			string DateS = string.Empty;
			// OrderTimeD starts at the order date and is only moved forward by the due-date
			// branches below, so it is read only after those Add calls.
			DorraTia.PersianDate OrderTimeD = new DorraTia.PersianDate(OrderRow.OrderDate);
			AccWinData.dsAccounts.AccListRow accListRow = AccTools.SharedData.FindAccListRow(OrderRow.OrderTotalID, OrderRow.OrderControlID, OrderRow.OrderDetailID1, OrderRow.OrderDetailID2,true,false);

			string OrderType;
			AccWinData.dsApplication.SmallListsRow TypeRow = AccTools.SharedData.dsoApp.SmallLists.FindByID(OrderRow.Type);
			if (TypeRow == null)
			{
				// This fallback is not blank, so when the type setting is on it still shows as
				// "(«نامشخص»)".
				OrderType = "«نامشخص»";
			}
			else
			{
				OrderType = TypeRow.Title;
			}
			string NumFormat = AccTools.Common.NumberFormat(AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals);

			if (accListRow != null)
			{
				// The short form of the account title fills the first placeholder and the full
				// title fills the dash variant; the Trim on the next line applies to the whole
				// description, not just the inserted title.
				Desc = Desc.Replace(DorraTia.Language.StandardText("«سفارش»"), AccTools.Common.GetShortAccountName(accListRow.Title).Trim());
				Desc = Desc.Replace(DorraTia.Language.StandardText("«سفارش-»"), accListRow.Title).Trim();
			}

			// The type is shown only when the setting is on and the title is not blank, and it is
			// wrapped in parentheses, e.g. title "A" becomes "(A)"; otherwise the placeholder is
			// removed.
			if (AccTools.AccToolsSettings.AccSellFactorTypeVisable && OrderType.Trim() != string.Empty)
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«نوع»"),string.Concat("(",OrderType.Trim(),")"));
			}
			else
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«نوع»"), string.Empty);
			}

			// The quantity is rounded to the precision that ActualPrecision picks from the value
			// and OrderDecimals, then formatted with NumFormat built from the same decimals
			// setting.
			Desc = Desc.Replace(DorraTia.Language.StandardText("«وزن»"), Math.Round(OrderRow.Request, AccTools.Common.ActualPrecision(OrderRow.Request, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));

			// Both spellings of the unit placeholder, with and without a space, are filled or
			// removed together.
			if (!OrderRow.IsRequestUnitNull())
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«واحد حمل»"), AccTools.Common.GetUnitName(OrderRow.RequestUnit)).Trim();
				Desc = Desc.Replace(DorraTia.Language.StandardText("«واحدحمل»"), AccTools.Common.GetUnitName(OrderRow.RequestUnit)).Trim();
			}
			else
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«واحد حمل»"), string.Empty);
				Desc = Desc.Replace(DorraTia.Language.StandardText("«واحدحمل»"), string.Empty);
			}

			Desc = Desc.Replace(DorraTia.Language.StandardText("«شماره خودرو»"), string.Empty);

			decimal _SellPrice;
			decimal _BuyPrice;
			decimal _SellPrice2;
			decimal _BuyPrice2;

			// With PriceSwap on, the second price columns become the primary prices, and a zero
			// primary price falls back to the first column: SellPrice2 = 0 and SellPrice = 500
			// give _SellPrice = 500 and _SellPrice2 = 500.
			if (AccTools.SharedData.AppConfig.Company.SellFactor.PriceSwap)
			{
				_SellPrice = OrderRow.SellPrice2;
				_BuyPrice = OrderRow.BuyPrice2;
				_SellPrice2 = OrderRow.SellPrice;
				_BuyPrice2 = OrderRow.BuyPrice;
				if (_SellPrice == 0M)
				{
					_SellPrice = _SellPrice2;
				}
				if (_BuyPrice == 0M)
				{
					_BuyPrice = _BuyPrice2;
				}
			}
			else
			{
				_SellPrice = OrderRow.SellPrice;
				_BuyPrice = OrderRow.BuyPrice;
				_SellPrice2 = OrderRow.SellPrice2;
				_BuyPrice2 = OrderRow.BuyPrice2;
			}


			// Types 8 and 9 fill the unit-price placeholders from the secondary prices; every
			// other type uses the primary ones.
			if (DescType == 8 || DescType == 9)
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«فی فروش»"), Math.Round(_SellPrice2, AccTools.Common.ActualPrecision(_SellPrice2, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
				Desc = Desc.Replace(DorraTia.Language.StandardText("«فی خرید»"), Math.Round(_BuyPrice2, AccTools.Common.ActualPrecision(_BuyPrice2, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			}
			else
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«فی فروش»"), Math.Round(_SellPrice, AccTools.Common.ActualPrecision(_SellPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
				Desc = Desc.Replace(DorraTia.Language.StandardText("«فی خرید»"), Math.Round(_BuyPrice, AccTools.Common.ActualPrecision(_BuyPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			}

			// Profit is primary sell minus primary buy, so sell 1200 and buy 1000 give 200 here
			// and -200 for the loss placeholder on the next line.
			Desc = Desc.Replace(DorraTia.Language.StandardText("«سود»"), Math.Round(_SellPrice - _BuyPrice, AccTools.Common.ActualPrecision(_SellPrice - _BuyPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			Desc = Desc.Replace(DorraTia.Language.StandardText("«زیان»"), Math.Round(_BuyPrice - _SellPrice, AccTools.Common.ActualPrecision(_SellPrice - _BuyPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			Desc = Desc.Replace(DorraTia.Language.StandardText("«مدت فروش»"), GetSellFactorType(OrderRow.SellType, OrderRow.SellTime));
			Desc = Desc.Replace(DorraTia.Language.StandardText("«مدت خرید»"), GetSellFactorType(OrderRow.BuyType, OrderRow.BuyTime));

			// Types 5 and 6 get no due date, type 1 uses the buy terms, and every other type uses
			// the sell terms; when the terms are not in TimeTypes, both date strings stay empty.
			if (DescType == 5 || DescType == 6)
			{
				DateR = string.Empty;
				DateS = string.Empty;
			}
			else if (DescType == 1)
			{
				// A buy type in TimeTypes but in neither the month nor the day list leaves the
				// date at the order date, which is then printed as the due date.
				if (AccTools.Extensions.Contains<int>(OrderRow.BuyType, AccTools.PublicValues.TimeTypes))
				{
					if (AccTools.Extensions.Contains<int>(OrderRow.BuyType, AccTools.PublicValues.TimeTypesMonth))
					{
						OrderTimeD.Add("M", OrderRow.BuyTime);
					}
					else if (AccTools.Extensions.Contains<int>(OrderRow.BuyType, AccTools.PublicValues.TimeTypesDays))
					{
						OrderTimeD.Add("D", OrderRow.BuyTime);
					}

					// The second argument passes RevDate as is when ChangeDigitShapes is on and
					// inverted when it is off; the third is true when TarikhBaGharn is off, and
					// "/" separates the parts.
					DateR = " سررسید " + OrderTimeD.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, (AccTools.SharedData.AppConfig.Global.ChangeDigitShapes ? AccTools.SharedData.AppConfig.Global.RevDate : !AccTools.SharedData.AppConfig.Global.RevDate), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
					DateS = " سررسید " + OrderTimeD.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, (AccTools.SharedData.AppConfig.Global.ChangeDigitShapes ? AccTools.SharedData.AppConfig.Global.RevDate : !AccTools.SharedData.AppConfig.Global.RevDate), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
				}
			}
			else if (AccTools.Extensions.Contains<int>(OrderRow.SellType, AccTools.PublicValues.TimeTypes))
			{
				if (AccTools.Extensions.Contains<int>(OrderRow.SellType, AccTools.PublicValues.TimeTypesMonth))
				{
					OrderTimeD.Add("M", OrderRow.SellTime);
				}
				else if (AccTools.Extensions.Contains<int>(OrderRow.SellType, AccTools.PublicValues.TimeTypesDays))
				{
					OrderTimeD.Add("D", OrderRow.SellTime);
				}

				DateR = " سررسید " + OrderTimeD.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, (AccTools.SharedData.AppConfig.Global.ChangeDigitShapes ? AccTools.SharedData.AppConfig.Global.RevDate : !AccTools.SharedData.AppConfig.Global.RevDate), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
				DateS = " سررسید " + OrderTimeD.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, (AccTools.SharedData.AppConfig.Global.ChangeDigitShapes ? AccTools.SharedData.AppConfig.Global.RevDate : !AccTools.SharedData.AppConfig.Global.RevDate), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
			}

			Desc = Desc.Replace(DorraTia.Language.StandardText("«سررسید»"), DateR);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«سررسیدسفارش»"), DateS);

			Desc = Desc.Replace(DorraTia.Language.StandardText("«شماره سفارش»"), OrderRow.Number.ToString());
			// A destination beginning with "@ac" holds an account reference in semicolon-separated
			// tokens, and this block swaps it for that account's title.
			string _Destination = OrderRow.Destination.Trim();

			if (_Destination.StartsWith("@ac"))
			{
				// Tokens 1 to 4 are the account ids, e.g. "@ac;1;2;3;4" yields 1, 2, 3, 4;
				// long.Parse throws if any of them is not a number.
				string[] TokensStr = DorraTia.Language.ReversNumFromStandardText(_Destination).Split(';');
				if (TokensStr.Length >= 5)
				{
					AccWinData.dsAccounts.AccListRow tempAccListRow = AccTools.SharedData.FindAccListRow(long.Parse(TokensStr[1]), long.Parse(TokensStr[2]), long.Parse(TokensStr[3]), long.Parse(TokensStr[4]),true,false);
					if (tempAccListRow != null)
					{
						// If no account matches, the raw destination text, including its "@ac"
						// prefix, is inserted.
						_Destination = tempAccListRow.Title;
					}
				}
			}

			Desc = Desc.Replace(DorraTia.Language.StandardText("«مقصد»"), _Destination);
			// The next line repeats this with the same word spelled using a different letter form,
			// so templates in either form are filled.
			Desc = Desc.Replace(DorraTia.Language.StandardText("«گیرنده»"), _Destination);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«گيرنده»"), _Destination);
			if (OrderRow.AddDescriptionToDoc)
			{
				// The order's own description is inserted only when AddDescriptionToDoc is set; it
				// is scanned by the later replacements, so any placeholder it contains is filled
				// too.
				Desc = Desc.Replace(DorraTia.Language.StandardText("«توضیحات»"), OrderRow.Description).Trim();
			}
			else
			{
				Desc = Desc.Replace(DorraTia.Language.StandardText("«توضیحات»"), string.Empty);
			}

			Desc = Desc.Replace(DorraTia.Language.StandardText("«شهر»"), OrderRow.City).Trim();
			Desc = Desc.Replace(DorraTia.Language.StandardText("«آدرس»"), OrderRow.Address).Trim();
			Desc = Desc.Replace(DorraTia.Language.StandardText("«كد ملی»"), OrderRow.MelliCode).Trim();

			Desc = Desc.Replace(DorraTia.Language.StandardText("«هزینه حمل»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«هزینه چاپر»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«مقدار کیسه»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«بارنامه»"), string.Empty);

			// Seller and buyer titles are looked up by their four ids each, with a fixed fallback
			// text when no account row is found.
			AccWinData.dsAccounts.AccListRow PartyRow = AccTools.SharedData.FindAccListRow(OrderRow.SellerTotalID, OrderRow.SellerControlID, OrderRow.SellerDetailID1, OrderRow.SellerDetailID2,true,false);
			string PartyTitle = string.Empty;
			if (PartyRow == null)
			{
				PartyTitle = "نامشخص";
			}
			else
			{
				PartyTitle = PartyRow.Title;
			}

			Desc = Desc.Replace(DorraTia.Language.StandardText("«نام فروشنده»"), PartyTitle);

			PartyRow = AccTools.SharedData.FindAccListRow(OrderRow.BuyerTotalID, OrderRow.BuyerControlID, OrderRow.BuyerDetailID1, OrderRow.BuyerDetailID2,true,false);
			if (PartyRow == null)
			{
				PartyTitle = "نامشخص";
			}
			else
			{
				PartyTitle = PartyRow.Title;
			}

			Desc = Desc.Replace(DorraTia.Language.StandardText("«نام خریدار»"), PartyTitle);

			Desc = Desc.Replace(DorraTia.Language.StandardText("«پیگیری»"), OrderRow.BPeygiri);
			// The "#" format rounds to a whole number and prints nothing for zero, so 12.6 gives
			// "13" and 0 gives an empty string.
			Desc = Desc.Replace(DorraTia.Language.StandardText("«درخواست»"), OrderRow.Request.ToString("#"));
			Desc = Desc.Replace(DorraTia.Language.StandardText("«نام راننده»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«تلفن راننده»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«واحد»"), OrderRow.IsRequestUnitNull() ? string.Empty : AccTools.Common.GetUnitName(OrderRow.RequestUnit));
			// Here the first argument is true when TarikhShamsi is off, and the third is true when
			// TarikhBaGharn is off.
			Desc = Desc.Replace(DorraTia.Language.StandardText("«تاريخ»"), DorraTia.PersianDate.GeorgianToPersian(OrderRow.OrderDate, (AccTools.SharedData.AppConfig.Company.TarikhShamsi == false), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/"));
			Desc = Desc.Replace(DorraTia.Language.StandardText("«تاريخ سفارش»"), DorraTia.PersianDate.GeorgianToPersian(OrderRow.OrderDate, (AccTools.SharedData.AppConfig.Company.TarikhShamsi == false), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/")); Desc = Desc.Replace(DorraTia.Language.StandardText("«شماره سفارش»"), OrderRow.Number.ToString());
			Desc = Desc.Replace(DorraTia.Language.StandardText("«سریال»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«تاریخ حمل»"), string.Empty);
			Desc = Desc.Replace(DorraTia.Language.StandardText("«پته»"), string.Empty);

			Desc = Desc.Replace(DorraTia.Language.StandardText("«مبدا»"), OrderRow.Source);
			// Both spellings of the source placeholder receive the same value.
			Desc = Desc.Replace(DorraTia.Language.StandardText("«مبداء»"), OrderRow.Source);

			// Description Length = 2000 Chars
			int _DocDescriptionLength = Desc.Length;
			// Example: a 2500-character description keeps its first 2000 characters, and the final
			// StandardText call applies the configured digit shapes.
			if (_DocDescriptionLength > 2000)
				_DocDescriptionLength = 2000;
			return DorraTia.Language.StandardText(Desc.Substring(0, _DocDescriptionLength), false, AccTools.SharedData.AppConfig.Global.ChangeDigitShapes);
		}
	}

}
