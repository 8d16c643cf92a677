/*
 * Edits one of three numbered auctions of a pawned item, picked by the number given to the
 * constructor, and writes each change straight into that auction's record on the parent model's
 * thing. Setters raise notifications for dependent properties and refresh both commands; the first
 * auction's end date and price setters also notify the second auction's view model, whose limits
 * and default price derive from the first. Date limits and default price come from the loan due
 * date for the first auction and from the first auction's end date or price for later ones.
 * OnValidate checks these rules at a settings-driven warning level, and GetItem packs the selected
 * auctions into the record.
 */
using System;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class ThingAuctionViewModel : ViewModel
	{
		private ThingDetailsModel Model { get; set; }
		private ThingAuction Item { get; set; }

		private int No { get; set; }

		public ThingAuctionViewModel(ThingDetailsModel model, int no)
		{
			Model = model;
			No = no;

			// Any number other than 1 or 2 maps to the third auction; a missing record is replaced
			// by a new one that the thing does not reference, so it reaches the caller only
			// through GetItem.
			Item = No == 1 ? model.Item.Thing.Auction1 
				: No == 2 ? model.Item.Thing.Auction2
				: model.Item.Thing.Auction3;
			if (Item == null)
				Item = new ThingAuction();

			Auction = new AuctionViewModel(Global.Auctions, Item.Auctions);
			// Selection changes can flip DataEntered, so command availability is recomputed.
			Auction.Changed += (sender, e) => RaiseCanExecuteCommands();

			SetDefaultCommand = new DelegateCommand(OnSetDefault, CanSetDefault);
			PrintCommand = new DelegateCommand(OnPrintCommand, CanPrintCommand);
		}

		public AuctionViewModel Auction { get; set; }

		public DateTime? StartDate
		{
			get { return Item.StartDate; }
			set
			{
				Item.StartDate = value;
				OnPropertyChanged(() => StartDate);
				OnPropertyChanged(() => Status);
				RaiseCanExecuteCommands();
			}
		}

		public DateTime? EndDate
		{
			get { return Item.EndDate; }
			set
			{
				Item.EndDate = value;
				OnPropertyChanged(() => EndDate);
				OnPropertyChanged(() => Status);
				RaiseCanExecuteCommands();

				// The second auction's obligatory flag compares the first auction's end date with
				// today, so it must be re-read when that date changes.
				if (No == 1)
					Model.Auction2.OnPropertyChanged(() => AuctionObligatory);
				Model.RefreshAuctionObligatory();
			}
		}

		public decimal? StartingPrice
		{
			get { return Item.StartingPrice; }
			set
			{
				Item.StartingPrice = value;
				OnPropertyChanged(() => StartingPrice);
				RaiseCanExecuteCommands();

				if (No == 1)
					Model.Auction2.OnPropertyChanged(() => DefaultPrice);
			}
		}

		public string Identifiers
		{
			get { return Item.Identifiers; }
			set
			{
				Item.Identifiers = value;
				OnPropertyChanged(() => Identifiers);
			}
		}

		/// <summary>
		/// Null when the contract is not a Loan, which makes the first auction's date limits null.
		/// </summary>
		private Loan Loan
		{
			get { return Model.Item.Thing.Contract as Loan; }
		}

		public DateTime? MinStartDate
		{
			get
			{
				// First auction: start allowed from due day D+30 to D+60; later auctions: from the
				// first auction's end E+14 to E+30, or null when E is missing.
				if (No == 1)
				{
					var loan = Loan;
					if (loan == null)
						return null;

					return loan.DueDate.AddDays(30);
				}

				return Model.Auction1.EndDate?.AddDays(14);
			}
		}

		public string MinStartDateDesc
		{
			get { return No == 1 ? MinStartDate?.ToShortDateString() : "14"; }
		}

		public DateTime? MaxStartDate
		{
			get
			{
				if (No == 1)
				{
					var loan = Loan;
					if (loan == null)
						return null;

					return loan.DueDate.AddDays(60);
				}

				return Model.Auction1.EndDate?.AddDays(30);
			}
		}

		public string MaxStartDateDesc
		{
			get { return No == 1 ? MaxStartDate?.ToShortDateString() : "30"; }
		}

		public bool DataEntered
		{
			// StartingPrice > 0 is false for null, so a missing price counts as not entered.
			get { return Auction.SelectedItems.Any() && StartDate != null && EndDate != null && StartingPrice > 0; }
		}

		public string DefaultPriceDesc
		{
			get
			{
				if (No == 1)
				{
					var estimatedTotalValue = Model.Item.Thing.EstimatedTotalValue;
					var alienationTotalValue = Model.Item.AlienationTotalValue;
					// On a tie the estimated-value wording is used, which matches the equal values
					// Math.Max returns.
					return estimatedTotalValue >= alienationTotalValue
						? "równa wartości szacowanej towaru"
						: "równa wartości przejęcia towaru";
				}

				return "równa min. 90% ceny wywoławczej pierwszej aukcji";
			}
		}

		public decimal? DefaultPrice
		{
			get
			{
				decimal result;
				if (No == 1)
				{
					// Nulls count as zero; estimated 500 and alienation 650 give 650.
					result = Math.Max(Model.Item.Thing.EstimatedTotalValue ?? 0,
						Model.Item.AlienationTotalValue ?? 0);
				}
				else
				{
					// Ninety percent of the first auction's price, so 1000 gives 900 and a missing
					// first price gives 0; the result is never null.
					result = (decimal)0.9 * (Model.Auction1.StartingPrice ?? 0);
				}

				return result;
			}
		}

		public bool AuctionObligatory
		{
			get
			{
				// A null first-auction end date makes the final comparison false.
				if (No == 3)
					return false;
				if (!Model.AuctionObligatory)
					return false;
				if (No == 1)
					return true;
				return Model.Auction1.EndDate < DateTime.Today;
			}
		}

		public string Status
		{
			get
			{
				// Comparisons with a null date are false, so a start-less auction ending today or
				// later reports the in-progress state.
				if (StartDate == null && EndDate == null)
					return "Niezdefiniowana";
				if (StartDate > DateTime.Today)
					return "Nierozpoczęta";
				if (EndDate < DateTime.Today)
					return "Zakończona";
				return "W trakcie";
			}
		}

		private void RaiseCanExecuteCommands()
		{
			PrintCommand.RaiseCanExecuteCommand();
			SetDefaultCommand.RaiseCanExecuteCommand();
		}

		public DelegateCommand PrintCommand { get; set; }

		private void OnPrintCommand()
		{
			// The report is built from a DeepCopy with the parent's current edits applied through
			// CopyToThing, titled by auction number.
			ReportViewer.DoPrintout(null, viewer =>
			{
				var thing = Model.Item.Thing.DeepCopy();
				Model.CopyToThing(thing);
				var itemCodes = new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters,
					Global.Auctions).GetItemCodes(thing);
				viewer.AddPlainCodes(itemCodes).Generate(No == 1 ? "Magazyn - ogłoszenie o aukcji I"
					: No == 2 ? "Magazyn - ogłoszenie o aukcji II"
					: "Magazyn - ogłoszenie o aukcji III");
			});
		}

		private bool CanPrintCommand()
		{
			return DataEntered;
		}

		public DelegateCommand SetDefaultCommand { get; set; }

		private void OnSetDefault()
		{
			if (No == 3)
				return;

			// Default start is the earliest allowed start, raised to today if earlier; a null
			// start (no loan) also becomes today because null > today is false.
			var start = No == 1 ? Loan?.DueDate.AddDays(30) : Model.Auction1.EndDate?.AddDays(14);
			StartDate = start > DateTime.Today ? start : DateTime.Today;
			// Four days after the start, the shortest span the five-day validation rule accepts.
			EndDate = StartDate?.AddDays(4);
			StartingPrice = DefaultPrice;

			if (!Auction.SelectedItems.Any())
				Auction.SelectFirst();
		}

		private bool CanSetDefault()
		{
			// The third auction can be enabled here, but OnSetDefault ignores it.
			return No == 1 || (Model.Auction1.EndDate != null);
		}

		public bool OnValidate()
		{
			if (No == 3 || !AuctionObligatory || Global.Settings.AuctionRequiredDataWarning == SalesWarning.Disabled)
				return true;

			var warningMessage = "Zgodnie z przepisami należy dokonać sprzedaży w formie aukcji.\n";
			var n = No == 1 ? "I" : "II";

			var details = string.Empty;
			if (!DataEntered)
				details += $" - brak wszytkich wymaganych danych dla akcji {n}\n";
			if (StartDate != null && ((StartDate < MinStartDate) || (StartDate > MaxStartDate)))
				details += $" - data rozpoczęcia aukcji {n} nie mieści się w wymaganym zakresie\n";
			if (StartDate != null && EndDate != null && StartDate?.AddDays(4) > EndDate)
				details += $" - aukcja {n} powinna trwać conajmniej 5 dni\n";
			// The first auction's price must equal the default exactly; the second may exceed it
			// but not fall below.
			if ((No == 1 && StartingPrice != DefaultPrice) || (No == 2 && StartingPrice < DefaultPrice))
				details += $" - cena wywoławcza aukcji {n} powinna być {DefaultPriceDesc}\n";

			if (!string.IsNullOrEmpty(details))
			{
				Model.Page = 1;
				// Blocade shows the problems and refuses; any other level lets the user choose to
				// continue.
				if (Global.Settings.AuctionRequiredDataWarning == SalesWarning.Blocade)
				{
					MessageBox.ShowMessage(warningMessage + "\n" + details, true);
					return false;
				}

				var result = MessageBox.ShowQuestion(warningMessage + "\n" + details + " \nCzy na pewno chcesz kontynuować?");
				if (!result)
					return false;
			}

			return true;
		}

		public ThingAuction GetItem()
		{
			// Ids are joined with leading and trailing separators, e.g. ids 3 and 7 give ";3;7;".
			Item.Auctions = Auction.SelectedItems.Any()
				? ";" + string.Join(";", Auction.SelectedItems.Select(x => x.Id)) + ";"
				: null;

			// Null only when nothing at all was entered: no auctions, identifiers, dates, and a
			// null or zero price.
			if (Item.Auctions == null && string.IsNullOrEmpty(Identifiers))
			{
				if (StartDate == null && EndDate == null && (StartingPrice == null || StartingPrice == 0))
					return null;
			}

			return Item;
		}
	}
}
