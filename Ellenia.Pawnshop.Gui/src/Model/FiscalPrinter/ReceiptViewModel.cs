/*
 * Collects one sale line (name, quantity, price and VAT rate) in ReceiptView. Show turns the
 * printer's VAT rates into the offered choices and preselects the first one, while Value follows
 * Price and Quantity for display.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
  using System.Collections.Generic;
  using Ellenia.Core.Gui.FiscalPrinter;
  using Ellenia.Core.Gui.Model.Base;
  using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
  using Expression = System.Linq.Expressions.Expression;
  using System.Linq;

  public class ReceiptViewModel : DialogModel
  {
    private string _name;
    private int _quantity;
    private decimal _vat;
    private decimal _price;

    public ReceiptViewModel()
      : base(new ReceiptView())
    {
    }

    protected override bool OnValidate(int page)
    {
      Validate(() => Name, x => string.IsNullOrWhiteSpace(x), "Nazwa towaru nie może być pusta");
      // A blank name, a quantity or price of zero or less each get their own message.
      Validate(() => Quantity, x => x <= 0, "Ilość musi być większa od 0");
      Validate(() => Price, x => x <= 0, "Cena musi być większa od 0");

      return base.OnValidate(page);
    }

    public IDictionary<string, decimal?> VatRates { get; set; }

    public bool Show(VatRates vatRates)
    {
      Quantity = 1;
      // Keeps only set, distinct rates; -1 is labelled "zw" and the others by their integer part,
      // so 23.00 shows as "23" and 8.5 as "8".
      VatRates = vatRates.ToList(7).Where(x => x.HasValue).Distinct().ToDictionary(k => k == -1 ? "zw" : ((int)k.Value).ToString(), v => v);
      // With no rates left the dictionary is empty, FirstOrDefault yields null, and Vat falls back
      // to 0.
      Vat = VatRates.Select(x => x.Value).FirstOrDefault() ?? 0;

      return Show();
    }

    public string Name
    {
      get { return _name; }
      set { SetProperty(ref _name, value, () => Name); }
    }

    public int Quantity
    {
      get { return _quantity; }
      set
      {
        SetProperty(ref _quantity, value, () => Quantity);
        OnPropertyChanged(() => Value);
      }
    }

    public decimal Vat
    {
      get { return _vat; }
      set
      {
        SetProperty(ref _vat, value, () => Vat);
        OnPropertyChanged(() => Value);
      }
    }

    public decimal Price
    {
      get { return _price; }
      set
      {
        SetProperty(ref _price, value, () => Price);
        OnPropertyChanged(() => Value);
      }
    }

    /// <summary>
    /// For example 3 × 12.50 = 37.50; the VAT rate is not applied here.
    /// </summary>
    public decimal Value => Price * Quantity;
  }
}
