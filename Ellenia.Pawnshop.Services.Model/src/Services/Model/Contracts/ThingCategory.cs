/*
 * Describes an item category within a ThingStore, optionally nested under a parent, with label and
 * GTU code settings. The Parent setter keeps Parent and IdParent in step, and FullDescription
 * joins the parent's text with this one. Static members expose the modify permission check and
 * fixed lookup tables for label variants and GTU codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	[Serializable]
	public class ThingCategory
	{
		private ThingCategory _parent;

		public int Id { get; set; }
		public int? IdParent { get; set; }
		public ThingCategory Parent
		{
			get => _parent;
			// Setting Parent copies its Id into IdParent, or clears it for null; assigning
			// IdParent directly leaves Parent untouched.
			set
			{
				_parent = value;
				IdParent = _parent?.Id;
			}
		}

		/// <summary>
		/// Only one level is joined: a grandparent's text is not included, e.g. "Rings - Gold" for
		/// a child of "Rings".
		/// </summary>
		public string FullDescription => Parent == null ? Description : $"{Parent.Description} - {Description}";

		public ThingCategory()
		{
			// New categories, including those built with a store, start with Id -1 rather than 0.
			Id = -1;
		}
		public ThingCategory(ThingStore store) : this()
		{
			Store = store;
		}

		public ThingStore Store { get; set; }
		public string Description { get; set; }
		public int Sequence { get; set; }
		public int DefaultUnit { get; set; }
		public int? ReferenceTrial { get; set; }
		/// <summary>
		/// Checked against the current principal's roles on each read, not per category.
		/// </summary>
		public static bool CanModify => PrincipalHelper.Principal.IsInRole("612");
		public bool IsChildren => IdParent != null;
		public string Pattern { get; set; }
		public int LabelVariant { get; set; }
		/// <summary>
		/// Each read builds a fresh dictionary of keys 0 to 2, so changes to a returned instance
		/// are not kept.
		/// </summary>
		public static IDictionary<int, string> LabelVariants => new Dictionary<int, string> { { 0, "Domyślna" }, { 1, "Wariant 2" }, { 2, "Wariant 3" } };

		public string GTU { get; set; }
		/// <summary>
		/// Keys are two-digit codes from "01" to "13" with descriptive text; a new dictionary is
		/// created on every access.
		/// </summary>
		public static IDictionary<string, string> GTUItems => new Dictionary<string, string>
		{
			{"01", "Napoje alkoholowe - alkohol etylowy, piwo, wino, napoje fermentowane i wyroby pośrednie w rozumieniu przepisów o podatku akcyzowym"},
			{"02", "Towary, o których mowa w art. 103 ust. 5aa ustawy o VAT(np.oleje napędowe o kodach CN 2710 19 43, CN 2710 20 11)"},
			{"03", "Olej opałowy w rozumieniu przepisów o podatku akcyzowym oraz oleje smarowe, pozostałe oleje o kodach CN od 2710 19 71 do 2710 19 99, z wyłączeniem wyrobów o kodzie CN 2710 19 85 (oleje białe i parafina ciekła) oraz smary plastyczne zaliczane do kodu CN 2710 19 99, oleje smarowe o kodzie CN 2710 20 90, preparaty smarowe objęte pozycją CN 3403, z wyłączeniem smarów plastycznych objętych tą pozycją"},
			{"04", "Wyroby tytoniowe, susz tytoniowy, płyn do papierosów elektronicznych i wyroby nowatorskie w rozumieniu przepisów o podatku akcyzowym"},
			{"05", "Odpady - wyłącznie określone w poz. 79-91 załącznika nr 15 do ustawy o VAT"},
			{"06", "Urządzenia elektroniczne oraz części i materiały do nich wyłącznie określone w poz. 7-9, 59-63, 65, 66, 69 i 94-96 załącznika nr 15 do ustawy o VAT (np.komputery, telefony komórkowe, konsole do gier wideo czy aparaty fotograficzne)"},
			{"07", "Pojazdy oraz części samochodowe o kodach wyłącznie CN 8701-8708 oraz CN 8708 10"},
			{"08", "Metale szlachetne oraz nieszlachetne - wyłącznie określone w poz. 12-25, 33-40, 45, 46, 56 i 78 załącznika nr 15 do ustawy o VAT oraz w poz. 1-3 załącznika nr 12 do ustawy o VAT (np.artykuły jubilerskie czy odpady i złom metali nieszlachetnych)"},
			{"09", "Leki oraz wyroby medyczne - produkty lecznicze, środki spożywcze specjalnego przeznaczenia żywieniowego oraz wyroby medyczne, objęte obowiązkiem zgłoszenia, o którym mowa w art. 37av ust.1 ustawy z dnia 6 września 2001 r.– Prawo farmaceutyczne"},
			{"10", "Budynki, budowle i grunty"},
			{"11", "Usługi w zakresie przenoszenia uprawnień do emisji gazów cieplarnianych, o których mowa w ustawie o systemie handlu uprawnieniami do emisji gazów cieplarnianych"},
			{"12", "Usługi o charakterze niematerialnym, tj. usługi doradcze, księgowe, prawne, zarządcze, szkoleniowe, marketingowe, firm centralnych(head offices), reklamowe, badania rynku i opinii publicznej oraz w zakresie badań naukowych i prac rozwojowych"},
			{"13", "Usługi transportowe i gospodarki magazynowej -  sekcja H PKWiU 2015 symbol ex 49.4, ex 52.1"}
		};

		/// <summary>
		/// Adds an entry with empty key and value so a choice can be left blank; ToDictionary would
		/// throw on a repeated key, and none of the listed codes repeats it.
		/// </summary>
		public static IDictionary<string, string> GTUItemsWithEmpty =>
			new Dictionary<string, string> {{"", ""}}
				.Concat(GTUItems)
				.ToDictionary(k => k.Key, v => v.Value);
	}
}
