using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Contact with the customer about a contract: a note, a call or an SMS.
    /// </summary>
    [Serializable]
    public class Contact : Event
    {
        public static IDictionary<int, string> ContactTypes => new Dictionary<int, string>
        {
            { ContactType.Phone, "Telefon" },
            { ContactType.Sms, "SMS" },
            { ContactType.Email, "E-mail" },
            { ContactType.Letter, "List" }
        };

        public int Type { get; set; }
        /// <summary>Made by the program (automatic SMS), not by a user.</summary>
        public bool Auto { get; set; }
        public Number ContractNo { get; set; }
        public SmsInfo SmsInfo { get; set; }

        public string TypeDesc => ContactTypes.TryGetValue(Type, out var desc) ? desc : null;

        public override string Operation => "Kontakt";
    }

    /// <summary>
    /// Values of <see cref="Contact.Type"/> and ContactScheme.ContactType.
    /// </summary>
    public static class ContactType
    {
        public const int Phone = 1;
        public const int Sms = 2;
        public const int Email = 3;
        public const int Letter = 4;
    }

    /// <summary>
    /// Contract kinds a contact scheme refers to (ContactScheme.SubType).
    /// </summary>
    public static class ContactSubType
    {
        public const int Loan = ContactScheme.REFERS_TO_LOANS;
        public const int Purchase = ContactScheme.REFERS_TO_PURCHASE;
    }
}
