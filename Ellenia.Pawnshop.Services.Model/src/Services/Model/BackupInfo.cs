/*
 * Holds a date and a path that together describe one backup.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
    public class BackupInfo
    {
        public DateTime Date { get; set; }
        public string Path { get; set; }
    }
}
