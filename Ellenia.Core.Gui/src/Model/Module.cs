/*
 * Describes navigation modules. Each Module holds a name, an icon and the Options the current
 * principal may use; each Option links a name and an optional role to the ModuleViewModel it
 * shows. Permission filtering happens once, in the Module constructor. Setting CurrentOption
 * clears the module's Info text and activates the option's model. SetHeight switches visible
 * modules between full and compact tab heights.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model
{

    public class Option
    {
        #region Constructors

        public Option(string name, string description, string permission, ModuleViewModel model)
        {
            this.Name = name;
            this.Description = description;
            this.Permission = permission;
            this.Model = model;
        }

        #endregion

        #region Properties

        public string Name { get; set; }
        public string Permission { get; set; }
        public string Description { get; set; }
        public ModuleViewModel Model { get; set; }
        /// <summary>
        /// A null or empty Permission means everyone may use the option. Otherwise the role is
        /// checked against PrincipalHelper.Principal each time the property is read.
        /// </summary>
        public bool IsPermitted => string.IsNullOrEmpty(Permission) || PrincipalHelper.Principal.IsInRole(this.Permission);
        #endregion
    }

    public class Module : ViewModel
    {
        #region Fields

        /// <summary>
        /// Full tab height; DefaultMinHeight below is the compact one used when minMode is true.
        /// </summary>
        public const double DefaultHeight = 70;
        public const double DefaultMinHeight = 52;

        private string _name;
        private Option _currentOption;
        private double _height;

        #endregion

        #region Constructors

        public Module(string name, string description, string iconName, IList<Option> options)
        {
            this.Name = name;
            this.Description = description;
            this.IconName = iconName;
            // Builds a new filtered list, so the caller's list is left unchanged. Null options
            // stay null, and if no option is permitted the result is an empty list.
            this.Options = options?.Where(x => x.IsPermitted).ToList();
            // Sets the field directly, so constructing a module does not activate the first
            // option's model.
            _currentOption = this.Options?.FirstOrDefault();
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        public string Description { get; set; }
        public string IconName { get; set; }

        public string Info { get; set; }
        public bool Flashing => !string.IsNullOrEmpty(Info);

        public IList<Option> Options { get; set; }
        public Option CurrentOption
        {
            get { return _currentOption; }
            // OnActivated runs on every assignment, even if the same option is assigned again.
            set { SetProperty(ref _currentOption, value, () => CurrentOption); OnActivated(); }
        }

        /// <summary>
        /// A module with a null Name is hidden, and SetHeight leaves its height unchanged.
        /// </summary>
        public Visibility Visibility => Name == null ? Visibility.Hidden : Visibility.Visible;
        /// <summary>
        /// A module with no option list counts as permitted. A module with options needs at least
        /// one permitted option; after the constructor's filtering, that means a non-empty list.
        /// </summary>
        public bool IsPermitted => Options != null ? Options.Any(x => x.IsPermitted) : true;

        public double Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value, () => Height); }
        }
        #endregion

        #region Methods

        public void OnActivated()
        {
            // Info has no notifying setter, so the change is announced by hand.
            this.Info = null;
            this.OnPropertyChanged(() => this.Info);

            // Options without a model are skipped.
            if (this.CurrentOption != null && this.CurrentOption.Model != null)
            {
                this.CurrentOption.Model.Activate();
            }
        }

        public void SetHeight(bool minMode)
        {
            if (Visibility == System.Windows.Visibility.Visible)
                this.Height = minMode ? DefaultMinHeight : DefaultHeight;
        }


        #endregion
    }
}
