/*
 * Provides a dialog where the user picks an XML file of customer data and, once they confirm, runs
 * a background task that ends by showing a message and shutting the application down. Setting
 * OperationStarted disables saving and, through RaiseCanExecuteCommands, file selection; changing
 * FilePath refreshes both commands as well. The export routine serializes every customer from the
 * service's data loader as a List<Customer> into the chosen file. The import routine reads such a
 * list back and hands it to the customer service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Args;

using Ellenia.Pawnshop.Gui.View.Components;
using Ellenia.Pawnshop.Gui.View.Main;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;

using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Configuration.Store;

using Microsoft.Win32;

using Settings = Ellenia.Pawnshop.Gui.Properties.Settings;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
namespace Ellenia.Pawnshop.Gui.Model.Main
{
    public class CustomerImportExportViewModel : DialogModel
    {
        readonly ICustomerService _customerService;
        int _operationType;
        string _filePath;
        
        //Progress variables
        bool _operationStarted;
        

        public CustomerImportExportViewModel() : base(new CustomerImportExportView())
        {


            // The customer service is resolved once here and is the source and target for both the
            // export and the import routines.
            _customerService = ServiceLocator.GetService<ICustomerService>();

            SaveText = "Importuj dane klientów";


            // File selection is available only while no operation is running;
            // RaiseCanExecuteCommands re-evaluates this condition.
            SelectFileCommand = new DelegateCommand(
                OnSelectFile,
                () => !OperationStarted);
        }

        public DelegateCommand SelectFileCommand { get; set; }

        /// <summary>
        /// Otwarcie dialogu z wyborem pliku z danymi klientów
        /// </summary>
        void OnSelectFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = "Pliki eksportu danych (*.xml)|*.xml",
                InitialDirectory = Folders.BackupsPath
            };

            // ShowDialog returns a nullable bool, and only true (confirmed) replaces FilePath, so
            // cancelling keeps the earlier path.
            var result = fileDialog.ShowDialog(View);

            if (result.HasValue && result.Value == true)
                FilePath = fileDialog.FileName;
        }

        public int OperationType
        {
            get { return _operationType; }
            set
            
            {
                SetProperty(ref _operationType, value, () => OperationType);

            }
        }

        //ścieżka do pliku
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                SetProperty(ref _filePath, value, () => FilePath);
                RaiseCanExecuteCommands();
            }
        }

        public bool OperationStarted
        {
            get { return _operationStarted; }
            set
            {
                // SaveEnabled is turned off before the change is announced, so Save is disabled as
                // soon as an operation starts.
                base.SaveEnabled = !value;
                
                SetProperty(ref _operationStarted, value, () => OperationStarted);
                RaiseCanExecuteCommands();

            }
        }


        /// <summary>
        /// Sprawdzanie poprawności formularza
        /// </summary>
        /// <returns></returns>
        protected override bool OnValidate(int page)
        {
            // The predicate flags a null or empty path with the message, so Save cannot pass
            // validation until a file is chosen.
            Validate(() => FilePath, x => string.IsNullOrEmpty(x), "Wskaż plik danych klientów!");

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // If the user declines the overwrite warning, the method returns false before any
            // state changes or any task is created.
            if (!MessageBox.ShowQuestion("Uwaga! Wykonanie tej operacji spowoduje nadpisanie bieżącej bazy danych programu. Czy na pewno chcesz kontynuować?", show_cancel: true))
                return false;

            OperationStarted = true;
            // The task is created unstarted, so its continuation is attached before Start is
            // called.
            Task createDatabaseTask = new Task(() => 
            { 
                
            });
            // The continuation uses the synchronization context captured on the calling thread,
            // and it also marshals its work through the view's dispatcher.
            createDatabaseTask.ContinueWith((t) =>
            {
                View.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Exception is non-null only when the task faulted; either way a message is
                    // shown.
                    if (createDatabaseTask.Exception != null)
                        MessageBox.ShowError("Wystąpił błąd podczas odtwarzania baz danych programu. Wymagane jest ponowne uruchomienie programu.", createDatabaseTask.Exception);
                    else
                        MessageBox.ShowMessage("Zakończenie operacji wymaga ponownego uruchomienia programu.");

                    // The application shuts down after both success and failure, matching the
                    // restart the messages ask for.
                    Application.Current.Shutdown();
                }));
            }, TaskScheduler.FromCurrentSynchronizationContext());
            createDatabaseTask.Start();


            return false;
        }

       

        
        void RaiseCanExecuteCommands()
        {
            SelectFileCommand.RaiseCanExecuteCommand();
            SaveCommand.RaiseCanExecuteCommand();
        }

        void ExportData()
        {
            // The cast needs the customer service to also implement IDataLoaderService; otherwise
            // `as` yields null and the call throws.
            IList<Customer>  customers = (_customerService as IDataLoaderService).GetDataLoader(typeof(Customer)).GetDataItems<Customer>();

            XmlSerializer deserializer = new XmlSerializer(typeof(List<Customer>));
            // This StreamWriter constructor creates the file or overwrites an existing one at
            // FilePath.
            using (StreamWriter stream = new StreamWriter(FilePath))
            {
                // The items are copied into a List<Customer> because the serializer was built for
                // exactly that type.
                deserializer.Serialize(stream, new List<Customer>(customers));
            }

        }

        void ImportData()
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(List<Customer>));
            // The file is opened read-only and others may still read it. The reader prohibits DTDs
            // and has no resolver, so a DOCTYPE raises an XmlException and no external resources
            // are loaded.
            using (FileStream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                // Deserialize returns object. The cast holds because the serializer's root type is
                // List<Customer>, and the whole list goes to ImportData in one call.
                IList<Customer> customers = (IList<Customer>)deserializer.Deserialize(reader);
                _customerService.ImportData(customers);
            }

        }
    }

}
