/*
 * Edits a ContactScheme through the base scheme-update view model, paired with a
 * ContactSchemeUpdateView. It supplies option lists for the sub-type and contact-type pickers and
 * derives example codes and help text from the item's SubType.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	public class ContactSchemeUpdateViewModel : SchemeUpdateViewModel<ContactScheme>
	{
		public ContactSchemeUpdateViewModel(ContactScheme item)
			: base(item, new ContactSchemeUpdateView())
		{
		}

		public IDictionary<int, string> SubTypes
		{
			get { return new Dictionary<int, string> { { 0, "" }, { 1, "Umów pożyczek" }, { 2, "Umów kupna-sprzedaży" } }; }
		}

		/// <summary>The contracts the scheme refers to; Sample and Help follow it.</summary>
		public int SubType
		{
			get { return Item.SubType; }
			set
			{
				Item.SubType = value;
				OnPropertyChanged(() => SubType);
				// Sample and Help have no setters and are computed from SubType, so their change
				// notifications are raised here to refresh bound text.
				OnPropertyChanged(() => Sample);
				OnPropertyChanged(() => Help);
			}
		}

		public IDictionary<int, string> ContactTypes
		{
			get { return Contact.ContactTypes; }
		}

		public string Sample
		{
			// Only SubType 1 gives the first set of codes; 0, 2 or any other value falls to the
			// second.
			get { return Item.SubType == 1 ? "#poz_data_spl#, #poz_do_splaty3#, itp." : "#zak_termin#, #zak_kwota_odkupu#, itp."; }
		}

		public string Help
		{
			get { return String.Format("W treści notatki możesz umieścić kody, w miejsce których program wstawi dane z umowy (np. {0}). Pełna lista dostępnych kodów opisana jest w dokumencie w opcji: Pomoc -> Szablony umów", Sample); }
		}
	}
}
