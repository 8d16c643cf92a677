/*
 * Holds the filter fields of a store history search screen and turns them into query criteria plus
 * a readable summary. The constructor fills the lookup dictionaries that the list controls read.
 * It adds one operation entry for each outgoing internal scheme under a shifted key, and it sets
 * the -1 "no filter" values. BuildCriterions starts from the base class list. For each field that
 * holds a value, it appends one or more ICriterion objects on fixed column names and adds a label
 * to CriterionDescription. ClearCriterions puts the filter fields back to their blank values and
 * then lets the base class clear its own state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Extensions;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using ContractKind = Ellenia.Pawnshop.Services.Model.Contracts.ContractType;
using StorePaymentForm = Ellenia.Pawnshop.Services.Model.Store.PaymentForm;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Builds on the criteria list and clear logic of PointFilterModel rather than replacing them;
    /// both overrides call the base method.
    /// </summary>
    public class StoreHistoryFilterModel : Core.Gui.Model.Common.PointFilterModel
    {
        /// <summary>
        /// Przesunięcie numerów dla kategorii operacji wydania (z wyłączeniem typu Wydania w historii)
        /// </summary>
        private const int OutSchemaShift = 1000;

        private ThingCategoryViewModel _category;
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _documentNo;
        private string _customer;
        private string _thing;
        /// <summary>
        /// Key into OperationTypes; 0 is the blank entry and means no operation filter.
        /// </summary>
        private int _operationType;
        /// <summary>
        /// Pair of contract kind and subtype, used as the key into ContractTypes.
        /// </summary>
        private ContractIdentifier _contractType;
        /// <summary>
        /// PaymentForm, Delivery and AuctionRequired use -1 as their blank value, because 0 is a
        /// real choice for them (YesNo maps 0 to "nie").
        /// </summary>
        private int _paymentForm;
        private int _delivery;
        private int _auctionRequired;
        /// <summary>
        /// 0 means no profit filter; 1 to 3 each select one sign of Profit in BuildCriterions.
        /// </summary>
        private int _profitOrLost;
        private int _thingType;
        private int _idMark;
        private string _additionalInfo;
        private MultiCheckViewModel _thingParameters;

        public StoreHistoryFilterModel()
        {
            // Resolved only to read the scheme list below; it is not kept in a field.
            var configurationService = ServiceLocator.GetService<IConfigurationService>();
           
            // These start at -1 so that BuildCriterions adds no payment, delivery or auction
            // criterion until a value is chosen.
            PaymentForm = -1;
            Delivery = -1;
            AuctionRequired = -1;

            // Keys 1 to 5 are the fixed operation choices that the switch in BuildCriterions
            // decodes. The leading spaces in some labels set them in from their group label.
            OperationTypes = new Dictionary<int, string>
                             {
                                {0, ""}, 
                                {1, "Sprzedaż"}, 
                                {2, "   Sprzedaż VAT"}, 
                                {3, "   Sprzedaż VAT marża"}, 
                                {4, "   Sprzedaż VAT odwr. obciążenie"}, 
                                {5, "Wydanie"}, 
                             };

            // Only outgoing schemes become extra operation types; the others are skipped.
            foreach (var scheme in configurationService.GetInternalsSchemes(Global.IdCompany))
            {
                if (scheme.IsOut)
                {
                    // The key is the scheme id plus OutSchemaShift. For example, scheme 7 gets key
                    // 1007, which BuildCriterions sees as above the shift and turns back into
                    // IdSchema 7. With positive scheme ids these keys stay clear of the fixed keys
                    // 0 to 5.
                    OperationTypes.Add(OutSchemaShift + scheme.Id, "  " + scheme.Name);
                }
            }

            // Subtype 0 entries are the group labels for each kind. BuildCriterions looks up the
            // label for (kind, 0) when it writes the summary, so each kind offered here needs a
            // subtype 0 entry.
            ContractTypes = new Dictionary<ContractIdentifier, string>
                             {
                                 {new ContractIdentifier(ContractKind.Unknown, 0), ""}, 
                                 {new ContractIdentifier(ContractKind.Loan, 0), "Umowa pożyczki"}, 
                                 {new ContractIdentifier(ContractKind.Loan, 1), "   Przewłaszczeniowa"}, 
                                 {new ContractIdentifier(ContractKind.Loan, 2), "   Poręczeniowa"}, 
                                 {new ContractIdentifier(ContractKind.Loan, 3), "   Wekslowa"}, 
                                 {new ContractIdentifier(ContractKind.Loan, 4), "   Ratalna"}, 
                                 {new ContractIdentifier(ContractKind.Purchase, 0), "Umowa kupna-sprzedaży"}, 
                                 {new ContractIdentifier(ContractKind.Purchase, 1), "   Standardowa"}, 
                                 {new ContractIdentifier(ContractKind.Purchase, 2), "   Z prawem odkupu"}, 
                                 {new ContractIdentifier(ContractKind.Purchase, 3), "   Przedwstępna"}, 
                                 {new ContractIdentifier(ContractKind.Purchase, 4), "   Z rezerwacją"}, 
                                 {new ContractIdentifier(ContractKind.Internal, 0), "Przyjęcie towaru"}, 
                                 {new ContractIdentifier(ContractKind.Internal, 1), "   Towary nowe"}, 
                                 {new ContractIdentifier(ContractKind.Internal, 2), "   Towary używane"}, 
                            };

            // Each thing parameter becomes a tuple of its id and its description given twice;
            // ClearCriterions rebuilds the same list.
            ThingParameters =
                new MultiCheckViewModel(
                    Global.ThingParameters.Select(x => new Tuple<int, string, string>(x.Id, x.Description, x.Description))
                          .ToList(), null);
        }

        public IList<ThingCategoryViewModel> ThingCategories
        {
            // Index 1 of the global category tree; BuildCriterions searches this list by Id for
            // the category label.
            get { return Global.ThingCategoriesTree[1]; }
        }

        public ThingCategoryViewModel Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value, () => Category); }
        }

        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, () => FromDate); }
        }
        
        public DateTime? ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value, () => ToDate); }
        }

        public string DocumentNo
        {
            get { return _documentNo; }
            set { SetProperty(ref _documentNo, value, () => DocumentNo); }
        }
        
        public string Customer
        {
            get { return _customer; }
            set { SetProperty(ref _customer, value, () => Customer); }
        }

        public string Thing
        {
            get { return _thing; }
            set { SetProperty(ref _thing, value, () => Thing); }
        }

        public int OperationType
        {
            get { return _operationType; }
            set { SetProperty(ref _operationType, value, () => OperationType); }
        }

        public ContractIdentifier ContractType
        {
            get { return _contractType; }
            set { SetProperty(ref _contractType, value, () => ContractType); }
        }
        
        public int PaymentForm
        {
            get { return _paymentForm; }
            set { SetProperty(ref _paymentForm, value, () => PaymentForm); }
        }

        public int Delivery
        {
            get { return _delivery; }
            set { SetProperty(ref _delivery, value, () => Delivery); }
        }

        public int AuctionRequired
        {
            get { return _auctionRequired; }
            set { SetProperty(ref _auctionRequired, value, () => AuctionRequired); }
        }

        public IDictionary<ContractIdentifier, string> ContractTypes { get; set; }
        
        public IDictionary<int, string> OperationTypes { get; set; }

        public int ProfitOrLost
        {
            get { return _profitOrLost; }
            set { SetProperty(ref _profitOrLost, value, () => ProfitOrLost); }
        }
        /// <summary>
        /// Built anew on every read, so each caller gets a fresh dictionary. BuildCriterions
        /// indexes it with ProfitOrLost for the summary.
        /// </summary>
        public IDictionary<int, string> ProfitOrLostItems
        {
            get
            {
                return new Dictionary<int, string>
                           {
                                {0, "" }, 
                                {1, "sprzedane z zyskiem" }, 
                                {2, "sprzedane po kosztach" }, 
                                {3, "sprzedane ze stratą" }, 
                           };
            }
        }
        /// <summary>
        /// Keys 1 and 2 are passed straight to the ThingType column; 0 is the blank entry.
        /// </summary>
        public IDictionary<int, string> ThingTypes
        {
            get
            {
                return new Dictionary<int, string>
                    {
                        {0, ""}, 
                        {1, "Nowy"}, 
                        {2, "Używany"}, 
                    };
            }
        }
        /// <summary>
        /// -1 is the blank entry, which lets AuctionRequired tell "no filter" apart from "nie" (0).
        /// </summary>
        public IDictionary<int, string> YesNo
        {
            get
            {
                return new Dictionary<int, string>
                    {
                        {-1, ""}, 
                        {0, "nie"}, 
                        {1, "tak"}, 
                    };
            }
        }
        public IDictionary<int, string> PaymentForms
        {
            get { return StorePaymentForm.PaymentForms.WithEmpty(); }
        }
        public IDictionary<int, string> DeliveryKinds
        {
            get { return Global.DeliveryKinds.WithEmpty(); }
        }
        public int ThingType
        {
            get { return _thingType; }
            set { SetProperty(ref _thingType, value, () => ThingType); }
        }
        public IList<ThingMark> ThingAdditionalMarks
        {
            get { return Global.ThingMarks; }
        }
        public int IdMark
        {
            get { return _idMark; }
            set { SetProperty(ref _idMark, value, () => IdMark); }
        }
        public string AdditionalInfo
        {
            get { return _additionalInfo; }
            set { SetProperty(ref _additionalInfo, value, () => AdditionalInfo); }
        }

        public MultiCheckViewModel ThingParameters
        {
            get { return _thingParameters; }
            set { SetProperty(ref _thingParameters, value, () => ThingParameters); }
        }

        /// <summary>
        /// Every active field adds its criteria to the same list returned by the base method. Each
        /// summary part is appended to CriterionDescription behind two spaces.
        /// </summary>
        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            // The same number is matched against both DocumentNo and ContractNo, so a row passes
            // if either one matches.
            if (!string.IsNullOrWhiteSpace(DocumentNo))
            {
                criterions.Add(
                    Core.Services.Model.Criteria.Expression.Or(
                        DocNumberCriterion("DocumentNo", DocumentNo),
                        DocNumberCriterion("ContractNo", DocumentNo)));

                CriterionDescription += string.Format("  Numer faktury/umowy: {0}", DocumentNo);
            }

            // Keys above OutSchemaShift are outgoing schemes, and keys 1 to 5 are the fixed
            // choices. The summary lookup needs OperationType to be a key of OperationTypes,
            // otherwise the indexer throws KeyNotFoundException.
            if (OperationType > 0)
            {
                if (OperationType > OutSchemaShift)
                {
                    // Scheme rows are those with no invoice and with IdSchema equal to the key
                    // minus the shift; for example, 1003 gives IdSchema 3.
                    criterions.Add(Expression.IsNull("IdInvoice"));
                    criterions.Add(Expression.Eq("IdSchema", OperationType - OutSchemaShift));
                }
                else
                {
                    switch (OperationType)
                    {
                        case 1:
                            // Choice 1 takes every invoiced row. Choices 2 to 4 each select one
                            // SaleType: 2 maps to SaleType 1, 3 to 0, and 4 to 2.
                            criterions.Add(Expression.IsNotNull("IdInvoice"));
                            break;
                        case 2:
                            criterions.Add(Expression.Eq("SaleType", 1));
                            break;
                        case 3:
                            criterions.Add(Expression.Eq("SaleType", 0));
                            break;
                        case 4:
                            criterions.Add(Expression.Eq("SaleType", 2));
                            break;
                        case 5:
                            // Choice 5 takes every row without an invoice, and that includes the
                            // rows of any outgoing scheme.
                            criterions.Add(Expression.IsNull("IdInvoice"));
                            break;
                    }
                }
                
                CriterionDescription += string.Format("  Typ operacji: {0}", OperationTypes[OperationType]);
            }

            // Subtype 0 filters the whole kind, while a non-zero subtype adds a second equality.
            // For example, (Loan, 2) yields ContractType = (int)Loan and ContractSubType = 2. Its
            // summary shows the Loan group label, " -", and then the subtype label.
            if (ContractType.ContractType != ContractKind.Unknown)
            {
                criterions.Add(Expression.Eq("ContractType", (int) ContractType.ContractType));
                // The group label is found through subtype 0, whatever subtype is selected.
                CriterionDescription += "  Rodzaj nabycia: " + ContractTypes[new ContractIdentifier(ContractType.ContractType, 0)];
                if (ContractType.SubType != 0)
                {
                    criterions.Add(Expression.Eq("ContractSubType", ContractType.SubType));
                    CriterionDescription += " -" + ContractTypes[ContractType];
                }
            }

            if (FromDate.HasValue)
            {
                // The lower bound is inclusive and uses FromDate as given, including its time
                // part.
                criterions.Add(Expression.Ge("SaleDate", FromDate.Value));
                CriterionDescription += string.Format("  Od daty: {0}", FromDate.Value.ToShortDateString());
            }
            
            if (ToDate.HasValue)
            {
                // The upper bound is exclusive and set one day later, so the whole ToDate day
                // counts. A ToDate of the 10th at midnight matches sales up to, but not including,
                // midnight of the 11th.
                criterions.Add(Expression.Lt("SaleDate", ToDate.Value.AddDays(1)));
                CriterionDescription += string.Format("  Do daty: {0}", ToDate.Value.ToShortDateString());
            }

            if (Category != null && Category.Id > 0)
            {
                // Keeps rows whose category is the chosen one or whose category parent is the
                // chosen one, so a parent category also brings in its direct children.
                criterions.Add(Expression.Or(Expression.Eq("Category", Category.Id), (Expression.Eq("CategoryParent", Category.Id))));
                // The label comes from ThingCategories; if the category is not in that list, the
                // summary gets an empty label.
                CriterionDescription += string.Format("  Kategoria: {0}", ThingCategories.Where(x => x.Id == Category.Id).Select(x => x.FullDescription).FirstOrDefault());
            }
            
            if (!string.IsNullOrWhiteSpace(Thing))
            {
                // The text is MultiLike-matched against Description, MoreDescription, Identifier
                // and Barcode, and a hit on any one of them keeps the row.
                criterions.Add(Expression.Or(Expression.MultiLike("Description", Thing), Expression.Or(Expression.MultiLike("MoreDescription", Thing), Expression.Or(Expression.MultiLike("Identifier", Thing), Expression.MultiLike("Barcode", Thing)))));
                CriterionDescription += string.Format("  Opis rzeczy: {0}", Thing);
            }
            
            if (!string.IsNullOrWhiteSpace(Customer))
            {
                criterions.Add(Expression.MultiLike("Customer2", Customer));
                CriterionDescription += string.Format("  Nabywca: {0}", Customer);
            }

            if (ProfitOrLost > 0)
            {
                // Every profit choice first limits rows to those with a positive SaleTotalValue
                // and then compares Profit with zero.
                criterions.Add(Expression.Gt("SaleTotalValue", 0m));

                if (ProfitOrLost == 1)
                {
                    criterions.Add(Expression.Gt("Profit", 0m));
                }
                else if (ProfitOrLost == 2)
                {
                    criterions.Add(Expression.Eq("Profit", 0m));
                }
                else if (ProfitOrLost == 3)
                {
                    criterions.Add(Expression.Lt("Profit", 0m));
                }

                CriterionDescription += string.Format("  Zysk/strata: {0}", ProfitOrLostItems[ProfitOrLost]);
            }

            if (ThingType > 0)
            {
                criterions.Add(Expression.Eq("ThingType", ThingType));
                CriterionDescription += string.Format("  Rodzaj towaru: {0}", ThingTypes[ThingType]);
            }
            
            if (IdMark > 0)
            {
                criterions.Add(Expression.Eq("IdMark", IdMark));
                // The null-conditional leaves the label empty when no mark in ThingAdditionalMarks
                // has this id.
                CriterionDescription += string.Format("  Dodatkowe oznaczenie: {0}", ThingAdditionalMarks.FirstOrDefault(x => x.Id == IdMark)?.Description);
            }

            // This check uses IsNullOrEmpty, so unlike the other text fields a whitespace-only
            // value still adds a criterion.
            if (!string.IsNullOrEmpty(AdditionalInfo))
            {
                criterions.Add(Expression.MultiLike("AdditionalInfo", AdditionalInfo));
                CriterionDescription += string.Format("  Dodatkowe informacje: {0}", AdditionalInfo);
            }
            
            if (PaymentForm != -1)
            {
                // Any value other than -1 is compared directly, 0 included.
                criterions.Add(Expression.Eq("PaymentForm", PaymentForm));
                CriterionDescription += string.Format("  Forma płatności: {0}", PaymentForms[PaymentForm]);
            }

            if (Delivery != -1)
            {
                criterions.Add(Expression.Eq("Delivery", Delivery));
                CriterionDescription += string.Format("  Dostawa: {0}", DeliveryKinds[Delivery]);
            }

            if (ThingParameters.SelectedItems.Any())
            {
                // Each selected parameter id is wrapped in semicolons and the ids are joined with
                // ";|;". For example, ids 3 and 7 give ";3;|;7;" and a single id 3 gives ";3;".
                criterions.Add(
                    Expression.MultiLike(
                        "Parameters",
                        string.Concat(";", string.Join(";|;", ThingParameters.SelectedItems.Select(x => x.Id)), ";")));
                // Display supplies the summary text for the ticked parameters.
                CriterionDescription += string.Format(
                    "  Parametry towaru: {0}",
                    ThingParameters.Display);
            }

            if (AuctionRequired != -1)
            {
                // 1 keeps rows with LoanAmount above 500. 0 keeps all other rows, including those
                // with no LoanAmount at all, so the two choices split every row between them.
                if (AuctionRequired == 1)
                {
                    criterions.Add(Expression.Gt("LoanAmount", (decimal)500));
                }
                else
                {
                    criterions.Add(Expression.Or(Expression.IsNull("LoanAmount"), Expression.Le("LoanAmount", (decimal)500)));
                }
                // YesNo turns the 0 or 1 choice into its summary label.
                CriterionDescription += string.Format("  Wymagana aukcja: {0}", YesNo[AuctionRequired]);
            }
              
            return criterions;
        }

        public override void ClearCriterions()
        {
            // Sets the filter fields back to the values BuildCriterions treats as no filter: 0 or
            // null for most of them, and -1 for PaymentForm, Delivery and AuctionRequired.
            OperationType = 0;
            Category = null;
            FromDate = null;
            ToDate = null;
            Customer = null;
            DocumentNo = null;
            Thing = null;
            // Takes the first key the dictionary enumerates, which is the blank Unknown entry when
            // enumeration follows insertion order.
            ContractType = ContractTypes.First().Key;
            IdMark = 0;
            ThingType = 0;
            AdditionalInfo = null;
            PaymentForm = -1;
            Delivery = -1;
            // A fresh MultiCheckViewModel drops all ticked parameters by replacing the instance
            // rather than changing the existing one.
            ThingParameters = new MultiCheckViewModel(
                Global.ThingParameters.Select(x => new Tuple<int, string, string>(x.Id, x.Description, x.Description))
                    .ToList(), null);
            AuctionRequired = -1;

            // The base class clears its own criteria after this class has reset its fields.
            base.ClearCriterions();
        }

        /// <summary>
        /// Used as a dictionary key. Default struct equality compares both ContractType and
        /// SubType, so a newly built pair with the same values finds the matching entry.
        /// </summary>
        public struct ContractIdentifier
        {
            /// <summary>
            /// The call to this() sets every field to its default before the auto-properties are
            /// assigned in the constructor body.
            /// </summary>
            public ContractIdentifier(ContractType contractType, int subType) : this()
            {
                ContractType = contractType;
                SubType = subType;
            }

            public ContractType ContractType { get; set; }
            public int SubType { get; set; }
        }
    }
}
