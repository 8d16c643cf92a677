/*
 * Holds the filter for the contract statistics screen: contract type, a report-type number and an
 * optional date range. BuildCriterions turns the dates into criteria on "Date" and writes
 * CriterionDescription. It also sets the two column headers for the chosen contract type, so the
 * headers follow the last build rather than each change of ContractType.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
namespace Ellenia.Pawnshop.Gui.Model
{
	public class StatisticsFilterModel : PointFilterModel
	{
		public StatisticsFilterModel()
		{
			FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			ToDate = DateTime.Today;
			Header1 = "Wartość pożyczek";
			Header2 = "Łączna wartość spłat";
			ContractType = ContractType.Loan;
		}

		public IDictionary<ContractType, string> ContractTypes
		{
			get
			{
				// A new dictionary is built on every read and holds only Loan and Purchase.
				// Indexing it with any other ContractType in BuildCriterions throws
				// KeyNotFoundException.
				return new Dictionary<ContractType, string>
				{
					{ ContractType.Loan, "Umowy pożyczek" },
					{ ContractType.Purchase, "Umowy kupna-sprzedaży" }
				};
			}
		}

		private ContractType _contractType;
		public ContractType ContractType
		{
			get { return _contractType; }
			set { SetProperty(ref _contractType, value, () => ContractType); }
		}

		private int _reportType;
		public int ReportType
		{
			get { return _reportType; }
			set { SetProperty(ref _reportType, value, () => ReportType); }
		}

		private DateTime? _fromDate;
		public DateTime? FromDate
		{
			get { return _fromDate; }
			set { SetProperty(ref _fromDate, value, () => FromDate); }
		}

		private DateTime? _toDate;
		public DateTime? ToDate
		{
			get { return _toDate; }
			set { SetProperty(ref _toDate, value, () => ToDate); }
		}

		public override IList<ICriterion> BuildCriterions()
		{
			var criterions = base.BuildCriterions();

			// This assigns rather than appends, replacing whatever text CriterionDescription held.
			CriterionDescription = string.Format("Typ umowy: {0}", ContractTypes[ContractType]);

			if (FromDate != null)
			{
				criterions.Add(Expression.Ge("Date", FromDate.Value));
				CriterionDescription += string.Format("  Od daty: {0}", FromDate.Value.ToShortDateString());
			}
			if (ToDate != null)
			{
				// The exclusive bound at the next midnight keeps all of ToDate's day.
				criterions.Add(Expression.Lt("Date", ToDate.Value.AddDays(1)));
				CriterionDescription += string.Format("  Do daty: {0}", ToDate.Value.ToShortDateString());
			}

			// Any contract type other than Loan gets the purchase and sale headers.
			if (ContractType == ContractType.Loan)
			{
				Header1 = "Wartość pożyczek";
				Header2 = "Łączna wartość spłat";
			}
			else
			{
				Header1 = "Wartość zakupów";
				Header2 = "Wartość sprzedaży";
			}

			return criterions;
		}

		private string _header1;
		public string Header1
		{
			get { return _header1; }
			set { SetProperty(ref _header1, value, () => Header1); }
		}

		private string _header2;
		public string Header2
		{
			get { return _header2; }
			set { SetProperty(ref _header2, value, () => Header2); }
		}

		public override void ClearCriterions()
		{
			// The dates become null, so after clearing the range is unbounded, unlike the
			// constructor's current-month default.
			ContractType = ContractType.Loan;
			ReportType = 0;
			FromDate = null;
			ToDate = null;
			base.ClearCriterions();
		}
	}



}
