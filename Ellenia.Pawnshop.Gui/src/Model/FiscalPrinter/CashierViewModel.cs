/*
 * Collects a cashier name and point number in a dialog backed by CashierView and hands them back
 * through the ref parameters. Callers pass the current values in, and those values are overwritten
 * only when the dialog's Show returns true.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
  using Ellenia.Core.Gui.Model.Base;
  using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
  using Expression = System.Linq.Expressions.Expression;

  public class CashierViewModel : DialogModel
  {
    private string _cashier;
    private string _pointNo;

    public CashierViewModel()
      : base(new CashierView())
    {
    }

    /// <summary>
    /// Seeds the bound properties from the caller's values so the dialog opens prefilled; on cancel
    /// the ref arguments keep what they already held.
    /// </summary>
    public bool Show(ref string cashier, ref string pointNo)
    {
      Cashier = cashier;
      PointNo = pointNo;

      if (Show())
      {
        cashier = Cashier;
        pointNo = PointNo;
        return true;
      }

      return false;
    }

    protected override bool OnValidate(int page)
    {
      Validate(() => Cashier, x => string.IsNullOrWhiteSpace(x), "Nazwa kasjera nie może być pusta");
      Validate(() => PointNo, x => string.IsNullOrWhiteSpace(x), "Numer kasy nie może być pusty");

      return base.OnValidate(page);
    }


    public string Cashier
    {
      get { return _cashier; }
      set { SetProperty(ref _cashier, value, () => Cashier); }
    }

    public string PointNo
    {
      get { return _pointNo; }
      set { SetProperty(ref _pointNo, value, () => PointNo); }
    }
  }
}
