/*
 * Pairs a day count with a name as a bindable view model, storing both through the base
 * SetProperty.
 */
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	public class OverdueStatus : ViewModel
	{
		private int _days;
		private string _name;

		public int Days
		{
			get { return _days; }
			set { SetProperty(ref _days, value, () => Days); }
		}

		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value, () => Name); }
		}
	}
}
