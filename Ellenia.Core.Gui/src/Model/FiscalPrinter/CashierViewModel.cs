/*
 * Dialog model that edits a cashier name and a point number. Show(ref, ref) loads both properties
 * from the caller and runs the dialog. When the dialog returns true, the edited values are copied
 * back. OnValidate rejects a blank value in either field before base validation runs.
 */
namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.View.FiscalPrinter;

    public class CashierViewModel : DialogModel
    {
        #region Fields

        private string _cashier;
        private string _pointNo;

        #endregion Fields

        #region Constructors

        public CashierViewModel()
            : base(new CashierView())
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// When the inherited parameterless Show returns false, this returns false and both ref
        /// arguments keep the values they came in with.
        /// </summary>
        public bool Show(ref string cashier, ref string pointNo)
        {
            this.Cashier = cashier;
            this.PointNo = pointNo;
            if (this.Show())
            {
                cashier = this.Cashier;
                pointNo = this.PointNo;
                return true;
            }
            return false;
        }

        protected override bool OnValidate(int page)
        {
            // Both checks use IsNullOrWhiteSpace, so a value made only of spaces also fails. The
            // method returns whatever base.OnValidate reports.
            this.Validate(() => this.Cashier, x => string.IsNullOrWhiteSpace(x), "Nazwa kasjera nie może być pusta");
            this.Validate(() => this.PointNo, x => string.IsNullOrWhiteSpace(x), "Numer kasy nie może być pusty");
            return base.OnValidate(page);
        }
        #endregion Methods

        #region Properties

        public string Cashier
        {
            get { return this._cashier; }
            set { this.SetProperty(ref this._cashier, value, () => this.Cashier); }
        }

        public string PointNo
        {
            get { return this._pointNo; }
            set { this.SetProperty(ref this._pointNo, value, () => this.PointNo); }
        }
        #endregion Properties
    }
}
