/*
 * Models one navigation entry and its sub-screens: each Option ties a display name, a role name
 * and a screen model, and reports whether the current thread's principal may open it. A Module
 * keeps only the permitted options and starts with the first of them selected. Every assignment to
 * CurrentOption activates the selected option's model. Info doubles as a badge: while it holds
 * text the module reports Flashing, and activation clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class Option
    {
        public Option(string name, string description, string permission, ModuleViewModel model)
        {
            Name = name;
            Description = description;
            Permission = permission;
            Model = model;
        }

        public string Name { get; set; }

        public string Permission { get; set; }

        public string Description { get; set; }

        public ModuleViewModel Model { get; set; }

        public bool IsPermitted
        {
            // A null or empty Permission means the option is open to everyone; otherwise the
            // string is used as a role name against whatever principal is set on the calling
            // thread when the property is read.
            get { return string.IsNullOrEmpty(Permission) || Thread.CurrentPrincipal.IsInRole(Permission); }
        }
    }

    public class Module : ViewModel
    {
        public const double DefaultHeight = 70;

        private string _name;
        private Option _currentOption;
        private double _height;

        public Module(string name, string description, string iconName, IList<Option> options)
        {
            Name = name;
            Height = DefaultHeight;
            Description = description;
            IconName = iconName;
            // Filtering happens once, here, so a later change of principal does not re-filter; a
            // null list stays null and marks a placeholder entry without options.
            Options = options != null ? options.Where(x => x.IsPermitted).ToList() : null;
            // Assigns the field directly, so no option model is activated during construction.
            _currentOption = Options != null ? Options.FirstOrDefault() : null;
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        public string Description { get; set; }

        public string IconName { get; set; }

        public string Info { get; set; }

        public bool Flashing
        {
            get { return !string.IsNullOrEmpty(Info); }
        }

        public IList<Option> Options { get; set; }

        public Option CurrentOption
        {
            get { return _currentOption; }
            set
            {
                SetProperty(ref _currentOption, value, () => CurrentOption);
                // Runs on every assignment, even when the same option is assigned again.
                this.OnActivated();
            }
        }

        public Visibility Visibility
        {
            // Hidden, unlike Collapsed, keeps its layout space, so nameless modules act as gaps in
            // the list.
            get { return Name != null ? Visibility.Visible : Visibility.Hidden; }
        }

        public bool IsPermitted
        {
            // Null Options counts as permitted; a list that construction-time filtering left empty
            // does not, which lets callers drop such modules.
            get { return Options == null || Options.Any(x => x.IsPermitted); }
        }

        public double Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value, () => Height); }
        }

        public void OnActivated()
        {
            Info = null;
            // Info is a plain auto-property, so its change notification is raised here by hand.
            OnPropertyChanged(() => Info);

            if (CurrentOption != null && CurrentOption.Model != null)
            {
                CurrentOption.Model.Activate();
            }
        }
    }
}
