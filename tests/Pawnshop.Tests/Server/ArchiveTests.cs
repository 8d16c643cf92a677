/*
 * Checks archiving and restoring of old contract documents through IMaintenanceService on the
 * shared server fixture. OldDocument saves a loan dated two years back with Archived status and
 * one document, and returns that document's id. Text reads a document's content and treats missing
 * data as empty. The test archives once, moves that archive aside, archives again, then restores
 * the first archive and compares both documents' texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Xunit;

namespace Pawnshop.Tests.Server
{
    /// <summary>
    /// The archiving of old documents (the database menu's archive and restore dialogs) through
    /// IMaintenanceService on PostgreSQL.
    /// </summary>
    [Collection("Server")]
    public class ArchiveTests : PawnshopTests
    {
        public ArchiveTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>A loan paid off two years ago with one document, which archiving moves out.</summary>
        private int OldDocument(int point, string text)
        {
            // The loan and its status date are set two years back and its status to Archived, so
            // archiving takes its document.
            var loan = NewLoan(point);
            loan.Date = loan.StatusDate = Today.AddYears(-2);
            loan.Status = ContractStatus.Archived;
            var id = Events.SaveContract(loan, new List<Document> { new Document { Title = "Umowa", Type = "docx", Data = Encoding.UTF8.GetBytes(text) } }, null);
            // The names returned are keyed by document id, and the single key belongs to the one
            // saved document.
            return Events.GetEventDocumentNames(1, id).Keys.Single();
        }

        /// <summary>
        /// Null data reads as an empty string, which is what the final assertion expects for the
        /// second document.
        /// </summary>
        private string Text(int document) => Encoding.UTF8.GetString(Events.GetEventDocument(document).Data ?? new byte[0]);

        [Fact]
        public void AnArchiveIsWrittenUnderTheNameTheRestoreDialogTakesAndRestoresWhatItHeld()
        {
            var maintenance = Server.Get<IMaintenanceService>();
            var folder = Path.Combine(Server.Folder, "archives" + Guid.NewGuid().ToString("N"));
            var point = AddPoint();
            var first = OldDocument(point, "pierwszy");

            maintenance.ArchiveDatabase(folder, folder);
            // The first archiving writes exactly one file into the folder.
            var written = Assert.Single(Directory.GetFiles(folder));
            // The restore dialog (DatabaseRestoreViewModel) takes only names ending in ".arc".
            Assert.EndsWith(".arc", written);
            // The first archive is moved into a subfolder, so the second archiving writes beside
            // it rather than over it and the restore gets an explicit path.
            var archive = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "kopia")).FullName, Path.GetFileName(written));
            File.Move(written, archive);

            var second = OldDocument(point, "drugi");
            maintenance.ArchiveDatabase(folder, folder);
            // Right after the second archiving, the new document still reads 'drugi'.
            Assert.Equal("drugi", Text(second));

            // Only the first archive is restored; afterwards the first document's text is back and
            // the second reads empty.
            maintenance.RestoreDatabase(null, new[] { archive }, folder);
            Assert.Equal("pierwszy", Text(first));
            Assert.Equal("", Text(second));
        }
    }
}
