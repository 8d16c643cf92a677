/*
 * Serializable record of one pawnshop branch, holding its contact, tax, bank and owner details,
 * with Main pointing to another Pawnshop. The constructor starts it with an empty Address. The
 * Address setter copies the new address's Id into IdAddress. Assigning null leaves the previous
 * IdAddress in place.
 */
using System;

using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Services.Model.Config {
  [Serializable]
  public class Pawnshop {
    private int _id;

    private Address _address;

    public Pawnshop() {
      this.Address = new Address();
    }

    public int Id { get { return _id; } }

    public bool IsMain { get; set; }
    public int IdAddress { get; set; }
    public string Symbol { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Joins FirstName and LastName with one space, so if both are null the result is a single
    /// space.
    /// </summary>
    public string Owner { get { return String.Format("{0} {1}", this.FirstName, this.LastName); } }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Nip { get; set; }
    public string BankName { get; set; }
    public string BankAccount { get; set; }
    public string Hours { get; set; }
    public bool VatPayer { get; set; }

    public bool IsCurrent {
      get {
        var identity = PrincipalHelper.Identity as PawnshopIdentity;
        // False when the current identity is not a PawnshopIdentity; otherwise true only when Id
        // equals the identity's IdPawnshop.
        return identity != null && this.Id == identity.IdPawnshop;
      }
    }

    public Address Address {
      get { return _address; }
      set {
        _address = value;

        if (value != null) {
          this.IdAddress = value.Id;
        }
      }
    }

    public Pawnshop Main { get; set; }
    public int TotalCount { get; set; }

    public int Type { get; set; }

    public string TaxOffice { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Description1 { get; set; }
    public string Description2 { get; set; }
  }
}
