/*
 * Contract is the shared base of the contract types: it holds the customer, status and number
 * fields and a list of things. It turns that list into printable texts. The constructor starts
 * Things as an empty list. Every description property joins one formatted piece per thing, either
 * through the protected ThingsLines helper, which Loan also uses, or through string.Join directly.
 * NewThing builds a Thing that points back to this contract but leaves it to the caller to put the
 * thing into the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// A contract with a customer: the first event of its own history (IdContract is its own Id),
    /// base of <see cref="Loan"/>, <see cref="Purchase"/> and <see cref="Internal"/>.
    /// </summary>
    [Serializable]
    public class Contract : Event
    {
        /// <summary>
        /// Because the list starts empty, every description property returns an empty string for a
        /// contract without things.
        /// </summary>
        public Contract()
        {
            Things = new List<Thing>();
        }

        /// <summary>
        /// Texts of the loan status codes (<see cref="ContractStatus"/>).
        /// </summary>
        public static IDictionary<int, string> Statuses => new Dictionary<int, string>
        {
            { ContractStatus.New, "" },
            { ContractStatus.Active, "Bieżąca" },
            { ContractStatus.Overdue, "Zaległa" },
            { ContractStatus.Saled, "Przejęta" },
            { ContractStatus.Archived, "Spłacona" },
            { ContractStatus.Canceled, "Anulowana" },
            { ContractStatus.Settled, "Rozliczona" },
            { ContractStatus.Sold, "Sprzedana" }
        };

        public Number ContractNo { get; set; }
        public ContractType ContractType { get; set; }
        public int ContractSubType { get; set; }
        public int IdCustomer { get; set; }
        public Customer Customer { get; set; }
        public int Status { get; set; }
        public DateTime StatusDate { get; set; }
        public int Mark { get; set; }
        public bool Sold { get; set; }
        public string Plenipotentiary { get; set; }
        public int? IdRelatedContract { get; set; }
        public IList<Thing> Things { get; set; }

        /// <summary>
        /// This checks the loan codes 1 (in progress) and 2 (overdue) together with the purchase
        /// code 8 (in progress). For example, status 5 (paid off) or 7 (bought back) gives false.
        /// </summary>
        public bool IsCurrentOrOverdue => Status.IsOneOf(ContractStatus.Active, ContractStatus.Overdue, ContractStatus.Current);

        /// <summary>
        /// Days from the contract date to today.
        /// </summary>
        public int CurrentDays => (DateTime.Today - Date.Date).Days;

        /// <summary>
        /// Things are joined with "\n" and no newline is added at the end. Two things give "- A -
        /// qa\n- B - qb", while ThingsDesc2 gives "A, B" on one line.
        /// </summary>
        public string ThingsDesc => ThingsLines(x => $"- {x.Description} - {x.QuantityDescription}");
        public string ThingsDesc2 => string.Join(", ", Things.Select(x => x.Description));
        public string ThingsDescEx => ThingsLines(x => $"- {x.Description} {x.MoreDescription} - {x.QuantityDescription}");
        /// <summary>
        /// N2 formats the total with two decimals and the current culture's separators.
        /// </summary>
        public string ThingsDescEstimated => ThingsLines(x => $"- {x.Description} - {x.QuantityDescription} o wartości szacunkowej {x.EstimatedTotalValue:N2} zł");
        public string ThingsDescAlienation => Thing.DescAlienation(Things);

        /// <summary>
        /// The length limit applies to each thing's text on its own, not to the joined string.
        /// </summary>
        public string ThingsShortDesc(int length = 30) => string.Join(", ", Things.Select(x => x.ShortDesc(length)));

        /// <summary>
        /// Each thing is passed through the given formatter in list order, and the results are
        /// joined with newlines.
        /// </summary>
        protected string ThingsLines(Func<Thing, string> line) => string.Join("\n", Things.Select(line));

        /// <summary>
        /// A new thing of this contract; the caller adds it to <see cref="Things"/>.
        /// </summary>
        public Thing NewThing(string description, string moreDescription, int category, int type, decimal quantity, int unit,
            decimal? estimatedValue, decimal? alienationValue, decimal? netValue, string barcode, int status, ThingPicture picture,
            ThingAuction auction1, ThingAuction auction2, ThingAuction auction3, decimal? price, int? idMark, int idStore,
            int? trial, decimal vatRate, string identifier, string parameters)
        {
            // Only the back-reference is set here, so the new thing is not in Things until the
            // caller adds it.
            return new Thing
            {
                Contract = this, Description = description, MoreDescription = moreDescription, Category = category, Type = type,
                Quantity = quantity, Unit = unit, EstimatedValue = estimatedValue, AlienationValue = alienationValue,
                NetValue = netValue, Barcode = barcode, Status = status, Picture = picture, Auction1 = auction1,
                Auction2 = auction2, Auction3 = auction3, Price = price, IdMark = idMark, IdStore = idStore, Trial = trial,
                VatRate = vatRate, Identifier = identifier, Parameters = parameters
            };
        }
    }
}
