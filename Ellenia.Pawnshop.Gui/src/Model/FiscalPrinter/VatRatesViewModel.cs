/*
 * Shows old and new VAT rates under symbols A–G in VatRatesView and turns the edited values back
 * into a VatRates object.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
  using System.Collections.Generic;
  using System.Linq;
  using Ellenia.Core.Gui.FiscalPrinter;
  using Ellenia.Core.Gui.Model.Base;
  using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
  using Expression = System.Linq.Expressions.Expression;

  public class VatRatesViewModel : DialogModel
  {
    private bool _saveGPtu;

    public VatRatesViewModel()
      : base(new VatRatesView())
    {
    }

    public bool Show(IList<decimal?> oldVatRates, string description)
    {
      Description = description;

      string[] symbols = { "A", "B", "C", "D", "E", "F", "G" };
      // Rates map to symbols by position. The last one, G, is read-only and defaults to -1 when
      // unset, the value OldValue would show as "zw". OldValue is null when unset, "zw" when
      // negative, and otherwise two decimals.
      VatRates = oldVatRates.Select((x, i) => new VatRateViewModel
      {
        ReadOnly = i == symbols.Length - 1,
        Symbol = symbols[i],
        OldValue = x.HasValue ? (x.Value < 0 ? "zw" : x.Value.ToString("N2")) : null,
        NewValue = !x.HasValue && i == symbols.Length - 1 ? -1 : x
      }).ToList();

      return Show();
    }

    private decimal? GetRate(string symbol)
    {
      // First throws when a symbol is missing, so GetVatRates needs Show to have received all
      // seven rates.
      return VatRates.Where(x => x.Symbol == symbol).Select(x => x.NewValue).First();
    }

    public IList<VatRateViewModel> VatRates { get; set; }

    public bool SaveGPtu
    {
      get { return _saveGPtu; }
      set { SetProperty(ref _saveGPtu, value, () => SaveGPtu); }
    }

    public string Description { get; set; }

    public VatRates GetVatRates()
    {
      return new VatRates
      {
        Vat_A = GetRate("A"),
        Vat_B = GetRate("B"),
        Vat_C = GetRate("C"),
        Vat_D = GetRate("D"),
        Vat_E = GetRate("E"),
        Vat_F = GetRate("F"),
        Vat_G = GetRate("G")
      };
    }
  }
}
