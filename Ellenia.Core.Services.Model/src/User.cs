using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class User
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string Symbol { get; set; }
    public bool Internal { get; set; }
    public string Permissions { get; set; }
    public string Points { get; set; }
    public string Password { get; set; }
    public byte[] Signature { get; set; }
    public bool IsActive { get; set; }
    public bool IsBlocked { get; set; }
    public int Type { get; set; }
    public string Info { get; set; }
    public DateTime PasswordChanged { get; set; }
  }
}
