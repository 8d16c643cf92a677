/*
 * Builds Word (.docx) reports from templates by filling them with scalar codes and data tables,
 * then writes them to temporary or given files and opens or prints them. A caller first fills the
 * instance through the fluent Add and Clear methods, then calls Generate, GetData, NewFile or
 * File, each of which overwrites the shared _filePath, and finally Show or Print acts on that
 * path. Opening goes through the file's associated program or a configured editor, with optional
 * keystroke-driven printing, while printing to a named printer goes through Spire.Doc. The static
 * DoPrintout overloads wrap this sequence with an optional confirmation question, company-wide
 * codes, a wait cursor and error reporting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using log4net;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;
using Cursors = System.Windows.Input.Cursors;


namespace Ellenia.Core.Gui.Reports {

    public class ReportViewer : IDisposable {
        public const string CUSTOMERS = "Klienci";

        public const string CUSTOMERS_ITEM = "Klienci - dane klienta";

        public const string CUSTOMERS_SMS = "Klienci - zgoda na kontakt";

        public const string CUSTOMERS_LABEL = "Klienci - etykieta";

        public const string SETTINGS = "Ustawienia";
        public const string SCHEDULE_PLANNIG = "Terminarz - zadania zaplanowane";

        public const string SCHEDULE_HISTORY = "Terminarz - historia zadań wykonanych";

        /// <summary>
        /// Keys under which criteria text and a table title are stored among the plain codes, so
        /// templates can use them like any other code.
        /// </summary>
        public const string _tableInfo = "lista_opis";
        public const string _tableTitle = "lista_tytul";
        /// <summary>
        /// Scalar codes handed to ReportGenerator.GetWordReport; AddPlainCodes replaces the whole
        /// dictionary, which is why it is not readonly.
        /// </summary>
        private Dictionary<string, object> _plainCodes;
        private readonly DataSet _tableCodes;
        /// <summary>
        /// Shared suffix for temporary file names; it only grows when a candidate file is locked
        /// and is never reset, so later files of any name keep the raised number.
        /// </summary>
        private static int _sequence = 1;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ReportViewer));
        /// <summary>
        /// Path of the last produced file; Show(bool, string) and Print(string) act on it.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// Brings the launched program's window to the front so the keystrokes sent by StartProcess
        /// reach it.
        /// </summary>
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDefaultPrinter(string Name);

        public ReportViewer() {
            this._plainCodes = new Dictionary<string, object>();
            this._tableCodes = new DataSet();
            // Resolved once per viewer; supplies the editor program path that StartProcess checks.
            this.Settings = ServiceLocator.GetService<CoreSettings>();
        }

        public CoreSettings Settings { get; private set; }


        public ReportViewer ClearPlainCodes() {
            this._plainCodes.Clear();
            return this;
        }

        public ReportViewer AddPlainCodes(IDictionary<string, object> codes, string tableCriterions = null) {
            // ToDictionary throws ArgumentException on a key already present, so the same key can
            // only be added once until ClearPlainCodes; adding {"a":1} twice fails on the second
            // call.
            this._plainCodes = this._plainCodes.Concat(codes).ToDictionary(x => x.Key, y => y.Value);
            // Criteria text overwrites any _tableInfo value, including one that came in through
            // codes.
            if (!string.IsNullOrEmpty(tableCriterions))
                this._plainCodes[_tableInfo] = tableCriterions;
            return this;
        }

        public ReportViewer AddTableCodes(DataTable table) {
            // The table joins this viewer's DataSet and is disposed along with it in Dispose.
            this._tableCodes.Tables.Add(table);
            return this;
        }

        public ReportViewer AddTableCodes(DataTable table, string tableCriterions, string tableTitle = null) {
            this._tableCodes.Tables.Add(table);
            if (!string.IsNullOrEmpty(tableCriterions))
                this._plainCodes[_tableInfo] = tableCriterions;
            if (!string.IsNullOrEmpty(tableTitle))
                this._plainCodes[_tableTitle] = tableTitle;
            return this;
        }

        /// <summary>
        /// Renders each checked template in list order, optionally records it in documents, repeats
        /// its bytes Copies times and merges everything into one temporary file named after the
        /// first checked template.
        /// </summary>
        public ReportViewer Generate(IList<Template> templates, IList<Document> documents) {
            // Konfiguracja dokumentów
            string name = null;
            var docData = new List<DocData>();
            for (var i = 0; i < templates.Count; i++) {
                var t = templates[i];
                // A template closes its group when it is the last one or the next template has
                // DocPageBreak; unchecked neighbours still count here.
                var lastInGroup = i >= templates.Count - 1 || templates[i + 1].DocPageBreak;
                if (t.IsChecked) {
                    if (name == null)
                        name = t.Name;
                    var data = ReportGenerator.GetWordReport(GetTemplatePath(t.Name), this._tableCodes, this._plainCodes);
                    if (t.Save)
                        documents.Add(new Document { Title = t.Name, Data = data, Type = _ext });
                    // Copies of zero or less add no pages, although the rendered document can
                    // still be saved.
                    for (var j = 0; j < t.Copies; j++) {
                        var lastInCopies = j == t.Copies - 1;
                        // Break after a copy that is not the last when CopyPageBreak is set, or
                        // after the last copy of a group's final template; with Copies=2,
                        // CopyPageBreak=false and lastInGroup=true this gives false, then true.
                        docData.Add(new DocData { Bytes = data, PageBreak = t.CopyPageBreak && !lastInCopies || lastInGroup && lastInCopies });
                    }
                }
            }

            // With nothing to merge _filePath becomes null, so a later Show or Print does nothing.
            if (docData.Any()) {
                this._filePath = GetTemporaryFile(name);
                ReportGenerator.MergeDocuments(docData, this._filePath);
            }
            else
                this._filePath = null;
            return this;
        }

        /// <summary>
        /// Renders the template and writes it straight to destination, which then becomes the
        /// current file.
        /// </summary>
        public ReportViewer Generate(string template, string destination) {
            this._filePath = GetTemplatePath(template);
            var data = ReportGenerator.GetWordReport(this._filePath, this._tableCodes, this._plainCodes);
            this._filePath = destination;
            System.IO.File.WriteAllBytes(this._filePath, data);
            return this;
        }

        /// <summary>
        /// Merges already rendered parts; template only names the temporary file and no template is
        /// read.
        /// </summary>
        public ReportViewer Generate(string template, IList<DocData> docData) {
            this._filePath = GetTemporaryFile(template);
            ReportGenerator.MergeDocuments(docData, this._filePath);
            return this;
        }

        /// <summary>
        /// Returns rendered bytes without writing a file, leaving _filePath set to the template's
        /// own path.
        /// </summary>
        public byte[] GetData(string template) {
            this._filePath = GetTemplatePath(template);
            return ReportGenerator.GetWordReport(this._filePath, this._tableCodes, this._plainCodes);

        }

        /// <summary>
        /// Renders into a temporary .docx named after the template.
        /// </summary>
        public ReportViewer Generate(string template) {
            this._filePath = GetTemplatePath(template);
            var data = ReportGenerator.GetWordReport(this._filePath, this._tableCodes, this._plainCodes);
            this.File(template, _ext, data);
            return this;
        }

        /// <summary>
        /// Starts a blank document from the embedded default.docx resource, saved under a temporary
        /// name.
        /// </summary>
        public ReportViewer NewFile() {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ellenia.Core.Gui.Reports.default.docx")) {
                var data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return this.File("Nowy dokument", _ext, data);
            }
        }

        public const string _ext = "docx";

        /// <summary>
        /// GetTemporaryFile may raise _sequence if the usual name is locked by another process.
        /// </summary>
        public ReportViewer File(string name, string ext, byte[] data) {
            this._filePath = GetTemporaryFile(name, ext);
            System.IO.File.WriteAllBytes(this._filePath, data);
            return this;
        }

        public void Show(bool autoPrinting, string parameters) {
            this.Show(this._filePath, autoPrinting, parameters);
        }

        /// <summary>
        /// An empty or null path is ignored; one copy is requested when printing by keystrokes.
        /// </summary>
        public void Show(string path, bool autoPrinting, string parameters) {
            // Wyświetl dokument w domyślnym programie(o ile istnieje)
            if (!string.IsNullOrEmpty(path))
                this.StartProcess(path, 1, autoPrinting, parameters);
        }

        public void Print(string path, string printer) {
            if (string.IsNullOrEmpty(path))
                return;

            // Druk dokumentu na określonej drukarce.
            using (var document = new Spire.Doc.Document(path)) {
                var dialog = new PrintDialog();
                document.PrintDialog = dialog;

                var printItem = document.PrintDocument;
                // The printer name applies to this job only, and the StandardPrintController sends
                // it without a status window.
                printItem.PrinterSettings.PrinterName = printer;
                printItem.PrintController = new System.Drawing.Printing.StandardPrintController();
                printItem.Print();
            }
        }

        public void Print(string printer) {
            this.Print(this._filePath, printer);
        }

        /// <summary>
        /// Opens the file either through its association or the configured editor, and with
        /// printDirect drives the program's print dialog by simulated keys.
        /// </summary>
        private void StartProcess(string path, int copies, bool printDirect, string parameters) {
            try {
                // The check is case-sensitive, so a path ending in ".DOCX" uses the default
                // handling.
                var docFormat = path.EndsWith(".docx");
                // The custom editor is used only when the setting is filled in and the file
                // exists.
                var existEditor = !string.IsNullOrWhiteSpace(this.Settings.EditorProgram) && System.IO.File.Exists(this.Settings.EditorProgram);
                ProcessStartInfo startInfo;

                // domyślna obsługa pliku
                if (!docFormat || !existEditor) {
                    // The document path itself is started, so the program registered for its
                    // extension opens it.
                    startInfo = new ProcessStartInfo {
                        FileName = path
                    };
                }
                // własny edytor lub pygnać z parametrami
                else {
                    startInfo = new ProcessStartInfo {
                        FileName = this.Settings.EditorProgram,
                        Arguments = this.GetProgramArgs(path, parameters),
                        UseShellExecute = false // potrzebny jeżeli chcemy ustawić ścieżkę bezwględną do pliku
                    };
                }


                using (var process = Process.Start(startInfo)) {
                    // Process.Start returns null when no new process is started, and then no keys
                    // are sent.
                    if (printDirect && process != null) {
                        process.WaitForInputIdle();

                        // Nie wszystkie aplikacje natychmiast ustawiają odpowiedni focus na swoich oknach przez co całe procesowanie nam leci w zbożne pszesz.
                        Thread.Sleep(500);

                        // Ustawienie na pierwszym plamie aplikacji do autodruku
                        SetForegroundWindow(process.MainWindowHandle);

                        _logger.Info("print direct");
                        // Ctrl+P opens the print dialog and the copy count is typed into its
                        // focused field.
                        SendKeys.SendWait("^p");
                        // Znaki specjalne w System.Windows.Forms.SendKeys
                        // Znak:	Zastępuje naciśnięcie klawisza
                        // ^	CTRL
                        // +	SHIFT
                        // %	ALT
                        // ~	ENTER
                        SendKeys.SendWait($"{copies}");

                        // Enter confirms printing, then Alt+F4 closes the program.
                        SendKeys.SendWait("~%{F4}");
                    }
                }
            }
            catch (Exception ex) {
                // Any failure, including one during the keystroke steps, is logged and rethrown
                // with the extension and a suggested program: Word Viewer for .docx, otherwise
                // Paint.
                _logger.Error("StartProcess - error", ex);
                var ext = Path.GetExtension(path) ?? "";
                var defaultProgram = ext.Equals(".docx", StringComparison.CurrentCultureIgnoreCase) ? "Word Viewer" : "Paint";
                throw new DocumentProgramException(ex, ext, defaultProgram);
            }
        }

        /// <summary>
        /// The path is always quoted; with path C:\a.docx, args "/q &lt;dokument&gt;" give /q
        /// "C:\a.docx", args "/q" give "C:\a.docx" /q, and blank args give "C:\a.docx".
        /// </summary>
        private string GetProgramArgs(string path, string args) {
            if (string.IsNullOrWhiteSpace(args))
                return $"\"{path}\"";
            if (args.Contains("<dokument>"))
                return args.Replace("<dokument>", "\"" + path + "\"");
            return $"\"{path}\" {args}";
        }

        /// <summary>
        /// Name plus sequence, for example Faktura1.docx; if the existing file cannot be opened
        /// exclusively or deleted, the sequence rises and Faktura2.docx is tried next.
        /// </summary>
        public static string GetTemporaryFile(string name, string ext = null) {
            var path = $"{Folders.TemporaryPath}{name}{_sequence}.{ext ?? _ext}";
            try {
                DeleteFile(path);
                return path;
            }
            catch (Exception) {
                _sequence++;
                return GetTemporaryFile(name, ext);
            }
        }


        /// <summary>
        /// A template in the user folder takes precedence; otherwise the shared folder path is
        /// returned whether or not the file exists there.
        /// </summary>
        public static string GetTemplatePath(string name) {
            var path = string.Format("{0}{1}.{2}", Folders.TemplatesUserPath, name, _ext);
            if (!System.IO.File.Exists(path))
                path = string.Format("{0}{1}.{2}", Folders.TemplatesPath, name, _ext);
            return path;
        }

        /// <summary>
        /// Opening with FileShare.None throws while another process holds the file, which stops the
        /// delete and signals GetTemporaryFile to pick another name.
        /// </summary>
        private static void DeleteFile(string filePath) {
            var fi = new FileInfo(filePath);
            if (fi.Exists) {
                // Check wether or not another proccess using the specified file
                using (fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                fi.Delete();
            }
        }

        /// <summary>
        /// Only the DataSet is released; plain codes and files written to disk are left in place.
        /// </summary>
        public void Dispose() {
            if (this._tableCodes != null)
                this._tableCodes.Dispose();
        }

        public static void DoPrintout(string question, Action<ReportViewer> action, string printer, bool handleException, bool autoprinting, bool signaturePad, bool parameters) {
            try {
                if (!string.IsNullOrEmpty(question)) {
                    // When printing would be automatic or use editor parameters, the question box
                    // offers a preview action that switches both off, so the document only opens
                    // for viewing.
                    var confirmation = (autoprinting || parameters) ? new MessageBoxAction {
                        Title = "Podgląd wydruku",
                        Icon = "preview.png",
                        Action = () => {
                            autoprinting = false;
                            parameters = false;
                        }
                    } : null;
                    // Declining the question ends the printout before any report is built.
                    if (!MessageBox.ShowQuestion(question, confirmation))
                        return;
                }
                // Company codes go in first, so the action adding a code with the same key makes
                // AddPlainCodes throw.
                var view = new ReportViewer()
                    .AddPlainCodes(new GlobalCodes(signaturePad).GetItemCodes(PrincipalHelper.Identity.Company));
                using (new OverrideCursor(Cursors.Wait)) {
                    // The action fills codes and generates the file; with no printer it is shown,
                    // with editor arguments from settings when parameters is set, otherwise
                    // printed.
                    action(view);
                    if (string.IsNullOrEmpty(printer))
                        view.Show(autoprinting, parameters ? view.Settings.EditorProgramArgs : null);
                    else
                        view.Print(printer);
                }
            }
            catch (Exception ex) {
                // Errors are either shown to the user or wrapped and passed to the caller.
                if(handleException)
                    MessageBox.ShowError("Błąd podczas generowania raportu", ex);
                else {
                    throw new Exception("Błąd podczas generowania raportu", ex);
                };
            }
        }

        /// <summary>
        /// Takes auto-printing and signature pad from settings and always allows editor parameters.
        /// </summary>
        public static void DoPrintout(string question, Action<ReportViewer> action, string printer = null, bool handleException = true) {
            var settings = ServiceLocator.GetService<CoreSettings>();
            DoPrintout(question, action, printer, handleException, settings.AutoPrinting, settings.SignaturePad, true);
        }

        /// <summary>
        /// Asks no question and lets errors reach the caller.
        /// </summary>
        public static void DoPrintout(Action<ReportViewer> action, string printer = null) {
            DoPrintout(null, action, printer, false);
        }
    }

    /// <summary>
    /// Carries a Polish message telling the user to check that a program for the extension is
    /// installed, set as default and working.
    /// </summary>
    public class DocumentProgramException : Exception {
        public DocumentProgramException(Exception ex, string ext, string defaultProgram) : base($"Wystąpił błąd podczas próby otwarcia dokumentu w zewnętrznej aplikacji obsługującej pliki {ext}{Environment.NewLine}" + $"Najczęstszą przyczyną problemów jest brak domyślnego programu obsługującego pliki z rozszerzeniem {ext}. Upewnij się że:{Environment.NewLine}" + $" - Masz zainstalowany program obsługujący pliki {ext} (np. program '{defaultProgram}'){Environment.NewLine}" + $" - Program ten jest ustawiony jako domyślny (w tym celu otwórz: 'Panel sterowania->Programy domyślne' wybierz opcję: 'Ustaw programy domyślne'. Odszukaj na liście program '{defaultProgram}', zaznacz go i wybierz opcję: 'Ustaw ten program jako domyślny'){Environment.NewLine}" + $" - Program ten działa poprawnie. (jeśli przy próbie otwarcia pliku z rozszerzeniem {ext} występują problemy, należy przeinstalować program '{defaultProgram}'.){Environment.NewLine}", ex) { }
    }
}
