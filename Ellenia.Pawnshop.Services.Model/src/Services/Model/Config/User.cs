/*
 * Serializable user account tied to a pawnshop through IdPawnshop; its permissions are held as a
 * single string and Id is read-only.
 */
using System;

using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Config {
  [Serializable]
  public class User {
    private int _id;

    public int Id { get { return _id; } }

    public int IdPawnshop { get; set; }
    public string Name { get; set; }
    public string Symbol { get; set; }
    public bool Internal { get; set; }
    public string Permissions { get; set; }
    public string Password { get; set; }
  }
}
