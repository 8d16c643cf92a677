/*
 * Holds a backup's date and file path, with no behavior of its own.
 */
using System;

namespace Ellenia.Core.Services.Model
{
  public class BackupInfo
  {
    public DateTime Date { get; set; }
    public string Path { get; set; }
  }
}
