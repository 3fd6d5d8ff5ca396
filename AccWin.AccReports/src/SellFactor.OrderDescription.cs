using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccWin.AccReports
{
	public partial class SellFactor : IDisposable
	{
		/// <summary>
		/// DescType picks the base template: 1 and 8 use the buy template, 2 and 9 the sell
		/// template, 7 the sell template with its first word swapped, and 3 to 6, 10 and 11 their
		/// own templates. Any other value starts from an empty string, and the result is then
		/// empty.
		/// </summary>
		public static string GenerateDocDescription(AccWinData.dsDoc.AccSellFactorRow OrderRow, int DescType)
		{
			string tempGenerateDocDescription = string.Empty;
			
			// Placeholders are wrapped by DorraTia.Language.StandardText before matching, so the
			// template is assumed to hold them in that standardised form.
			switch (DescType)
			{
				case 1: //Buy
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescBuyMain;
					break;
				case 2: //Sell
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescSellMain;
					break;
				case 7: //Other Sells
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescSellMain.Replace("فروش ", "سایر درآمدها ");
					break;
				case 8: //KhadamatPorsant
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescBuyMain;
					break;
				case 9: //KhadamatPorsant
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescSellMain;
					break;

				case 3: //Sood
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescSoodMain;
					break;
				case 4: //Zian
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescZianMain;
					break;
				case 5: //Haml
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescHaml;
					break;
				case 6: //Chapper
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescChapper;
					break;
				case 10: //Avarez Buyer
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescAvarezBuyer;
					break;
				case 11: //Avarez Seller
					tempGenerateDocDescription = AccTools.SharedData.AppConfig.Company.SellFactor.DescAvarezSeller;
					break;
			}

			AccWinData.dsDoc.AccSellFactorRow Row = OrderRow;
			string DateR = string.Empty;
			string DateS = string.Empty;
			// The order date is wrapped once here and shifted later only for the due date.
			DorraTia.PersianDate odatr = new DorraTia.PersianDate(Row.OrderDate);
			AccWinData.dsAccounts.AccListRow accListRow = AccTools.SharedData.FindAccListRow(Row.OrderTotalID, Row.OrderControlID, Row.OrderDetailID1, Row.OrderDetailID2,true,false);

			string OrderType;
			// A type with no SmallLists entry is shown as an "unknown" marker instead of failing.
			AccWinData.dsApplication.SmallListsRow RowKoodak = AccTools.SharedData.dsoApp.SmallLists.FindByID(Row.Type);
			if (RowKoodak == null)
			{
				OrderType = "«نامشخص»";
			}
			else
			{
				OrderType = RowKoodak.Title;
			}
			string NumFormat = AccTools.Common.NumberFormat(AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals);

			if (accListRow != null)
			{
				// Replacement order matters because each step works on the text left by the one
				// before. The shorter account name fills one order placeholder and the full title
				// fills the other.
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«سفارش»"), AccTools.Common.GetShortAccountName(accListRow.Title).Trim());
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«سفارش-»"), accListRow.Title).Trim();
			}

			// The type appears in parentheses only when the setting allows it and the title is not
			// blank. Otherwise its placeholder is removed.
			if (AccTools.AccToolsSettings.AccSellFactorTypeVisable && Operators.CompareString(OrderType.Trim(), string.Empty, false) != 0)
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«نوع»"),string.Concat("(",OrderType.Trim(),")"));
			}
			else
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«نوع»"), string.Empty);
			}

			// Rounding uses ActualPrecision capped by OrderDecimals, then NumFormat formats the
			// value, so amounts share one decimal setting.
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«وزن»"), Math.Round(Row.Request, AccTools.Common.ActualPrecision(Row.Request, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));

			// Both spellings of the unit placeholder are handled. A null unit clears them rather
			// than reading the null column.
			if (!OrderRow.IsRequestUnitNull())
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«واحد حمل»"), AccTools.Common.GetUnitName(Row.RequestUnit)).Trim();
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«واحدحمل»"), AccTools.Common.GetUnitName(Row.RequestUnit)).Trim();
			}
			else
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«واحد حمل»"), string.Empty);
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«واحدحمل»"), string.Empty);
			}

			// These placeholders have no source in an order row and are always removed, so they
			// never reach the voucher as raw text.
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«شماره خودرو»"), string.Empty);

			decimal _SellPrice;
			decimal _BuyPrice;
			decimal _SellPrice2;
			decimal _BuyPrice2;

			// With PriceSwap on, the second prices become the main ones and the first become the
			// secondary ones. A main price of zero falls back to its partner, so the template
			// never shows a zero price while the other price holds a value. Example: SellPrice2 =
			// 0 and SellPrice = 150 gives _SellPrice = 150.
			if (AccTools.SharedData.AppConfig.Company.SellFactor.PriceSwap)
			{
				_SellPrice = Row.SellPrice2;
				_BuyPrice = Row.BuyPrice2;
				_SellPrice2 = Row.SellPrice;
				_BuyPrice2 = Row.BuyPrice;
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
				_SellPrice = Row.SellPrice;
				_BuyPrice = Row.BuyPrice;
				_SellPrice2 = Row.SellPrice2;
				_BuyPrice2 = Row.BuyPrice2;
			}


			// Types 8 and 9 print the secondary prices in the unit-price placeholders. Every other
			// type prints the main prices. Profit and loss below always use the main prices.
			if (DescType == 8 || DescType == 9)
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«فی فروش»"), Math.Round(_SellPrice2, AccTools.Common.ActualPrecision(_SellPrice2, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«فی خرید»"), Math.Round(_BuyPrice2, AccTools.Common.ActualPrecision(_BuyPrice2, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			}
			else
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«فی فروش»"), Math.Round(_SellPrice, AccTools.Common.ActualPrecision(_SellPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«فی خرید»"), Math.Round(_BuyPrice, AccTools.Common.ActualPrecision(_BuyPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			}

			// Profit is sell minus buy and loss is buy minus sell, so one of them is negative
			// unless the prices are equal. Example: sell 120 and buy 100 give 20 and -20.
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«سود»"), Math.Round(_SellPrice - _BuyPrice, AccTools.Common.ActualPrecision(_SellPrice - _BuyPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«زیان»"), Math.Round(_BuyPrice - _SellPrice, AccTools.Common.ActualPrecision(_SellPrice - _BuyPrice, AccTools.SharedData.AppConfig.Company.SellFactor.OrderDecimals)).ToString(NumFormat));
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«مدت فروش»"), GetSellFactorType(Row.SellType, Row.SellTime));
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«مدت خرید»"), GetSellFactorType(Row.BuyType, Row.BuyTime));

			// Types 5 and 6 never show a due date. Type 1 takes its term from the buy side and
			// every other type from the sell side. The date is shifted only when the term type is
			// in TimeTypes. Month types add months and day types add days. A type in TimeTypes but
			// in neither subset keeps the order date unshifted.
			if (DescType == 5 || DescType == 6)
			{
				DateR = string.Empty;
				DateS = string.Empty;
			}
			else if (DescType == 1)
			{
				if (AccTools.Extensions.Contains<int>(Row.BuyType, AccTools.PublicValues.TimeTypes))
				{
					if (AccTools.Extensions.Contains<int>(Row.BuyType, AccTools.PublicValues.TimeTypesMonth))
					{
						odatr.Add("M", (int)Row.BuyTime);
					}
					else if (AccTools.Extensions.Contains<int>(Row.BuyType, AccTools.PublicValues.TimeTypesDays))
					{
						odatr.Add("D", (int)Row.BuyTime);
					}

					// The second flag is RevDate when ChangeDigitShapes is on and its negation
					// otherwise, so the final digit-shape pass at the end does not undo the date
					// order.
					DateR = " سررسید " + odatr.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, Conversions.ToBoolean(Interaction.IIf(AccTools.SharedData.AppConfig.Global.ChangeDigitShapes, AccTools.SharedData.AppConfig.Global.RevDate, !AccTools.SharedData.AppConfig.Global.RevDate)), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
					DateS = " سررسید " + odatr.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, Conversions.ToBoolean(Interaction.IIf(AccTools.SharedData.AppConfig.Global.ChangeDigitShapes, AccTools.SharedData.AppConfig.Global.RevDate, !AccTools.SharedData.AppConfig.Global.RevDate)), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
				}
			}
			else if (AccTools.Extensions.Contains<int>(Row.SellType, AccTools.PublicValues.TimeTypes))
			{
				if (AccTools.Extensions.Contains<int>(Row.SellType, AccTools.PublicValues.TimeTypesMonth))
				{
					odatr.Add("M", (int)Row.SellTime);
				}
				else if (AccTools.Extensions.Contains<int>(Row.SellType, AccTools.PublicValues.TimeTypesDays))
				{
					odatr.Add("D", (int)Row.SellTime);
				}

				DateR = " سررسید " + odatr.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, Conversions.ToBoolean(Interaction.IIf(AccTools.SharedData.AppConfig.Global.ChangeDigitShapes, AccTools.SharedData.AppConfig.Global.RevDate, !AccTools.SharedData.AppConfig.Global.RevDate)), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
				DateS = " سررسید " + odatr.get_Value(AccTools.SharedData.AppConfig.Company.TarikhShamsi, Conversions.ToBoolean(Interaction.IIf(AccTools.SharedData.AppConfig.Global.ChangeDigitShapes, AccTools.SharedData.AppConfig.Global.RevDate, !AccTools.SharedData.AppConfig.Global.RevDate)), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/");
			}

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«سررسید»"), DateR);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«سررسیدسفارش»"), DateS);

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«شماره سفارش»"), Row.Number.ToString());
			string _Destination = Row.Destination.Trim();

			// A destination beginning with "@ac" carries an account key as semicolon-separated
			// fields; index 0 is the marker and indexes 1 to 4 are passed as the total, control
			// and two detail IDs. With fewer than five fields, or no matching account, the raw
			// text is kept as the destination. long.Parse throws on any non-numeric field.
			if (_Destination.StartsWith("@ac"))
			{
				// Digits are converted back from their standardised shape before splitting, so
				// long.Parse sees digits it can read.
				string[] ss = DorraTia.Language.ReversNumFromStandardText(_Destination).Split(';');
				if (ss.Length >= 5)
				{
					AccWinData.dsAccounts.AccListRow tempAccListRow = AccTools.SharedData.FindAccListRow(long.Parse(ss[1]), long.Parse(ss[2]), long.Parse(ss[3]), long.Parse(ss[4]),true,false);
					if (tempAccListRow != null)
					{
						_Destination = tempAccListRow.Title;
					}
				}
			}

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«مقصد»"), _Destination);
			// Both spellings of the receiver placeholder resolve to the destination.
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«گیرنده»"), _Destination);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«گيرنده»"), _Destination);
			// The row's own description is included only when AddDescriptionToDoc is set.
			// Otherwise its placeholder is cleared.
			if (Row.AddDescriptionToDoc)
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«توضیحات»"), Row.Description).Trim();
			}
			else
			{
				tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«توضیحات»"), string.Empty);
			}

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«شهر»"), Row.City).Trim();
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«آدرس»"), Row.Address).Trim();
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«كد ملی»"), Row.MelliCode).Trim();

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«هزینه حمل»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«هزینه چاپر»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«مقدار کیسه»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«بارنامه»"), string.Empty);

			// The seller and the buyer are each looked up by their four-part account key. A
			// missing account prints an "unknown" marker.
			AccWinData.dsAccounts.AccListRow _VendorRow = AccTools.SharedData.FindAccListRow(Row.SellerTotalID, Row.SellerControlID, Row.SellerDetailID1, Row.SellerDetailID2,true,false);
			string temptitle = string.Empty;
			if (_VendorRow == null)
			{
				temptitle = "نامشخص";
			}
			else
			{
				temptitle = _VendorRow.Title;
			}

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«نام فروشنده»"), temptitle);

			_VendorRow = AccTools.SharedData.FindAccListRow(Row.BuyerTotalID, Row.BuyerControlID, Row.BuyerDetailID1, Row.BuyerDetailID2,true,false);
			if (_VendorRow == null)
			{
				temptitle = "نامشخص";
			}
			else
			{
				temptitle = _VendorRow.Title;
			}

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«نام خریدار»"), temptitle);

			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«پیگیری»"), Row.BPeygiri);
			// The "#" format drops any fractional part, so a request of 12.6 is written as 13.
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«درخواست»"), Row.Request.ToString("#"));
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«نام راننده»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«تلفن راننده»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«واحد»"), Row.IsRequestUnitNull() ? string.Empty : AccTools.Common.GetUnitName(Row.RequestUnit));
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«تاريخ»"), DorraTia.PersianDate.GeorgianToPersian(Row.OrderDate, (AccTools.SharedData.AppConfig.Company.TarikhShamsi == false), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/"));
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«تاريخ سفارش»"), DorraTia.PersianDate.GeorgianToPersian(Row.OrderDate, (AccTools.SharedData.AppConfig.Company.TarikhShamsi == false), (AccTools.SharedData.AppConfig.Company.TarikhBaGharn == false), "/")); tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«شماره سفارش»"), Row.Number.ToString());
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«سریال»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«تاریخ حمل»"), string.Empty);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«پته»"), string.Empty);

			// Both spellings of the source placeholder are filled with Source.
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«مبدا»"), Row.Source);
			tempGenerateDocDescription = tempGenerateDocDescription.Replace(DorraTia.Language.StandardText("«مبداء»"), Row.Source);

			Row = null;

			// Description Length = 2000 Chars
			int _DocDescriptionLength = tempGenerateDocDescription.Length;
			if (_DocDescriptionLength > 2000)
				_DocDescriptionLength = 2000;
			return DorraTia.Language.StandardText(tempGenerateDocDescription.Substring(0, _DocDescriptionLength), false, AccTools.SharedData.AppConfig.Global.ChangeDigitShapes);
		}
	}

}
