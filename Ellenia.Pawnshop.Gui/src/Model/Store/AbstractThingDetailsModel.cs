using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	/// <summary>
	/// The details dialog of one thing of a list being made (a receipt or an issue): the goods
	/// store's ThingDetailsModel or the precious-metals store's PreciousMetalsDetailsViewModel.
	/// </summary>
	public abstract class AbstractThingDetailsModel : DialogModel
	{
		protected AbstractThingDetailsModel(Window view)
			: base(view)
		{
		}

		public abstract bool Show(ThingViewModel item);
	}
}
