using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Config;

namespace Ellenia.Core.Gui.Model.Config
{
	/// <summary>
	/// Lets the user pick one scheme type among those a user can add (CanAdd). The choice is read
	/// from IsChecked through SchemeType.
	/// </summary>
	public class SchemesSelectionViewModel : DialogModel
	{
		#region Constructor

		public SchemesSelectionViewModel(IList<SchemaTypeViewModel> types)
			: base(new SchemesSelectionView())
		{
			SchemeTypes = types.Where(x => x.CanAdd).ToList();
		}

		/// <summary>
		/// Needs a non-empty list, since First throws on empty.
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Zaznaczenie pierwszego na liście rodzaju schematu
			SchemeTypes.First().IsChecked = true;
		}

		#endregion

		#region Properties

		public SchemaTypeViewModel SchemeType
		{
			// Returns null when nothing is checked.
			get { return SchemeTypes.Where(x => x.IsChecked).FirstOrDefault(); }
		}

		public IList<SchemaTypeViewModel> SchemeTypes { get; set; }

		#endregion
	}
}
