/*
 * Checks the code dictionaries that view-code classes build for document templates. Each
 * GetItemCodes call maps prefixed code names to values taken from one contract, store receipt line
 * or expense document.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Xunit;

namespace Ellenia.Pawnshop.Services.Model.Tests
{
    public class PurchaseViewCodesTests
    {
        [Fact]
        public void GivesTheContractValuesUnderPrefixedKeys()
        {
            var contract = new PurchasePrintView { ContractNo = new Number("", 2024, 7), Amount = 500, ProfitNet = 10, ProfitVat = 2.3m };

            var codes = new PurchaseViewCodes().GetItemCodes(contract);

            // The number comes back equal to the contract's own Number value, not as formatted
            // text.
            Assert.Equal(contract.ContractNo, codes["um_nr_umowy"]);
            Assert.Equal(500m, codes["um_kwota"]);
            Assert.Equal(10m, codes["um_prowizja_net"]);
            Assert.Equal(2.3m, codes["um_prowizja_vat"]);
            // um_prowizja is the gross profit: 10 net + 2.3 VAT = 12.3.
            Assert.Equal(12.3m, codes["um_prowizja"]);
        }

        [Fact]
        public void AStoreReceiptLineIsWorthItsPriceTimesItsQuantity()
        {
            var line = new StoreReceiptItem { Quantity = 2, Thing = new Thing { Price = 150, AlienationValue = 100 } };

            var codes = new StoreReceiptItemCodes(new Settings(), new List<ThingCategory>(), new List<ThingMark>(), new List<ThingParameter>()).GetItemCodes(line);

            // The line value is price times quantity, 150 × 2 = 300; the purchase value uses
            // AlienationValue instead, 100 × 2 = 200.
            Assert.Equal(300m, codes["przed_wartosc"]);
            Assert.Equal(200m, codes["przed_wartosc_zak"]);
        }

        [Fact]
        public void AnExpenseDocumentGivesItsAmountInWordsInTheRightCase()
        {
            var codes = new ExpenseCodes().GetItemCodes(new Expense { Amount = 112 });
            // Trim removes whitespace around the words; the currency word takes the grammatical
            // case that Polish requires after the number.
            Assert.Equal("sto dwanaście złotych", codes["rozch_kwota_slownie"].ToString().Trim());

            codes = new ExpenseCodes().GetItemCodes(new Expense { Amount = 12000 });
            // For 12000 only the start is checked, where the thousands word takes the plural form
            // used after twelve.
            Assert.StartsWith("dwanaście tysięcy ", codes["rozch_kwota_slownie"].ToString());
        }
    }
}
