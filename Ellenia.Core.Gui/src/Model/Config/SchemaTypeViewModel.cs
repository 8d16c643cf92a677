/*
 * Describes one scheme type by its number, its description and whether it can be added. IsChecked
 * raises a change notification, so a view can bind a selection to it.
 */
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Core.Gui.Model.Config
{
	public class SchemaTypeViewModel : ViewModel
	{
		#region Fields

		private bool _isChecked;

		#endregion

		#region Constructor

		public SchemaTypeViewModel(int type, string description, bool canAdd)
		{
			Type = type;
			Description = description;
			CanAdd = canAdd;
		}

		#endregion

		#region Properties

		public int Type { get; set; }

		public string Description { get; set; }

		public bool CanAdd { get; set; }

		public bool IsChecked
		{
			get { return _isChecked; }
			set { SetProperty(ref _isChecked, value, () => IsChecked); }
		}

		#endregion

	}
}
