/*
 * Serializable invoice holding header data, the customer, a list of Sale lines and tax and fiscal
 * fields. Sales starts as an empty list. NewSale builds a Sale tied to this invoice, SalesVat
 * totals the lines per VAT rate description, and ThingsDescSales renders one text line per sale.
 * SetIdentityData copies the current user name and company from PrincipalHelper.Identity, so it
 * has to run while that identity is set. IsCorrection and IsReceipt read DocType as two flags.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ellenia.Core.Services.Model;
    using Ellenia.Core.Services.Model.Customers;

    using Ellenia.Pawnshop.Services.Model.Events;
    using Ellenia.Pawnshop.Services.Model.Store;

    [Serializable]
    public class Invoice
    {
        /// <summary>
        /// Codes stored in Delivery.
        /// </summary>
        public const int DELIVERY_PERSONAL = 0;
        public const int DELIVERY_SHIPMENT = 1;

        /// <summary>
        /// Sales starts empty so that SalesVat and ThingsDescSales can enumerate it on a new
        /// invoice; if Sales is later set to null, both of them throw.
        /// </summary>
        public Invoice()
        {
            Sales = new List<Sale>();
        }

        public int Id { get; set; }
        public int IdCompany { get; set; }
        public string UserSymbol { get; set; }

        /// <summary>
        /// IdParent and Parent are separate properties, and setting one leaves the other unchanged.
        /// </summary>
        public int? IdParent { get; set; }

        public Invoice Parent { get; set; }

        public Number InvoiceNo { get; set; }
        
        public int? IdCustomer { get; set; }

        public int Type { get; set; }
        public int DocType { get; set; }

        public DateTime Date { get; set; }
        public DateTime PaymentDate { get; set; }

        public int Delivery { get; set; }

        /// <summary>
        /// Only DELIVERY_SHIPMENT gives the shipment text; every other value, unknown codes
        /// included, gives the personal collection text.
        /// </summary>
        public string DeliveryDesc
        {
            get { return Delivery != DELIVERY_SHIPMENT ? "Odbiór osobisty" : "Wysyłka"; }
        }

        public int PaymentForm { get; set; }
        public int PaymentFormId { get; set; }

        public string PaymentFormDesc 
        {
            // The Store prefix is needed because PaymentForm on its own names this class's int
            // property; PaymentFormId is not used here.
            get { return Store.PaymentForm.GetPaymentFormDesc(PaymentForm); }
        }

        public bool SplitPayment { get; set; }

        public string Number { get; set; }

        public string Description { get; set; }

        public decimal Total { get; set; }

        /// <summary>
        /// DocType bit 0x02 marks a correction and bit 0x01 a receipt, so 0x03 makes both true,
        /// 0x00 makes both false, and any other value such as 0x04 also makes both false.
        /// </summary>
        public bool IsCorrection { get { return DocType == 0x02 || DocType == 0x03; } }
        public bool IsReceipt { get { return DocType == 0x01 || DocType == 0x03; } }

        public decimal Correction { get; set; }
        public decimal CorrectionVat { get; set; }
        public decimal TotalVat { get; set; }

        public DateTime? RelatedDate { get; set; }
        public Number RelatedInvoiceNo { get; set; }

        public string DiscountInfo { get; set; }

        public bool Redemption { get; set; }

        private Customer _customer;
        /// <summary>
        /// Assigning a customer also copies its Id into IdCustomer, but assigning null clears only
        /// the object and leaves the previous IdCustomer in place.
        /// </summary>
        public Customer Customer
        {
            get
            {
                return _customer;
            }

            set
            {
                _customer = value;

                if(value != null)
                {
                    IdCustomer = value.Id;
                }
            }
        }

        public IList<Sale> Sales { get; set; }

        /// <summary>
        /// Groups the Sale lines by VatRateDesc and sums Vat, NetValue and GrossValue, or the
        /// AfterCorrection values when afterCorrection is true. Example: two lines at one rate with
        /// net 100 and 50 give one SaleVat with NetValue 150. Groups follow the order in which each
        /// rate first appears, and an empty Sales gives an empty list.
        /// </summary>
        public IList<SaleVat> SalesVat(bool afterCorrection = false)
        {
            return
                Sales.GroupBy(x => x.VatRateDesc, (k, v) => new SaleVat
                    {
                        VatRateDesc = k,
                        Vat = v.Sum(y => afterCorrection ? y.VatAfterCorrection : y.Vat),
                        NetValue = v.Sum(y => afterCorrection ? y.NetValueAfterCorrection : y.NetValue),
                        GrossValue = v.Sum(y => afterCorrection ? y.GrossValueAfterCorrection : y.GrossValue)
                }).ToList();
        }


        /// <summary>
        /// The new Sale receives this invoice, but this method does not add it to Sales.
        /// </summary>
        public Sale NewSale()
        {
            return new Sale(this);
        }

        /// <summary>
        /// Joins one line per sale with newlines, each showing the thing's description, its
        /// quantity text and Amount formatted N2 under the current culture, so every Sale needs a
        /// non-null Thing. An empty Sales gives an empty string.
        /// </summary>
        public string ThingsDescSales
        {
            get 
            {
                return String.Join("\n", Sales.Select((x, i) => String.Format("- {0} - {1} o łącznej wartości {2:N2} zł", x.Thing.Description, x.Thing.QuantityDescription, x.Amount)).ToArray());
            }
        }
        
        public string GTU { get; set; }
        public string OT { get; set; }

        /// <summary>
        /// Builds a new dictionary on every read, mapping each OT code to its Polish description,
        /// so a caller that changes its copy does not affect other callers.
        /// </summary>
        public static IDictionary<string, string> OTItems
        {
            get 
            {
                return new Dictionary<string, string>
                {
                    { "WSTO_EE", "Wewnątrzwspólnotowej sprzedaży towarów na odległość (WSTO). Świadczenia usług telekomunikacyjnych, nadawczych i elektronicznych (EE)" },
                    { "IED", "Wewnątrzwspólnotowej sprzedaży towarów na odległość (WSTO), lub (innej niż WSTO) dostawy towarów na rzecz podmiotu niebędącego podatnikiem (w praktyce będzie to najczęściej dostawa na terytorium państwa członkowskiego, w tym odpłatna dostawa towarów na terytorium kraju)" },
                    { "TP", "Transakcji dokonywane przez podatników, między którymi istnieją powiązania, o których mowa w art. 32 ust. 2 pkt 1 ustawy o VAT" },
                    { "TT_WNT", "Wewnątrzwspólnotowe nabycia towarów dokonywane przez drugiego w kolejności podatnika VAT w ramach transakcji trójstronnej w procedurze uproszczonej, o której mowa w dziale XII rozdział 8 ustawy o VAT" },
                    { "TT_D", "Dostawy towarów poza terytorium kraju dokonane przez drugiego w kolejności podatnika VAT w ramach transakcji trójstronnej w procedurze uproszczonej, o której mowa w dziale XII rozdział 8 ustawy o VAT" },
                    { "MR_T", "Świadczenia usług turystyki opodatkowanych na zasadach marży zgodnie z art. 119 ustawy o VAT" },
                    { "MR_UZ", "Dostawy towarów używanych, dzieł sztuki, przedmiotów kolekcjonerskich i antyków, opodatkowane na zasadach marży zgodnie z art. 120 ustawy o VAT" },
                    { "I_42", "Wewnątrzwspólnotowe dostawy towarów następujące po imporcie tych towarów w ramach procedury celnej 42 (import)" },
                    { "I_63", "Wewnątrzwspólnotowe dostawy towarów następujące po imporcie tych towarów w ramach procedury celnej 63 (import)" },
                    { "B_SPV", "Transfer bonu jednego przeznaczenia dokonanego przez podatnika działającego we własnym imieniu, opodatkowanego zgodnie z art. 8a ust. 1 ustawy o VAT" },
                    { "B_SPV DOSTAWA", "Dostawy towarów oraz świadczenie usług, których dotyczy bon jednego przeznaczenia na rzecz podatnika, który wyemitował bon na podstawie art. 8a ust. 4 ustawy o VAT" },
                    { "B_MPV PROWIZJA", "Świadczenie usług pośrednictwa oraz innych usług dotyczących transferu bonu różnego przeznaczenia, opodatkowane zgodnie z art. 8b ust. 2 ustawy o VAT" },
                };
            }
        }

        public string FiscalReceiptNo { get; set; }

        public string FiscalNip { get; set; }

        public bool FiscalNipPrinted { get; set; }

        public bool Settled { get; set; }

        /// <summary>
        /// If there is no identity, UserSymbol and IdCompany are left unchanged; if there is one,
        /// identity.Company must not be null.
        /// </summary>
        public void SetIdentityData()
        {
            var identity = PrincipalHelper.Identity;

            if (identity != null)
            {
                UserSymbol = identity.Name;
                IdCompany = identity.Company.Id;
            }
        }

        public string CorrectionReason { get; set; }
    }
}
