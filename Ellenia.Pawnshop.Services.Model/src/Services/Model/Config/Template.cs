/*
 * Serializable print template settings linked to a Scheme. Assigning a non-null Scheme stores its
 * Id in a private field, and Detach resets both stored ids to zero.
 */
using System;

using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Config {
  [Serializable]
  public class Template {
    private int _id;

    private int _idScheme;
    private Scheme _scheme;

    public Template() {}

    public Template(Scheme scheme) {
      this.Scheme = scheme;
    }

    public int Id { get { return _id; } }

    public bool IsChecked { get; set; }
    public string Name { get; set; }
    public int Copies { get; set; }
    public bool CopyPageBreak { get; set; }
    public bool Save { get; set; }
    public string Printer { get; set; }

    public Scheme Scheme {
      get { return _scheme; }
      set {
        _scheme = value;

        if (value != null) {
          _idScheme = value.Id;
        }
      }
    }

    /// <summary>
    /// Builds a new array on every read, holding the copy choices 1 to 4.
    /// </summary>
    public int[] MaxCopies { get { return new[] {1, 2, 3, 4}; } }

    public Template Duplicate() {
      return null;
    }

    internal void Detach() {
      _id = 0;
      _idScheme = 0;
    }
  }
}
