/*
 * Turns a report number into the list of NHibernate criteria that selects the report's rows.
 * BuildCriterions holds the _sync lock, takes the general filter's criteria, and then either
 * narrows them for the chosen report or clears them and rebuilds the list. The rebuilt lists are
 * made from the company or the selected points, the period, and fixed values. The
 * Add...InventoryCriterions helpers share one state-at-a-date pattern: rows that came in before
 * the midnight after ToDate (or today), minus rows that went out by then, plus a contract or type
 * restriction. Each helper then calls StateOnlyCritrionDescription. The description returned to
 * the caller is read only after all of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Gui.Common.Model.Catalog;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Gui.Model.UI;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using System.Windows.Input;

namespace Ellenia.Pawnshop.Gui.Model
{
    // The report-specific criteria of AccountingFilterModel, for the registers of RegistryType.
    // Left out of the build: RegistryType, LoanStatusType, RefundStatusType and the namespaces
    // Ellenia.Pawnshop.Gui.Common.Model.Catalog and Ellenia.Core.Gui.Model.UI are defined nowhere
    // in this program.
    public partial class AccountingFilterModel
    {
        /// <summary>
        /// Holding _sync for the whole build keeps the dates and the description read here from one
        /// state of the filter. An id that matches no case returns the general criteria unchanged.
        /// </summary>
        public IList<ICriterion> BuildCriterions(int reportId, out string filterDescription)
        {
            lock (_sync)
            {
                // Cases that only Add keep these general criteria. Cases that call Clear, directly
                // or through a helper, replace them entirely.
                IList<ICriterion> criterions = this.BuildCriterions();

                switch (reportId)
                {
                    #region Registry

                    // The summary and detail registers of cash orders both select Type 1. The
                    // grouped cases below pair registers in the same way, each pair with its own
                    // Type value.
                    case (int)RegistryType.CashOrder:
                    case (int)RegistryType.CashOrderDetail:
                        criterions.Add(Expression.Eq("Type", 1));
                        break;
                    // Leaves out orders paid by transfer and keeps Type 1, so only non-transfer
                    // orders of that type remain.
                    case (int)RegistryType.InventoryPayTicket:
                        criterions.Add(Expression.Not(Expression.Eq("PaymentForm", (int)PaymentForm.Transfer)));
                        criterions.Add(Expression.Eq("Type", 1));
                        break;

                    case (int)RegistryType.CashOrderInc:
                    case (int)RegistryType.CashOrderIncDetail:
                        criterions.Add(Expression.Eq("Type", 2));
                        break;

                    case (int)RegistryType.BankOrderInc:
                    case (int)RegistryType.BankOrderIncDetail:
                        criterions.Add(Expression.Eq("Type", 3));
                        break;

                    case (int)RegistryType.BankOrderOut:
                    case (int)RegistryType.BankOrderOutDetail:
                        criterions.Add(Expression.Eq("Type", 4));
                        break;
                    // Drops the general criteria and applies the period to AlienationDate instead
                    // of Date, limited to the company's loan contracts.
                    case (int)RegistryType.InventoryAlienation:
                        criterions.Clear();
                        AddCompanyPointCriterion(criterions);
                        this.AddPeriodCriterion(criterions, "AlienationDate");
                        criterions.Add(Expression.Eq("ContractType", (int)ContractType.Loan));
                        break;
                    // The loan-inventory helper clears the list itself, so anything the general
                    // filter added is discarded.
                    case (int)RegistryType.Transfer:
                        {
                            AddLoanInventoryCriterions(criterions, LoanType.Commission);
                            break;
                        }
                    // Uses the same selection as Transfer, but the alienation flag keeps items
                    // alienated by the state date instead of items not yet alienated.
                    case (int)RegistryType.TransferAlienation:
                        {
                            AddLoanInventoryCriterions(criterions, LoanType.Commission, true);
                            break;
                        }
                    case (int)RegistryType.Redemption:
                        {
                            AddLoanInventoryCriterions(criterions, LoanType.Redemption);
                            break;
                        }
                    case (int)RegistryType.RepairTicket:
                        {
                            AddLoanInventoryCriterions(criterions, LoanType.Repair);
                            break;
                        }
                    case (int)RegistryType.WholeSalesTicket:
                        {
                            AddLoanInventoryCriterions(criterions, LoanType.WholeSale);
                            break;
                        }
                    // These three registers rebuild the list from scratch. The period applies to
                    // Date for ordinary rows and to StatusDate for refund rows, and each bound is
                    // added only when its date is set.
                    case (int)RegistryType.Pawn:
                    case (int)RegistryType.HireTicket:
                    case (int)RegistryType.BuyTicket:
                        {
                            criterions.Clear();

                            AddCompanyPointCriterion(criterions);

                            if (this.FromDate.HasValue)
                            {
                                // With FromDate on day D, a non-refund row dated the day before D
                                // is left out. A refund row whose StatusDate is D is kept whatever
                                // its Date.
                                criterions.Add
                                (
                                    Expression.Or(Expression.And(Expression.Not(Expression.Eq("Type", (int)LoanStatusType.Refund)),
                                        Expression.Ge("Date", FromDate.Value)),
                                        Expression.And(Expression.Eq("Type", (int)LoanStatusType.Refund),
                                        Expression.Ge("StatusDate", FromDate.Value)))
                                );
                            }

                            if (this.ToDate.HasValue)
                            {
                                // The upper bound is exclusive at the midnight after ToDate. With
                                // ToDate on day D, a row at 23:59 on D is kept and one at 00:00 on
                                // the next day is not.
                                criterions.Add
                                (
                                    Expression.Or(Expression.And(Expression.Not(Expression.Eq("Type", (int)LoanStatusType.Refund)),
                                        Expression.Lt("Date", ToDate.Value.AddDays(1d))),
                                        Expression.And(Expression.Eq("Type", (int)LoanStatusType.Refund),
                                        Expression.Lt("StatusDate", ToDate.Value.AddDays(1d))))
                                );
                            }

                            // Refund rows stay only when their Status is the alienation status;
                            // rows of every other Type pass this test.
                            criterions.Add
                                (Expression.Or(Expression.Not(Expression.Eq("Type", (int)LoanStatusType.Refund)),
                                 Expression.Eq("Status", (int)RefundStatusType.Alienation)));

                            // Every register in this group except Pawn also needs an Amount
                            // strictly above 1000, so an amount of exactly 1000 is left out.
                            if (reportId != (int)RegistryType.Pawn)
                                criterions.Add
                                    (Expression.Gt("Amount", 1000M));

                            break;
                        }

                    #endregion

                    // The income/expense and exchange registers keep the general criteria and
                    // narrow them by Type only.
                    case (int)RegistryType.IncExpDetail:
                        {
                            criterions.Add(Expression.Eq("Type", 1));
                            break;
                        }
                    case (int)RegistryType.IncExp:
                        {
                            criterions.Add(Expression.Eq("Type", 2));
                            break;
                        }

                    case (int)RegistryType.ExchangeDetail:
                        {
                            criterions.Add(Expression.Eq("Type", 4));
                            break;
                        }
                    // Drops the general criteria and rebuilds from the company, the period on
                    // Date, and Type 3.
                    case (int)RegistryType.IncomingExpenses:
                        {
                            criterions.Clear();
                            AddCompanyPointCriterion(criterions);
                            AddPeriodCriterion(criterions);
                            criterions.Add(Expression.Eq("Type", 3));
                            break;
                        }
                    // Here the period applies to StatusDate, and only Type 3 rows in the
                    // alienation status remain.
                    case (int)RegistryType.AlienationReport:
                        {
                            criterions.Clear();

                            AddCompanyPointCriterion(criterions);
                            this.AddPeriodCriterion(criterions, "StatusDate");

                            criterions.Add(Expression.Eq("Type", 3));
                            criterions.Add(Expression.Eq("Status", (int)RefundStatusType.Alienation));

                            break;
                        }
                    // GoldInc and GoldOut keep the general criteria and differ only in the
                    // ThingType they require.
                    case (int)RegistryType.GoldInc:
                        {
                            criterions.Add(Expression.Eq("ThingType", (int)PurchaseType.Jewel));
                            break;
                        }
                    case (int)RegistryType.GoldOut:
                        {
                            criterions.Add(Expression.Eq("ThingType", (int)PurchaseType.Metal));
                            break;
                        }
                    // Each purchase-inventory register passes its PurchaseType to the helper,
                    // which clears the list and builds a state at ToDate. Only the Other type
                    // reacts to the alienation flag.
                    case (int)RegistryType.PurchaseInv:
                        {
                            AddPurchaseInventoryCriterions(criterions, (Int32)PurchaseType.Jewel);
                            break;
                        }
                    case (int)RegistryType.HousePlantInv:
                        {
                            AddPurchaseInventoryCriterions(criterions, (Int32)PurchaseType.Metal);
                            break;
                        }
                    case (int)RegistryType.OutInventory:
                        {
                            AddPurchaseInventoryCriterions(criterions, (Int32)PurchaseType.Other);
                            break;
                        }
                    case (int)RegistryType.BuyInventory:
                        {
                            AddPurchaseInventoryCriterions(criterions, (Int32)PurchaseType.Fin);
                            break;
                        }
                    case (int)RegistryType.BuyInventoryAlienation:
                        {
                            AddPurchaseInventoryCriterions(criterions, (Int32)PurchaseType.Fin, true);
                            break;
                        }
                    // The internal inventory value is passed as an int, and the helper matches it
                    // against Type on pawn-ticket rows.
                    case (int)RegistryType.HireInv:
                        {
                            AddInternalThingsInventoryCriterions(criterions, (int)HireSaleInternalInventoryType.Әшекей);
                            break;
                        }
                    case (int)RegistryType.HireExpenseInv:
                        {
                            AddInternalThingsInventoryCriterions(criterions, (int)HireSaleInternalInventoryType.Шығын);
                            break;
                        }

                    #region Invoice

                    // The invoice registers keep the general criteria and narrow them by contract
                    // type, document type, or whether a field is set.
                    case (int)RegistryType.OutInvoice:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
                            break;
                        }
                    case (int)RegistryType.IncInvoice:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.Loan));
                            break;
                        }
                    case (int)RegistryType.IncFactPurch:
                        {
                            criterions.Add(Expression.Eq("DocType", (int)DocType.Hand));
                            criterions.Add(Expression.Eq("Type", (int)TaxInvoiceType.Income));
                            break;
                        }
                    case (int)RegistryType.OutFactPurch:
                        {
                            criterions.Add(Expression.Eq("DocType", (int)DocType.Hand));
                            criterions.Add(Expression.Eq("Type", (int)TaxInvoiceType.Income));
                            break;
                        }
                    case (int)RegistryType.StorQuaReceipt:
                        {
                            criterions.Add(Expression.Eq("DocType", (int)DocType.Hand));
                            criterions.Add(Expression.Eq("Type", (int)TaxInvoiceType.Outcome));
                            break;
                        }
                    case (int)RegistryType.HandInvoice:
                        {
                            // Expression.In accepts either document type, so invoices and receipts
                            // both pass.
                            criterions.Add(Expression.In("DocType", new int[] { (int)DocType.Invoice, (int)DocType.Receipt }));
                            break;
                        }
                    // Adds only the Nip test to the HandInvoice selection, so rows whose Nip is
                    // NULL are left out.
                    case (int)RegistryType.HandInvoiceSeller:
                        {
                            criterions.Add(Expression.In("DocType", new int[] { (int)DocType.Invoice, (int)DocType.Receipt }));
                            criterions.Add(Expression.IsNotNull("Nip"));
                            break;
                        }
                    // Rows need a RelatedDate. DisposalTicket adds a non-null Nip on top of this.
                    case (int)RegistryType.DisposalTicketManual:
                        {
                            criterions.Add(Expression.IsNotNull("RelatedDate"));
                            break;
                        }
                    case (int)RegistryType.DisposalTicket:
                        {
                            criterions.Add(Expression.IsNotNull("RelatedDate"));
                            criterions.Add(Expression.IsNotNull("Nip"));
                            break;
                        }
                    case (int)RegistryType.CorrectionInvoice:
                        {
                            criterions.Add(Expression.IsNotNull("IdParent"));
                            break;
                        }
                    case (int)RegistryType.InvWithoutPrint:
                        {
                            criterions.Add(Expression.IsNotNull("FiscalReceiptNo"));
                            break;
                        }
                    // An exact decimal zero is required: a balance of 0.00 matches, and any
                    // remainder does not.
                    case (int)RegistryType.InvPayment:
                        {
                            criterions.Add(Expression.Eq("Balance", 0M));
                            break;
                        }

                    #endregion

                    #region PawnTicket

                    // Pawn-ticket registers combine the contract type and thing type; two of them
                    // also limit DocType to a set of values.
                    case (int)RegistryType.PawnTicketUpToSale:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PawnTicket));
                            criterions.Add(Expression.Eq("ThingType", (int)PurchaseType.Jewel));
                            criterions.Add(Expression.In("DocType", new int[] { (int)DocType.Hand, (int)DocType.System }));
                            break;
                        }
                    case (int)RegistryType.PawnTicketHandInvoice:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PawnTicket));
                            criterions.Add(Expression.Eq("ThingType", (int)PurchaseType.Jewel));
                            criterions.Add(Expression.In("DocType", new int[] { (int)DocType.Invoice, (int)DocType.Receipt }));
                            break;
                        }
                    case (int)RegistryType.PawnTicketStone:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PawnTicket));
                            criterions.Add(Expression.Eq("ThingType", (int)PurchaseType.Metal));
                            break;
                        }
                    // Loan receipts and purchase-back receipts differ by ContractType, and each
                    // kind of receipt differs by ContractSubType.
                    case (int)RegistryType.BuyLoanPayInv:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.Loan));
                            criterions.Add(Expression.Eq("ContractSubType", (int)ContractSubType.RecipTicket));
                            break;
                        }
                    case (int)RegistryType.BuyLoanRecipInv:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
                            criterions.Add(Expression.Eq("ContractSubType", (int)ContractSubType.RecipTicket));
                            break;
                        }
                    case (int)RegistryType.BuyLoanRecipPayOffInv:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
                            criterions.Add(Expression.Eq("ContractSubType", (int)ContractSubType.ReceiptPayOffTicket));
                            break;
                        }
                    case (int)RegistryType.BuyLoanExchangeReciptInv:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
                            criterions.Add(Expression.Eq("ContractSubType", (int)ContractSubType.ExchangeReceiptTicket));
                            break;
                        }
                    case (int)RegistryType.BuyLoanTransferReceiptInv:
                        {
                            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
                            criterions.Add(Expression.Eq("ContractSubType", (int)ContractSubType.TransferReceiptTicket));
                            break;
                        }

                    #endregion

                    #region Inventory

                    // Each number selects a branch of the switch in AddInventoryCriterions. That
                    // switch has no case for 0, so JewelryInv gets only the company and state-date
                    // criteria.
                    case (int)RegistryType.JewelryInv:
                        AddInventoryCriterions(criterions, 0);
                        break;
                    case (int)RegistryType.MetalInv:
                        AddInventoryCriterions(criterions, 1);
                        break;
                    case (int)RegistryType.StoneInv:
                        AddInventoryCriterions(criterions, 2);
                        break;
                    case (int)RegistryType.OtherInv:
                        AddInventoryCriterions(criterions, 3);
                        break;
                    case (int)RegistryType.BuyInv:
                        AddInventoryCriterions(criterions, 5);
                        break;
                    case (int)RegistryType.BuyMetalInv:
                        AddInventoryCriterions(criterions, 8);
                        break;
                    case (int)RegistryType.HireInvFull:
                        AddInventoryCriterions(criterions, 6);
                        break;
                    case (int)RegistryType.MaterialInv:
                        AddInventoryCriterions(criterions, 9);
                        break;
                    // Rebuilds the list as the company's pawn tickets within the period on Date,
                    // without the state-date logic.
                    case (int)RegistryType.PeriodAssayInv:
                        criterions.Clear();
                        criterions.Add(Expression.Eq("ContractType", (int)ContractType.PawnTicket));

                        AddCompanyPointCriterion(criterions);

                        this.AddPeriodCriterion(criterions);
                        break;
                    // Works like PeriodAssayInv but without the contract-type test, so every
                    // contract type in the period is included.
                    case (int)RegistryType.AssayInv:
                        criterions.Clear();

                        AddCompanyPointCriterion(criterions);

                        this.AddPeriodCriterion(criterions);
                        break;

                    #endregion

                    #region Sale

                    // Both registers share a rebuild with the period on SaleDate. ReportType is 1
                    // for JewelrySaleAct and 2 for JewelrySaleAssertion.
                    case (int)RegistryType.JewelrySaleAct:
                    case (int)RegistryType.JewelrySaleAssertion:
                        {
                            criterions.Clear();

                            this.AddCompanyPointCriterion(criterions);

                            this.AddPeriodCriterion(criterions, "SaleDate");
                            criterions.Add(Expression.Eq("ReportType", reportId == (int)RegistryType.JewelrySaleAct ? 1 : 2));
                            break;
                        }
                    // Selects rows linked to an invoice, from the points GetPoints returns rather
                    // than the logged-in company, with the period on ContractDate.
                    case (int)RegistryType.SaleBack:
                        {
                            criterions.Clear();
                            criterions.Add(Expression.IsNotNull("IdInvoice"));

                            AddCompanyPointsCriterion(criterions);

                            this.AddPeriodCriterion(criterions, "ContractDate");
                            break;
                        }
                    // Same selection as SaleBack, except that the period applies to SaleDate.
                    case (int)RegistryType.SaleReceipts:
                    case (int)RegistryType.Disposal:
                        {
                            criterions.Clear();
                            criterions.Add(Expression.IsNotNull("IdInvoice"));

                            AddCompanyPointsCriterion(criterions);

                            this.AddPeriodCriterion(criterions, "SaleDate");
                            break;
                        }
                    // A state on a single day: the end of ToDate, or today when ToDate is empty.
                    // FromDate is not used here.
                    case (int)RegistryType.Timecard:
                        {
                            criterions.Clear();

                            AddCompanyPointsCriterion(criterions);

                            // Taking .Date drops the time, so a ToDate at 15:00 still gives a
                            // bound at the following midnight.
                            DateTime lStateAt = ToDate.HasValue ? ToDate.Value : DateTime.Today;
                            lStateAt = lStateAt.Date;

                            var lDateAt = lStateAt.AddDays(1);

                            criterions.Add(Expression.Lt("InDate", lDateAt));
                            criterions.Add
                            (Expression.Or(Expression.IsNull("OutDate"),
                                     Expression.Lt("OutDate", lDateAt)));

                            break;
                        }
                    // These four registers share a rebuild from the selected points and the period
                    // on Date.
                    case (int)RegistryType.KztSaleReceipts:
                    case (int)RegistryType.Loro:
                    case (int)RegistryType.UsdSaleReceipts:
                    case (int)RegistryType.EnergySaleReceipts:
                        {
                            criterions.Clear();

                            this.AddCompanyPointsCriterion(criterions);
                            this.AddPeriodCriterion(criterions);
                            break;
                        }

                    #endregion

                    // Keeps the general criteria and adds only rows flagged IsFinancial.
                    case (int)RegistryType.AccountingReport:
                        {
                            criterions.Add(Expression.Eq("IsFinancial", true));
                            break;
                        }
                }

                // This is read after the switch, and so after any helper has called
                // StateOnlyCritrionDescription.
                filterDescription = this.CriterionDescription;

                return criterions;
            }
        }

        /// <summary>
        /// Заполняет критерии для видов "Закупки"
        /// </summary>
        /// <param name="criterions">Критерии</param>
        /// <param name="type">Вид</param>
        private void AddPurchaseInventoryCriterions(IList<ICriterion> criterions, Int32 type, Boolean alienation = false)
        {
            // Discards everything already in the list, the general criteria included, so callers
            // get only what this helper adds.
            criterions.Clear();

            //Filter by company/point
            AddCompanyPointCriterion(criterions);

            // The state date is ToDate, or now when ToDate is empty. The InDate bound is its date
            // part plus one day, so a ToDate at any time on day D counts everything received
            // before the next midnight.
            DateTime lStateAt = this.ToDate ?? DateTime.Now;
            criterions.Add(Expression.Lt("InDate", lStateAt.Date.AddDays(1d)));

            criterions.Add
                (Expression.Or(Expression.IsNull("OutDate"),
                         Expression.Lt("OutDate", lStateAt.Date.AddDays(1d))));
            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
            criterions.Add(Expression.Eq("PurchaseType", type));

            // Only type 3 gets an alienation test, and it compares with the full state moment,
            // time included. With alienation false it keeps items never alienated or alienated
            // after that moment; with true it keeps items alienated at or before it. For other
            // types the flag is ignored.
            if (type == 3)
                criterions.Add(!alienation
                                   ? Expression.Or(Expression.IsNull("AlienationDate"),
                                             Expression.Gt("AlienationDate", lStateAt))
                                   : (ICriterion)Expression.Le("AlienationDate", lStateAt)
                    );
            // Runs after the criteria are built, on every call of this helper.
            this.StateOnlyCritrionDescription();

        }

        /// <summary>
        /// Заполняет критерии для видов "Ссуды"
        /// </summary>
        /// <param name="criterions">Критерии</param>
        /// <param name="type">Тип ссуды</param>
        private void AddLoanInventoryCriterions(IList<ICriterion> criterions, LoanType type, Boolean alienation = false)
        {
            // Uses the same company and state-date pattern as the purchase helper, but for loan
            // contracts of the given LoanType.
            criterions.Clear();

            //Filter by company/point
            AddCompanyPointCriterion(criterions);

            // With ToDate empty, the bound becomes the coming midnight, so everything received up
            // to now today is counted.
            DateTime lStateAt = this.ToDate ?? DateTime.Now;
            criterions.Add(Expression.Lt("InDate", lStateAt.Date.AddDays(1d)));

            criterions.Add
                (Expression.Or(Expression.IsNull("OutDate"),
                         Expression.Lt("OutDate", lStateAt.Date.AddDays(1d))));
            criterions.Add(Expression.Eq("ContractType", (int)ContractType.Loan));
            criterions.Add(Expression.Eq("LoanType", (int)type));

            // Only Commission loans get the alienation test, so Redemption, Repair and WholeSale
            // ignore the flag. TransferAlienation passes true to get items alienated by the state
            // moment.
            if (type == LoanType.Commission)
                criterions.Add(!alienation
                                   ? Expression.Or(Expression.IsNull("AlienationDate"),
                                             Expression.Gt("AlienationDate", lStateAt))
                                   : (ICriterion)Expression.Le("AlienationDate", lStateAt)
                    );
            this.StateOnlyCritrionDescription();

        }

        /// <summary>
        /// Заполняет критерии для внутренних видов
        /// </summary>
        /// <param name="criterions">Критерии</param>
        /// <param name="type">Внутренний вид</param>
        private void AddInternalThingsInventoryCriterions(IList<ICriterion> criterions, int type)
        {
            // Selects pawn-ticket rows of one internal type at the state date, with no alienation
            // test.
            criterions.Clear();

            //Filter by company/point
            AddCompanyPointCriterion(criterions);

            DateTime lStateAt = this.ToDate ?? DateTime.Now;
            criterions.Add(Expression.Lt("InDate", lStateAt.Date.AddDays(1d)));

            criterions.Add
                (Expression.Or(Expression.IsNull("OutDate"),
                         Expression.Lt("OutDate", lStateAt.Date.AddDays(1d))));
            criterions.Add(Expression.Eq("ContractType", (int)ContractType.PawnTicket));
            // Unlike the other helpers, this one matches the Type property, not PurchaseType or
            // LoanType.
            criterions.Add(Expression.Eq("Type", type));

            this.StateOnlyCritrionDescription();
        }

        /// <summary>
        /// Заполняет критерии для видов складской самообработки
        /// </summary>
        /// <param name="criterions">Критерии</param>
        /// <param name="type">Тип ссуды</param>
        private void AddInventoryCriterions(IList<ICriterion> criterions, int type)
        {
            // Builds the same company and state-date base as the other helpers; the switch then
            // adds the contract and purchase types for the number BuildCriterions passes.
            criterions.Clear();

            //Filter by company/point
            AddCompanyPointCriterion(criterions);

            DateTime lStateAt = this.ToDate ?? DateTime.Now;
            criterions.Add(Expression.Lt("InDate", lStateAt.Date.AddDays(1d)));

            criterions.Add
                (Expression.Or(Expression.IsNull("OutDate"),
                         Expression.Lt("OutDate", lStateAt.Date.AddDays(1d))));

            // A number with no case here, such as the 0 that JewelryInv passes, adds nothing and
            // leaves only the base criteria.
            switch (type)
            {
                // Keeps purchase-back rows of PurchaseType 1, and also any purchase-back row
                // alienated at or before the state moment.
                case 1:
                    criterions.Add(Expression.Eq("ContractType", (int)ContractType.PurchaseBack));
                    criterions.Add
                        (Expression.Or(Expression.Eq("PurchaseType", 1),
                                 Expression.Le("AlienationDate", lStateAt)));
                    break;
                // Keeps loan rows not alienated by the state moment. Case 3 is the complement:
                // loan rows alienated at or before it.
                case 2:
                    criterions.Add(Expression.Eq("ContractType", (int)ContractType.Loan));
                    criterions.Add
                        (Expression.Or(Expression.IsNull("AlienationDate"),
                                 Expression.Gt("AlienationDate", lStateAt)));
                    break;
                // Only the contract type is fixed, so every pawn ticket in stock at the state date
                // is included.
                case 5:
                    criterions.Add(Expression.Eq("ContractType", (int)ContractType.PawnTicket));
                    break;
                case 3:
                    criterions.Add(Expression.Eq("ContractType", (int)ContractType.Loan));
                    criterions.Add(Expression.Le("AlienationDate", lStateAt));
                    break;
                // Cases 6, 9 and 8 fix no contract type, only PurchaseType 2, 4 or 3, together
                // with the not-yet-alienated test.
                case 6:
                    criterions.Add(Expression.Eq("PurchaseType", 2));
                    criterions.Add
                        (Expression.Or(Expression.IsNull("AlienationDate"),
                                 Expression.Gt("AlienationDate", lStateAt)));
                    break;
                case 9:
                    criterions.Add(Expression.Eq("PurchaseType", 4));
                    criterions.Add
                        (Expression.Or(Expression.IsNull("AlienationDate"),
                                 Expression.Gt("AlienationDate", lStateAt)));
                    break;
                case 8:
                    criterions.Add(Expression.Eq("PurchaseType", 3));
                    criterions.Add
                        (Expression.Or(Expression.IsNull("AlienationDate"),
                                 Expression.Gt("AlienationDate", lStateAt)));
                    break;
            }

            this.StateOnlyCritrionDescription();
        }

        /// <summary>
        /// Filters by the logged-in identity's company alone; the identity and its Company must not
        /// be null here.
        /// </summary>
        private void AddCompanyPointCriterion(IList<ICriterion> criterions)
        {
            var lIdentity = PrincipalHelper.Identity;

            criterions.Add(Expression.Eq("IdCompany", lIdentity.Company.Id));
        }

        /// <summary>
        /// Uses the list GetPoints returns. When it is null, no company restriction is added, and
        /// after a Clear nothing else limits the companies.
        /// </summary>
        private void AddCompanyPointsCriterion(IList<ICriterion> criterions)
        {
            int[] lPoints = GetPoints();

            if (lPoints != null)
                criterions.Add(Expression.In("IdCompany", lPoints));
        }

        /// <summary>
        /// Both bounds are optional. FromDate is inclusive and ToDate is exclusive at the following
        /// midnight, so with both on day D rows run from 00:00 on D up to, but not including, 00:00
        /// on the next day. The key names the property, Date by default.
        /// </summary>
        private void AddPeriodCriterion(IList<ICriterion> criterions, string key = "Date")
        {
            if (this.FromDate != null)
                criterions.Add(Expression.Ge(key, FromDate.Value));

            if (this.ToDate != null)
                criterions.Add(Expression.Lt(key, ToDate.Value.AddDays(1d)));
        }

        /// <summary>
        /// Returns the identity's points as they are, null included. An empty list is replaced by a
    }
}
