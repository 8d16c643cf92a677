/*
 * Generic base for event wizards whose steps follow a scheme of type T and can capture a customer
 * signature on a signature pad. Selecting a scheme decides whether the pad is used, raises
 * SignatureEnabled and calls the SetScheme hook that derived classes override. While the pad is in
 * use, it is started on entering the last page and stopped on leaving that page or closing the
 * dialog. Validation of the last page first demands an acceptable signature, and derived classes
 * read it as bytes through GetCustomerSignature.
 */
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.SignaturePad;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using System.Collections.Generic;
using System.Drawing;
using Ellenia.Core.Gui.Extensions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using System.Windows;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
	public class EventWizardDialogModel<T> : WizardDialogModel where T : Scheme
	{
		protected IEventsService _eventsService;
		protected IConfigurationService _configurationService;

		public EventWizardDialogModel(Window view, int pages)
			: base(view, pages)
		{
			_eventsService = ServiceLocator.GetService<IEventsService>();
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			OtherData = new OtherDataViewModel();
			DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");
		}

		protected override bool OnValidate(int page)
		{
			if (IsLastPage(page) && !ValidateCustomerSignature())
				return false;

			return base.OnValidate(page);
		}

		protected override void OnClosed()
		{
			if (SignatureEnabled)
				SignatureHost.Stop(false);
			base.OnClosed();
		}

		protected override void OnSelectedPageChanged()
		{
			if (SignatureEnabled)
			{
				// Start is delayed by 100 ms and is only attempted when the pad is not already
				// connected.
				if (SelectedPage == _pages - 1)
				{
					if (!SignatureHost.SignaturePad.IsConnected)
						ActionExtensions.StartWithDelay(() => SignatureHost.Start(new Parameters { PenSize = (Global.Settings.SignaturePadPen) }), 100);
				}
				else if (SignatureHost.SignaturePad.IsConnected)
					SignatureHost.Stop(false);
				base.OnSelectedPageChanged();
			}
			else
			{
				// Without a signature, Save appears on the page before the last and Next is hidden
				// there, so the user can't move on to the last page. The base handler is not
				// called in this branch.
				var saveVisibility = SelectedPage == (_pages - 2);
				NextVisible = !saveVisibility;
				SaveVisible = saveVisibility;
			}
		}

		public bool DisableNumberAndDate { get; set; }
		public bool SignatureValidationDisabled { get; set; }
		virtual protected void SetScheme() { }

		private IList<T> _schemes;
		public IList<T> Schemes
		{
			get { return _schemes; }
			set { SetProperty(ref _schemes, value, () => Schemes); }
		}

		private T _selectedSchema;
		public T SelectedSchema
		{
			get { return _selectedSchema; }
			set
			{
				SetProperty(ref _selectedSchema, value, () => SelectedSchema);
				OnPropertyChanged(() => SignatureEnabled);
				SetScheme();
			}
		}

		public OtherDataViewModel OtherData { get; set; }

		/// <summary>
		/// Needs the pad enabled in settings and a selected scheme whose mode is Visible or
		/// Required; other modes skip the pad.
		/// </summary>
		public bool SignatureEnabled { get { return Global.Settings.SignaturePad && SelectedSchema != null && (SelectedSchema.SignatureMode == SignatureMode.Visible || SelectedSchema.SignatureMode == SignatureMode.Required); } }
		public bool IsSignatureAccepted { get { return SignatureHost.IsSignatureAccepted; } }
		/// <summary>
		/// The view passed to the constructor must implement ISignatureHostContiner.
		/// </summary>
		private WacomSignatureHost SignatureHost { get { return ((View as ISignatureHostContiner)).SignatureHost; } }

		/// <summary>
		/// Returns null when the pad is not in use or no signature was captured.
		/// </summary>
		protected byte[] GetCustomerSignature()
		{
			if (!SignatureEnabled)
				return null;

			var sig = SignatureHost.GetSignature();

			if (sig == null)
				return null;

			return (sig as Bitmap).ToBytes();
		}

		/// <summary>
		/// A missing or blank signature stops the wizard in Required mode. In Visible mode the user
		/// is asked and may go on. Setting SignatureValidationDisabled skips the check.
		/// </summary>
		protected bool ValidateCustomerSignature()
		{
			if (!SignatureValidationDisabled && SignatureEnabled)
			{
				var sig = SignatureHost.GetSignature();
				if (sig == null || sig.IsBlank())
				{
					if (SelectedSchema.SignatureMode == SignatureMode.Required)
					{
						MessageBox.ShowMessage("Podpis klienta jest pusty! \nNie można kontynuować bez podpisu klienta!", true);
						return false;
					}
					else
					{
						if (!MessageBox.ShowQuestion("Podpis klienta jest pusty! \nCzy na pewno chcesz kontynuować bez podpisu klienta?", false, false, null))
							return false;
					}
				}
			}
			return true;
		}
	}
}
