/*
 * Dialog model that asks for a period, FromDate to ToDate, before a generate action; the range
 * defaults to the first day of the current month through today.
 */
using System;
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class JpkMagViewModel : DialogModel
	{
		private DateTime? _fromDate;
		private DateTime? _toDate;

		public JpkMagViewModel()
			: base(new View.Store.JpkMagView())
		{
			// On the 15th of a month the default range is the 1st to the 15th of that month.
			FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			ToDate = DateTime.Today;
			SaveText = "Generuj";
		}

		protected override bool OnValidate(int page)
		{
			// Only presence is checked; both dates are nullable, so the user can clear them in the
			// form.
			Validate(() => FromDate, x => !FromDate.HasValue, "Data początku okresu musi być wypełniona");
			Validate(() => ToDate, x => !ToDate.HasValue, "Data końca okresu musi być wypełniona");
			return base.OnValidate(page);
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
	}
}
