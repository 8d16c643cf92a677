/*
 * Filter for a schemes list. Name and Status are bound from the view and turned into query
 * criteria added to the base ones, and ClearCriterions resets both.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model.Config
{
	public class SchemesFilterModel : FilterModel
	{
		#region Fields

		private string _name;
		private int _status;

		#endregion

		#region Properties

		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value, () => Name); }
		}

		public IDictionary<int, string> Statuses
		{
			get
			{
				return new Dictionary<int, string>
				{
					{0, ""},
					{1, "Tylko aktywne"},
					{2, "Tylko nieaktywne"}
				};
			}
		}

		public int Status
		{
			get { return _status; }
			set { SetProperty(ref _status, value, () => Status); }
		}

		#endregion

		#region Public methods

		public override IList<ICriterion> BuildCriterions()
		{
			var result = base.BuildCriterions();

			var company = PrincipalHelper.Identity;
			// Keeps rows whose company id is 0 as well as rows of the current user's company.
			result.Add(Expression.In("IdCompany", new[] { 0, company.Company.Id }));
			result.Add(Expression.Eq("IsDeleted", false));

			if (!string.IsNullOrEmpty(Name))
			{
				// Wrapping Name in % matches it anywhere in the scheme name.
				result.Add(Expression.Like("Name", "%" + Name + "%"));
			}
			// Status 0 adds no activity criterion. Status 1 requires IsActive to be true and
			// status 2 requires it to be false.
			if(Status != 0)
			{
			    result.Add(Expression.Eq("IsActive", Status == 1));
			}

			return result;
		}

		public override void ClearCriterions()
		{
			base.ClearCriterions();
			Name = null;
			Status = 0;
		}

		#endregion
	}
}
