/*
 * Edits the serial port parameters that are stored as per-pawnshop configuration settings. Show
 * loads five settings through IConfigurationService, copies their integer values into bindable
 * properties (casting three of them to the System.IO.Ports enums) and opens the dialog. The
 * *Values properties supply the choices for the view: fixed lists of baud rates and data bits, and
 * every member of StopBits, Parity and Handshake. When the dialog is confirmed, each setting whose
 * value has changed is written back under the current user's name, and Show reports whether any
 * write happened.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
using Ellenia.Pawnshop.Services.Model;
using System;
using System.IO.Ports;
using System.Linq;
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
	public class PortParametersModel : DialogModel
	{
		/// <summary>
		/// Fetched from the ServiceLocator in Show and used again by the update delegate to write
		/// the settings back.
		/// </summary>
		private IConfigurationService _configurationService;
		/// <summary>
		/// The Setting instances read in Show are kept here so those same objects can be compared
		/// and updated after the dialog closes.
		/// </summary>
		private Setting _baudRateSetting;
		private Setting _dataBitsSetting;
		private Setting _stopBitsSetting;
		private Setting _paritySetting;
		private Setting _handshakeSetting;
		private int _baudRateValue;
		private int _dataBitsValue;
		private StopBits _stopBitsValue;
		private Parity _parityValue;
		private Handshake _handshakeValue;
		public int[] BaudRateValues
		{
			get
			{
				// A new array is built on every read, so the view always gets the same six rates.
				return new int[]
				{

					4800,

					9600,

					19200,

					38400,

					57600,

					115200

				};
			}
		}
		public int BaudRateValue
		{
			get
			{
				return this._baudRateValue;
			}
			set
			{
				base.SetProperty<int>(ref this._baudRateValue, value, () => this.BaudRateValue);
			}
		}
		public int[] DataBitsValues
		{
			get
			{
				return new int[]
				{

					5,

					6,

					7,

					8

				};
			}
		}
		public int DataBitsValue
		{
			get
			{
				return this._dataBitsValue;
			}
			set
			{
				base.SetProperty<int>(ref this._dataBitsValue, value, () => this.DataBitsValue);
			}
		}
		public StopBits[] StopBitsValues
		{
			get
			{
				return (from StopBits v in Enum.GetValues(typeof(StopBits))
				select v).ToArray<StopBits>();
			}
		}
		public StopBits StopBitsValue
		{
			get
			{
				return this._stopBitsValue;
			}
			set
			{
				base.SetProperty<StopBits>(ref this._stopBitsValue, value, () => this.StopBitsValue);
			}
		}
		public Parity[] ParityValues
		{
			get
			{
				return (from Parity v in Enum.GetValues(typeof(Parity))
				select v).ToArray<Parity>();
			}
		}
		public Parity ParityValue
		{
			get
			{
				return this._parityValue;
			}
			set
			{
				base.SetProperty<Parity>(ref this._parityValue, value, () => this.ParityValue);
			}
		}
		public Handshake[] HandshakeValues
		{
			get
			{
				return (from Handshake v in Enum.GetValues(typeof(Handshake))
				select v).ToArray<Handshake>();
			}
		}
		public Handshake HandshakeValue
		{
			get
			{
				return this._handshakeValue;
			}
			set
			{
				base.SetProperty<Handshake>(ref this._handshakeValue, value, () => this.HandshakeValue);
			}
		}
		public PortParametersModel() : base(new PortParametersView())
		{
		}
		public bool Show()
		{
			this._configurationService = ServiceLocator.GetService<IConfigurationService>();
			// Each setting is looked up by a numeric id for Global.PawnshopId, and each result
			// goes into its own field for the later write-back.
			this._baudRateSetting = this._configurationService.GetSetting(303, Global.PawnshopId);
			this._dataBitsSetting = this._configurationService.GetSetting(308, Global.PawnshopId);
			this._stopBitsSetting = this._configurationService.GetSetting(309, Global.PawnshopId);
			this._paritySetting = this._configurationService.GetSetting(310, Global.PawnshopId);
			this._handshakeSetting = this._configurationService.GetSetting(311, Global.PawnshopId);
			this.BaudRateValue = this._baudRateSetting.IntValue;
			this.DataBitsValue = this._dataBitsSetting.IntValue;
			// The values are stored as int, so the enum values come back by a plain cast, and the
			// write-back casts them to int again.
			this.StopBitsValue = (StopBits)this._stopBitsSetting.IntValue;
			this.ParityValue = (Parity)this._paritySetting.IntValue;
			this.HandshakeValue = (Handshake)this._handshakeSetting.IntValue;
			// Settings are changed only when the dialog is confirmed; otherwise Show returns false
			// without saving anything.
			if (base.Show())
			{
				bool modified = false;
				// Writes a setting only when its stored int differs from the edited value, and
				// sets the captured flag when it does. For example, if only ParityValue changed,
				// UpdateSetting is called once and Show returns true.
				Action<Setting, int> update = delegate(Setting s, int v)
				{
					if (s.IntValue != v)
					{
						s.IntValue = v;
						this._configurationService.UpdateSetting(s, Global.PawnshopId, PrincipalHelper.Identity.Name);
						modified = true;
					}
				};
				update(this._baudRateSetting, this.BaudRateValue);
				update(this._dataBitsSetting, this.DataBitsValue);
				update(this._stopBitsSetting, (int)this.StopBitsValue);
				update(this._paritySetting, (int)this.ParityValue);
				update(this._handshakeSetting, (int)this.HandshakeValue);
				return modified;
			}
			return false;
		}
	}
}
