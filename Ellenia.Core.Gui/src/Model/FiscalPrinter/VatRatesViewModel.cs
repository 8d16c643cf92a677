/*
 * A dialog for editing the printer's VAT rates A to G. Show turns each old rate into a row with a
 * letter, the old value as text, and an editable new value. Each row keeps its number and its text
 * in step, with null shown as empty and −1 shown as "zw". GetVatRates reads the new value back by
 * letter into a VatRates object.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.FiscalPrinter;

namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    public class VatRatesViewModel : DialogModel
    {
        public VatRatesViewModel()
            : base(new VatRatesView())
        { }

        public bool Show(IList<decimal?> oldVatRates, string description)
        {
            Description = description;
            // The letters are matched by position: the first rate gets "A", the second "B", and so
            // on.
            var symbols = new[] { "A", "B", "C", "D", "E", "F", "G" };
            VatRates = oldVatRates.Select((x, i) => new VatRateViewModel
            {
                Symbol = symbols[i],
                OldValue = x.HasValue 
                    ? x.Value < 0 ? "zw" : x.Value.ToString("N2")
                    : null,
                NewValue = x
            })
                .ToList();

            return Show();
        }

        public IList<VatRateViewModel> VatRates { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Requires rows for all seven letters, since GetRate uses First for each one.
        /// </summary>
        public VatRates GetVatRates()
        {
            var result = new VatRates
            {
                Vat_A = GetRate("A"),
                Vat_B = GetRate("B"),
                Vat_C = GetRate("C"),
                Vat_D = GetRate("D"),
                Vat_E = GetRate("E"),
                Vat_F = GetRate("F"),
                Vat_G = GetRate("G"),
            };
            return result;
        }

        private decimal? GetRate(string symbol)
        {
            return VatRates.Where(x => x.Symbol == symbol).Select(x => x.NewValue).First();
        } 
    }

    public class VatRateViewModel : ViewModel
    {
        public string Symbol { get; set; }
        public string OldValue { get; set; }
        private decimal? _newValue;
        public decimal? NewValue
        {
            get { return _newValue; }
            set
            {
                // The number is stored and then converted to text, and the text setter parses it
                // back. So −5 becomes "zw" and then −1, and 23.456 becomes "23.46" and then 23.46.
                _newValue = value;
                if (!_newValue.HasValue)
                    NewValueText = null;
                else if (_newValue.Value < 0)
                    NewValueText = "zw";
                else
                    NewValueText = _newValue.Value.ToString("N2");
            }
        }

        private string _newValueText;
        public string NewValueText
        {
            get { return _newValueText; }
            set
            {
                // The reverse conversion: empty text gives null and "zw" in any case gives −1.
                // Text that parses in the current culture gives that number, and anything else,
                // such as "abc", gives null.
                SetProperty(ref _newValueText, value, () => NewValueText);
                if (string.IsNullOrEmpty(_newValueText))
                    _newValue = null;
                else if (_newValueText.ToLower() == "zw")
                    _newValue = -1;
                else
                {
                    decimal res;
                    if (decimal.TryParse(_newValueText, out res))
                        _newValue = res;
                    else
                        _newValue = null;
                }
            }
        }
    }
}
