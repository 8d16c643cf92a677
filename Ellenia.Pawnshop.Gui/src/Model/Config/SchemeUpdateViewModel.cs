/*
 * A generic dialog that edits a Scheme: its name, numbering type, number prefix and its list of
 * document templates. The constructor copies the item's values into bindable properties and wraps
 * each template in a TemplateViewModel. Commands then add a .docx template picked from one of two
 * allowed folders, remove a template, or preview a template. The Scheme itself is only changed in
 * OnSaving, which writes the fields back, rebuilds the template list and sends the scheme to the
 * service with the Duplicate flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Gui.Properties;
using Microsoft.Win32;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	///<summary>
	/// Obsluga dialogu edycji/dodawania schematu umow
	///</summary>
	public class SchemeUpdateViewModel<T> : DialogModel<T>, ISchemeUpdateViewModel where T : Scheme{
		#region Fields

		protected Services.Model.IConfigurationService _configService;
		private string _name;
		private int? _numberType;
		private string _numberPrefix;

		#endregion

		#region Properties

		/// <summary>
		/// This flag is passed unchanged to UpdateScheme when saving. It defaults to false.
		/// </summary>
		public bool Duplicate { get; set; }

		public string Name {
			get { return _name; }
			set { SetProperty(ref _name, value, () => Name); }
		}

		public int? NumberType {
			get { return _numberType; }
			set { SetProperty(ref _numberType, value, () => NumberType); }
		}

		public string NumberPrefix {
			get { return _numberPrefix; }
			set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
		}

		public ObservableCollection<TemplateViewModel> Templates { get; set; }

		/// <summary>The numbering kinds of NumberType (NumberingType).</summary>
		public System.Collections.Generic.IDictionary<int, string> NumberTypes {
			// A new dictionary is built on every read. Keys 0 to 3 are the int values NumberType
			// holds, and they are cast to NumberingType when saving.
			get { return new System.Collections.Generic.Dictionary<int, string> { { 0, "numer/rok" }, { 1, "numer/miesiąc/rok" }, { 2, "dowolny" }, { 3, "ręcznie" } }; }
		}

		#region Source Item

		public TemplateViewModel SelectedTemplate { get; set; }

		#endregion

		#region Commands

		/// <summary>
		/// Dodanie wiersza
		/// </summary>
		public DelegateCommand AddTemplateCommand { get; private set; }

		/// <summary>
		/// Usunięcie wiersza
		/// </summary>
		public DelegateCommand DeleteTemplateCommand { get; private set; }

		/// <summary>
		/// Podgląd szablonu
		/// </summary>
		public DelegateCommand ShowDocumentCommand { get; private set; }

		#endregion
		#endregion

		#region Constructors

		public SchemeUpdateViewModel(T item, Window view)
			: base(view)
		{
			_configService = ServiceLocator.GetService<Services.Model.IConfigurationService>();

			// Inicjalizacja modelu
			Item = item;
			Name = Item.Name;
			// The nullable enum is kept as int? for binding and converted back in OnSaving.
			NumberType = (int?)Item.NumberType;
			NumberPrefix = Item.NumberPrefix;
			// Edits and removals change only these wrappers. Item.Templates stays untouched until
			// OnSaving.
			Templates = new ObservableCollection<TemplateViewModel>(item.Templates.Select(x => new TemplateViewModel(x)));

			// Inicjalizacja poleceń
			AddTemplateCommand = new DelegateCommand(OnAddTemplate);
			DeleteTemplateCommand = new DelegateCommand(OnDeleteTemplate);
			ShowDocumentCommand = new DelegateCommand(OnShowDocument);
		}

		#endregion

		#region Commands Actions

		private void OnAddTemplate() {
			OpenFileDialog dlg = new OpenFileDialog {
				InitialDirectory = Folders.TemplatesPath,
				DefaultExt = ".docx",
				Filter = "Pliki szablonów pism (*.docx)|*.docx"
			};
			// This handler runs while the dialog is still open. Setting Cancel keeps the dialog
			// open, so an invalid choice never reaches the code below.
			dlg.FileOk += (x, y) => {
			              	var fi = new FileInfo(dlg.FileName);
			              	// A trailing backslash is added to the directory before a
			              	// case-insensitive compare, so a file directly inside either folder
			              	// matches. A file in a subfolder does not match.
			              	if (String.Compare(fi.Directory.FullName + "\\", Folders.TemplatesPath, true) != 0 &&
			              		String.Compare(fi.Directory.FullName + "\\", Folders.TemplatesUserPath, true) != 0) {
			              		MessageBox.ShowError("Szablon musi znajdować się w katalogu: 'Szablony' lub 'Szablony\\Użytkownika'.");
			              		y.Cancel = true;
			              	}
			              	// Templates are identified by file name without extension, so
			              	// "umowa.docx" becomes "umowa". Both checks can fire for the same file
			              	// and show two errors.
			              	if (Templates.Any(a => a.Name == fi.Name.Replace(fi.Extension, ""))) {
			              		MessageBox.ShowError("Wybrany szablon znajduje się już na liście szablonów.");
			              		y.Cancel = true;
			              	}
			              };
			if (dlg.ShowDialog() == true) {
				var fi = new FileInfo(dlg.FileName);
				// New templates default to one copy, checked, a page break between copies and Save
				// enabled.
				Templates.Add(new TemplateViewModel(new Template {
					Name = fi.Name.Replace(fi.Extension, ""),
					Copies = 1,
					IsChecked = true,
					CopyPageBreak = true,
					Save = true
				}));
			}
		}

		private void OnDeleteTemplate() {
			// The row comes from the command's Parameter. A missing or wrong-typed parameter makes
			// the command do nothing.
			TemplateViewModel template = DeleteTemplateCommand.Parameter as TemplateViewModel;
			if (template != null) Templates.Remove(template);
		}

		private void OnShowDocument() {
			TemplateViewModel template = ShowDocumentCommand.Parameter as TemplateViewModel;
			if (template != null) {
				try {
					// The file path is resolved from the template name only.
					string path = ReportViewer.GetTemplatePath(template.Name);

					ReportViewer viewer = new ReportViewer();
					viewer.Show(path, false, null);
				} catch (Exception ex) {
					// Failures while resolving the path or opening the viewer are shown, not
					// thrown.
					MessageBox.ShowError("Błąd edycji szablonu", ex);
				}
			}
		}

		#endregion

		#region Business Rules
		protected override bool OnValidate(int page) {
			// Only null and empty names are rejected. A whitespace-only name passes this check.
			Validate(() => Name, x => string.IsNullOrEmpty(x), Resources.ERROR_SCHEME_NAME_EMPTY);

			return base.OnValidate(page);
		}

		protected override bool OnSaving() {
			Item.Name = Name;
			Item.NumberPrefix = NumberPrefix;
			Item.NumberType = (NumberingType?)NumberType;
			// The template list is rebuilt from scratch in the dialog's order. The fifth
			// NewTemplate argument is always false here.
			Item.Templates.Clear();
			foreach (TemplateViewModel tmvm in Templates) {
				Template t = Item.NewTemplate(tmvm.Name, tmvm.Copies, tmvm.IsChecked, tmvm.CopyPageBreak, false, tmvm.Save);
				Item.Templates.Add(t);
			}
			// Exceptions from the service are not caught here, so they reach the caller. True is
			// returned only after the update call returns.
			_configService.UpdateScheme(Item, Duplicate, Global.PawnshopId, PrincipalHelper.Identity.Name);

			return true;
		}

		#endregion

	}

}
