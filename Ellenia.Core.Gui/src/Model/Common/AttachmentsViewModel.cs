/*
 * Keeps an in-memory list of attached documents. Adding scans a page with the configured
 * resolution and quality, asks for a title in a modal dialog, and appends a jpg document only if
 * that dialog was saved. Deleting removes an item, and showing opens it in a report viewer.
 */
using System;
using System.Collections.ObjectModel;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Gui.Scanner;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Core.Gui.Model.Common
{
    public class AttachmentsViewModel : ViewModel
    {
        /// <summary>
        /// One scanner per view model, used for every add.
        /// </summary>
        private readonly IScanner _scanner;
        private readonly int _dpi;
        private readonly int _quality;
        
        public AttachmentsViewModel(int dpi, int quality)
        {
            _scanner = new Scanner.Scanner();
            _dpi = dpi;
            _quality = quality;

            AddAttachmentCommand = new DelegateCommand(OnAddAttachment);
            DeleteAttachmentCommand = new DelegateCommand<Document>(OnDeleteAttachment);
            ShowAttachmentCommand = new DelegateCommand<Document>(OnShowAttachment);

            Items = new ObservableCollection<Document>();
        }

        public ObservableCollection<Document> Items
        {
            get; 
            private set;
        }

        public DelegateCommand AddAttachmentCommand
        {
            get;
            private set;
        }
        private void OnAddAttachment()
        {
            if (!_scanner.IsReady())
            {
                // No scan happens when the scanner is not ready; the user only sees an error.
                MessageBox.ShowError("Program nie może się podłączyć do skanera!", new Exception("Twój skaner jest niedostępny lub nie obsługuje standardu WMI."));
            }
            else
            {                
                byte[] data = _scanner.ScanDocument(_dpi, _quality);

                // A null scan result adds nothing and opens no dialog.
                if (data != null)
                {
                    var viewModel = new AttachmentNameViewModel();
                    // Cancelling the title dialog discards the scanned data.
                    if (viewModel.Show())
                    {
                        Items.Add(new Document { Data = data, Title = viewModel.Title, Type = "jpg" });
                    }
                }
            }
        }

        public DelegateCommand<Document> DeleteAttachmentCommand
        {
            get;
            private set;
        }
        private void OnDeleteAttachment(Document document)
        {
            // A document that is not in the list, including null, leaves the list unchanged.
            if (Items.Contains(document))
                Items.Remove(document);
        }

        public DelegateCommand<Document> ShowAttachmentCommand
        {
            get;
            private set;
        }
        private void OnShowAttachment(Document document)
        {
            new ReportViewer().File(document.Title, document.Type, document.Data).Show(false, null);
        }
    }
}
