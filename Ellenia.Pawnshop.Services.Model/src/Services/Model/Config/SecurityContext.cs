/*
 * Serializable snapshot of a user's authentication state and rights; Permissions starts as an
 * empty array, not null.
 */
using System;

using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Config {
  [Serializable]
  public class SecurityContext {
    public SecurityContext() {
      this.Permissions = new string[] {};
    }

    public bool IsAuthenticated { get; set; }
    public bool IsInternal { get; set; }
    public string Symbol { get; set; }
    public string Name { get; set; }
    public string[] Permissions { get; set; }
  }
}
