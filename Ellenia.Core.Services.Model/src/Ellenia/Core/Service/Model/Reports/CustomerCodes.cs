/*
 * Maps a customer view to report fields under the "kli" prefix, e.g. "kli_nazwa" once GetItemCodes
 * adds it, covering identity, contact, employment, free parameter and barcode values.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Core.Service.Model.Reports
{
	public class CustomerCodes : Codes<CustomerView>
	{
		public CustomerCodes()
			: base("kli")
		{ }

		/// <summary>
		/// Both barcode entries build the same ID string; the second passes it through the
		/// ToCode128 extension.
		/// </summary>
		protected override IDictionary<string, object> GetCodes(CustomerView item)
		{
			return new Dictionary<string, object>
			{
				{ "id", item.Id },
                { "typ", item.TypeDesc },
				{ "nazwa_opis", item.NameDesc },
				{ "nazwa", item.Name },
				{ "nazwisko_rod_opis", item.FamilyNameDesc },
				{ "nazwisko_rod", item.FamilyName },
				{ "adres", item.Address },
				{ "adres2", item.Address2 },
				{ "dok_typ", item.DocType },
				{ "dok_tozsamosci", item.DocNumber },
				{ "info", item.Info },
				{ "nip", item.Nip },
				{ "pesel", item.Pesel },
				{ "pesel_opis", item.PeselDesc },
                { "telefon", item.Phone },
				{ "email", item.Email },
				{ "kontakt", item.Contact },
				{ "bank_konto", item.BankAccount },

                { "pracodawca_adres", item.EmployerAddress },
				{ "pracodawca", item.EmployerName },
				{ "pracodawca_info", item.EmployerAdditionalInfo },
				{ "czas_trwania_umowy", item.DurationOfContract },
				{ "forma_zatrudnienia", item.FormOfEmployment },
				{ "wynagrodzenie", item.Salary },

				{ "parametr1", item.Parameter1 },
				{ "parametr2", item.Parameter2 },
				{ "parametr3", item.Parameter3 },
				{ "parametr4", item.Parameter4 },
				{ "parametr5", item.Parameter5 },

				{ "barcode_id", GetBarcodeId(item.Id) },
				{ "barcode", GetBarcodeId(item.Id).ToCode128() }
				
			};
		}

		private string GetBarcodeId(int id)
		{
			// Letter K plus the id zero-padded to eight digits: id 42 gives "K00000042"; longer
			// ids are not cut.
			return string.Format("K{0:D8}", id);
		}
	}
}
