using System;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Zdarzenie'.</summary>
    [Serializable]
    public class Event
    {
        /// <summary>Identyfikator zdarzenia.</summary>
        /// <remarks>Pole bazy danych - Events.Id</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Id { get; set; }
        
        /// <summary>Identyfikator oddziału operatora na którym zostało wygenerowane zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.IdCompany</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCompany { get; set; }

        /// <summary>Identyfikator 'schematu zdarzeń' po którym jest rozpoznawany typ zdarzenia.</summary>
        /// <remarks>Pole bazy danych - Events.IdSchema</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int? IdSchema { get; set; }

        /// <summary>Identyfikator umowy dla którego zostało wygenerowane zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.IdContract</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int? IdContract { get; set; }

        /// <summary>Symbol operatora który wygenerował zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.UserSymbol</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string UserSymbol { get; set; }

        /// <summary>Data wygenerowania zdarzenia.</summary>
        /// <remarks>Pole bazy danych - Events.Date</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime Date { get; set; }

        /// <summary>Godzina wygenerowania zdarzenia.</summary>
        /// <remarks>Pole bazy danych - Events.Time</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime? Time { get; set; }

        /// <summary>Saldo w kasie na jakim zostało wygenerowany zdarzenie. Pole tymczasowo wykorzystowane z powodu wydajności przy budowie modelu 'SaldoManager'.</summary>
        /// <remarks>Pole bazy danych - Events.Balance</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Balance { get; set; }

        /// <summary>Opis zdarzenia widoczny publicznie np. po stronie klienta w porównaniu z polem RegDescription, które jest wykorzystywane pod kątem wewnętrznych akcji firmy.</summary>
        /// <remarks>Pole bazy danych - Events.Description</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string Description { get; set; }

        /// <summary>Opis wewnętrzny zdarzenia wykorzystywany jako hermetyczny opis w raportach menadżerskich.</summary>
        /// <remarks>Pole bazy danych - Events.RegDescription</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string RegDescription { get; set; }

        /// <summary>Schemat zdarzenia.</summary>
        /// <remarks>Relacja wielu do jednego na zasadzie: wiele jednostek modelu "zdarzenie" do jednej jednostki modelu "schemat zdarzenia" poprzez właściwość mostkującą IdSchemat.</remarks>
        /// <value>Referencja: <see cref="Ellenia.Core.Services.Model.Config.Scheme" />.</value>
        public Ellenia.Core.Services.Model.Config.Scheme Schema
        {
            get
            {
                return _schema;
            }
            set
            {
                _schema = value;
                // IdSchema follows the scheme only when a scheme is assigned; setting null keeps
                // the previous IdSchema, so the two can disagree afterwards.
                if (null != value)
                    this.IdSchema = value.Id;
            }
        }
        
        /// <summary>Dowód księgowy przypisany do zdarzenia.</summary>
        public virtual string Identifier
        {
            // The base event has no accounting document; subclasses that carry a document number
            // override this and return it as text.
            get { return null; }
        }

        /// <summary>Opis operacji finansowej wykonanej przez zdarzenie.</summary>
        public virtual string Operation
        {
            // Null means the base event names no operation; each cash event subclass returns its
            // own label.
            get { return null; }
        }
        
        /// <summary>Ustawia dodatkowe parametry zdarzenia na podstawie 'identyfikatora bezpieczeństwa'.</summary>
        /// <param name="user">Symbol użytkownika aplikacji. Jeśli wartość <b>null</b> - użytkownik z bieżącej sesji.</param>
        public void SetIdentityData(string user)
        {
            // The time is stamped only for events dated today, so back-dated events keep whatever
            // Time they already had, possibly null.
            if (this.Date.Date == DateTime.Today)
                this.Time = DateTime.Now.ToLocalTime();

            // With no identity in the session, neither the user symbol nor the branch is set, even
            // when a user symbol is passed in.
            var i = PrincipalHelper.Identity;

            if (null != i)
            {
                // An explicit user symbol wins over the session name; null falls back to the name
                // of the logged-in identity.
                this.UserSymbol = user != null ? user : i.Name;
                // The branch always comes from the session identity, never from the user argument.
                this.IdCompany = i.Company.Id;
            }
        }
        
        /// <summary>Konstruktor inicjuje pusty obiekt typu <b>Event</b>.</summary>
        public Event()
        {
            
        }

        public Ellenia.Core.Services.Model.Config.Scheme _schema;
    }
}
