/*
 * Builds the company-wide report fields under the "lom" prefix: company data, today's date and
 * time, the signed-in user and their optional signature, plus branch address and head-office
 * fields. Values are computed at each GetCodes call from the given company and from
 * PrincipalHelper.Identity, so dates and user reflect the moment of the call.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Service.Model.Reports
{
	public class GlobalCodes : Codes<Core.Services.Model.Config.Company>
	{
		/// <summary>
		/// Read once in the constructor; changing it later only affects instances created
		/// afterwards.
		/// </summary>
		public static string GLOBAL_PREFIX = "lom";
		private readonly bool _signaturePad;

		public GlobalCodes(bool signaturePad)
			: base(GLOBAL_PREFIX)
		{
			_signaturePad = signaturePad;
		}

		protected override IDictionary<string, object> GetCodes(Core.Services.Model.Config.Company company)
		{
			// Date entries use the current culture's short formats; os_f and os_p hold "x" only
			// for Type 1 or Type 2 respectively, and opis1 is "LastName FirstName Description1"
			// for Type 1 and the company name otherwise.
			var dict = new Dictionary<string, object>
			{
				{ "symbol", company.Symbol},
				{ "nazwa", company.Name},
				{ "wlasciciel", company.Owner},
				{ "telefon", company.Phone},
				{ "godziny", company.Hours},
				{ "email", company.Email},
				{ "www", company.Www},
				{ "bank", company.BankName},
				{ "konto", company.BankAccount},
				{ "nip", company.Nip},
				{ "regon", company.Regon},
				{ "data", DateTime.Today.ToShortDateString()},
				{ "msc_data", $"{company.Address.City}, {DateTime.Today.ToShortDateString()}"},
				{ "data_godz", $"{DateTime.Today.ToShortDateString()} {DateTime.Now.ToShortTimeString()}"},
				{ "prac", PrincipalHelper.Identity.Name},
				{ "prac_nazwa", CurrentUserFullName() },
				{ "prac_podpis", GetSignature() },
				{ "punkt_nazwa", company.PointName },
				{ "nr_rejestrowy", company.RegistrationNumber},
				{ "os_f", company.Type == 1 ? "x" : null },
				{ "os_p", company.Type == 2 ? "x" : null },
				{ "urzad_skarb", company.TaxOffice },
				{ "urzad_skarb_kod", company.TaxCode },
				{ "imie", company.FirstName },
				{ "nazwisko", company.LastName },
				{ "opis1", company.Type == 1 ? (company.LastName + " " + company.FirstName + " " + company.Description1) : company.Name },
				{ "opis2", company.Description2 },
				{ "adres", company.Address },
				{ "adres_dl", company.Address.AddressWithPostCode },
				{ "adres_koresp", company.Address.AddressWithPostCode2Lines },
				{ "adr_msc", company.Address.City },
				{ "adr_ulica", company.Address.Street},
				{ "adr_nr", company.Address.Number },
				{ "adr_nr_d", company.Address.HouseNo },
				{ "adr_lok", company.Address.ApartmentNo },
				{ "adr_kod", company.Address.PostCode },
				{ "adr_poczta", company.Address.PostOffice },
				{ "adr_powiat", company.Address.County },
				{ "adr_gmina", company.Address.Commune },
				{ "adr_wojew", company.Address.Voivodoship }
			};

			// Branch address fields use MainAddress when set and fall back to Address; the sie_
			// keys are added only when one exists.
			var mainAddress = company.MainAddress ?? company.Address;
			if (mainAddress != null)
			{
				dict.Add("sie_adres", mainAddress);
				dict.Add("sie_adres_dl", mainAddress.AddressWithPostCode);
				dict.Add("sie_adres_koresp", mainAddress.AddressWithPostCode2Lines );
				dict.Add("sie_adr_msc", mainAddress.City);
				dict.Add("sie_adr_ulica", mainAddress.Street);
				dict.Add("sie_adr_nr", mainAddress.Number);
				dict.Add("sie_adr_nr_d", mainAddress.HouseNo);
				dict.Add("sie_adr_lok", mainAddress.ApartmentNo);
				dict.Add("sie_adr_kod", mainAddress.PostCode);
				dict.Add("sie_adr_poczta", mainAddress.PostOffice);
				dict.Add("sie_adr_powiat", mainAddress.County);
				dict.Add("sie_adr_gmina", mainAddress.Commune);
				dict.Add("sie_adr_wojew", mainAddress.Voivodoship);
			}

			// Head-office fields come from the company itself when it is the main one, else from
			// its Main link; with neither, no cen_ keys are added.
			var main = company.IsMain ? company : company.Main;
			if (main != null)
			{
				dict.Add("cen_nazwa", main.Name);
				dict.Add("cen_symbol", main.Symbol);
				dict.Add("cen_telefon", main.Phone);
				dict.Add("cen_email", main.Email);
				dict.Add("cen_godziny", main.Hours);
				dict.Add("cen_adres", main.Address);
				dict.Add("cen_adres_dl", main.Address.AddressWithPostCode);
				dict.Add("cen_adres_koresp", main.Address.AddressWithPostCode2Lines );
				dict.Add("cen_adr_msc", main.Address.City);
				dict.Add("cen_adr_ulica", main.Address.Street);
				dict.Add("cen_adr_nr", main.Address.Number);
				dict.Add("cen_adr_nr_d", main.Address.HouseNo);
				dict.Add("cen_adr_lok", main.Address.ApartmentNo);
				dict.Add("cen_adr_kod", main.Address.PostCode);
				dict.Add("cen_adr_poczta", main.Address.PostOffice);
				dict.Add("cen_adr_powiat", main.Address.County);
				dict.Add("cen_adr_gmina", main.Address.Commune);
				dict.Add("cen_adr_wojew", main.Address.Voivodoship);
			}

			return dict;
		}

		/// <summary>
		/// Signature bytes are returned only when the signature pad option was enabled at
		/// construction.
		/// </summary>
		private byte[] GetSignature()
		{
			if (_signaturePad)
				return PrincipalHelper.Identity.Signature;

			return null;
		}

		/// <summary>
		/// No identity gives null; an internal user or a blank full name gives a dotted line
		/// instead of a name.
		/// </summary>
		private string CurrentUserFullName()
		{
			var identity = PrincipalHelper.Identity;

			if (identity != null)
			{
				if (!identity.IsInternal && !string.IsNullOrWhiteSpace(identity.FullName))
				{
					return identity.FullName;
				}
				else
				{
					return ". . . . . . . . . . . . . . . . .";
				}
			}
			
			return null;
		}
	}
}
