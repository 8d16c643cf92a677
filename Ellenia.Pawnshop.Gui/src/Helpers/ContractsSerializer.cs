/*
 * Builds one XML document from a set of contract histories and saves it to a file. Serialize
 * creates a root element whose name comes from the subclass and adds a Contract element for each
 * history, with its customer, things and events. It then lets AddContractData append the
 * subclass's own attributes, keeps the finished document and returns the same instance. Export
 * works on that kept document, so Serialize must run before Export. LoansSerializer and
 * PurchasesSerializer differ only in the root name and the amount and date attributes they add.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    /// <summary>
    /// The XML export of a contract registry: the filter's description, then one Contract element
    /// per contract with its customer, things and events. Export writes it, with a stylesheet
    /// processing instruction when a stylesheet is given.
    /// </summary>
    public abstract class ContractsSerializer<T> where T : ContractHistory
    {
        /// <summary>
        /// Each Serialize call replaces this document. It stays null until the first call, which is
        /// why Export needs Serialize to have run first.
        /// </summary>
        private XDocument _document;

        public ContractsSerializer<T> Serialize(IEnumerable<T> histories, FilterModel filter)
        {
            // A null filter gives an empty Filter attribute rather than no attribute, so the root
            // carries Filter in both cases.
            var root = new XElement(RootName, new XAttribute("Filter", filter?.CriterionDescription ?? ""));
            foreach (var history in histories)
            {
                var contract = history.Contract;
                // Nullable texts fall back to "" and nullable values to 0, so a missing customer
                // still gives a Customer element with empty Name and Pesel. An event's Type is its
                // runtime class name, so each subclass of event writes its own name.
                var element = new XElement("Contract",
                    new XAttribute("ContractNo", contract.ContractNo?.ToString() ?? ""),
                    new XAttribute("Date", contract.Date),
                    new XAttribute("Status", contract.Status),
                    new XElement("Customer",
                        new XAttribute("Name", contract.Customer?.Name ?? ""),
                        new XAttribute("Pesel", contract.Customer?.Pesel ?? "")),
                    new XElement("Things", contract.Things.Select(x => new XElement("Thing",
                        new XAttribute("Description", x.Description ?? ""),
                        new XAttribute("Quantity", x.Quantity),
                        new XAttribute("Unit", x.UnitDesc ?? ""),
                        new XAttribute("EstimatedValue", x.EstimatedValue ?? 0),
                        new XAttribute("AlienationValue", x.AlienationValue ?? 0)))),
                    new XElement("Events", history.Events.Select(x => new XElement("Event",
                        new XAttribute("Type", x.GetType().Name),
                        new XAttribute("Date", x.Date),
                        new XAttribute("Balance", x.Balance),
                        new XAttribute("Description", x.RegDescription ?? "")))));
                // This runs after the shared attributes and child elements are built, so the
                // subclass's attributes come after the shared attributes on the element.
                AddContractData(element, history);
                root.Add(element);
            }
            _document = new XDocument(root);
            return this;
        }

        public void Export(string file, string xslt)
        {
            // A null or empty xslt saves the document without a processing instruction. Because
            // the document is kept between calls, each Export with a stylesheet adds one more
            // instruction at the front.
            if (!string.IsNullOrEmpty(xslt))
                _document.AddFirst(new XProcessingInstruction("xml-stylesheet", $"type=\"text/xsl\" href=\"{xslt}\""));
            _document.Save(file);
        }

        protected abstract string RootName { get; }

        protected abstract void AddContractData(XElement element, T history);
    }

    public class LoansSerializer : ContractsSerializer<LoanHistory>
    {
        protected override string RootName => "Loans";

        protected override void AddContractData(XElement element, LoanHistory history)
        {
            // Loans add the loan's amount and its due date to the shared attributes.
            element.Add(new XAttribute("Amount", history.Loan.Amount), new XAttribute("DueDate", history.Loan.DueDate));
        }
    }

    public class PurchasesSerializer : ContractsSerializer<PurchaseHistory>
    {
        protected override string RootName => "Purchases";

        protected override void AddContractData(XElement element, PurchaseHistory history)
        {
            element.Add(new XAttribute("Amount", history.Purchase.Amount));
            // A purchase without a redemption date gets no RedemptionDate attribute at all. The
            // shared attributes, by contrast, fall back to empty strings.
            if (history.Purchase.RedemptionDate.HasValue)
                element.Add(new XAttribute("RedemptionDate", history.Purchase.RedemptionDate.Value));
        }
    }
}
