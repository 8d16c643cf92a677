/*
 * Builds a checkbox tree from a Permission hierarchy and reads it back as a list of checked
 * identifiers. PermissionTreeModel wraps each root Permission in a PermissionModel, whose private
 * constructor recurses through Permissions to build children with a parent link. The initial check
 * state comes from a semicolon-delimited string. Later changes to Checked cascade: checking a node
 * checks all its ancestors and descendants, and unchecking it unchecks its descendants only.
 * GetEnabledPermissionIdentifiers walks each root depth-first and returns the Ids of checked nodes
 * in pre-order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Gui.Model.Config
{
    public class PermissionTreeModel : ViewModel
    {
        private readonly ReadOnlyCollection<PermissionModel> _firstLevel;
        private readonly IList<PermissionModel> _rootPermissions;

        /// <summary>
        /// When rootPermissions is null, both fields stay null and FirstLevel returns null.
        /// </summary>
        public PermissionTreeModel(IList<Permission> rootPermissions, string permissionsString, bool isAdmin)
        {
            if (rootPermissions != null)
            {
                _rootPermissions = rootPermissions.Select(x => new PermissionModel(x, permissionsString, isAdmin)).ToList();
                _firstLevel = new ReadOnlyCollection<PermissionModel>(this._rootPermissions);
            }
        }

        public ReadOnlyCollection<PermissionModel> FirstLevel
        {
            get { return _firstLevel; }
        }

        /// <summary>
        /// Yields the node itself before its descendants; for a checked root A with a checked child
        /// B, the order is A, B.
        /// </summary>
        private IEnumerable<PermissionModel> FindEnabled(PermissionModel permission)
        {
            if (permission.Checked)
            {
                yield return permission;
            }

            foreach (var child in permission.Children)
            {
                foreach (var element in FindEnabled(child))
                {
                    yield return element;
                }
            }
        }

        public string[] GetEnabledPermissionIdentifiers()
        {
            var result = new List<string>();

            foreach (var item in _rootPermissions)
            {
                var result2 = FindEnabled(item);

                result.AddRange(result2.Select(x => x.Id));
            }

            return result.ToArray();
        }
    }

    public class PermissionModel : ViewModel
    {
        private readonly ReadOnlyCollection<PermissionModel> _children;
        private readonly PermissionModel _parent;

        private readonly Permission _permission;

        private bool _expanded;
        private bool _selected;
        private bool _checked;

        public PermissionModel(Permission permission, string permissionsString, bool isAdmin)
            : this(permission, null, permissionsString, isAdmin)
        { }

        private PermissionModel(Permission permission, PermissionModel parent, string permissionsString, bool isAdmin)
        {
            _permission = permission;
            _parent = parent;

            _expanded = true;

            // The checkbox is disabled only for admins, and only on permissions marked
            // ReadOnlyForAdmin.
            CheckEnabled = !isAdmin || !_permission.ReadOnlyForAdmin;
            // Ids are matched with surrounding semicolons, so with ";A;AB;" Id "A" matches and "B"
            // does not; the string must start and end with ';'. The field is set directly, so
            // loading does not trigger the cascade in Checked.
            _checked = permissionsString.Contains(";" + _permission.Id + ";");

            if (_permission != null)
            {
                _children = new ReadOnlyCollection<PermissionModel>(_permission.Permissions.Select(child => new PermissionModel(child, this, permissionsString, isAdmin)).ToList());
            }
            else
            {
                _children = new ReadOnlyCollection<PermissionModel>(new List<PermissionModel>());
            }
        }

        public bool CheckEnabled { get; set; }

        public PermissionModel Parent
        {
            get { return _parent; }
        }

        public ReadOnlyCollection<PermissionModel> Children
        {
            get { return _children; }
        }

        public string Id
        {
            get { return _permission.Id; }
        }

        public string Name
        {
            get { return _permission.Name; }
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (value != _checked)
                {
                    _checked = value;
                    OnPropertyChanged(() => Checked);

                    // Unchecking spreads downward only; each child's setter recurses into its own
                    // children.
                    if (!value) // unchecked
                    {
                        if (Children.Any())
                        {
                            foreach (var child in Children)
                            {
                                if (child.Checked)
                                {
                                    child.Checked = false;
                                }
                            }
                        }
                    }
                    else // checked
                    {
                        // Ancestors are checked through SetCheckUp rather than the property, so
                        // checking a node does not also check its siblings.
                        if (Parent != null && !Parent.Checked)
                        {
                            SetCheckUp(this);
                        }
                        foreach (var child in Children)
                        {
                            if (!child.Checked)
                            {
                                child.Checked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets each ancestor's backing field and raises a Checked change on it, walking up to the
        /// root. Going through the Checked property would cascade down into that ancestor's other
        /// children.
        /// </summary>
        private void SetCheckUp(PermissionModel item)
        {
            if (item.Parent != null)
            {
                item.Parent._checked = true;
                item.Parent.OnPropertyChanged(() => this.Checked);
                SetCheckUp(item.Parent);
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (value != _expanded)
                {
                    _expanded = value;

                    OnPropertyChanged(() => Expanded);
                }

                // expand up the chain...
                if (_expanded && _parent != null)
                {
                    // This runs even when the value did not change, so setting true on a node
                    // always expands every ancestor through each parent's setter.
                    _parent.Expanded = true;
                }
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value != _selected)
                {
                    _selected = value;

                    OnPropertyChanged(() => Selected);
                }
            }
        }
    }

    /// <summary>
    /// A flat item with Id, Name and a notifying Checked, with no parent or child links.
    /// </summary>
    public class PermissionViewModel : ViewModel
    {
        private bool _checked;

        public string Id { get; set; }

        public string Name { get; set; }

        public bool Checked
        {
            get { return _checked; }
            set { SetProperty(ref _checked, value, () => Checked); }
        }
    }
}
