/*
 * A checkable tree node that wraps a Permission and builds its children recursively from
 * Permission.Permissions. At construction, each node's checked state comes from a
 * semicolon-delimited list of permission ids. Checking a node checks all of its descendants and
 * marks all of its ancestors. Unchecking a node clears all of its descendants but leaves its
 * ancestors unchanged. Expanding a node expands every ancestor up to the root.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Dane modelu zasobu
    /// </summary>
    public class PermissionModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Children are fixed at construction. The tree shape never changes after the node is
        /// built.
        /// </summary>
        private readonly ReadOnlyCollection<PermissionModel> _children;
        private readonly PermissionModel _parent;
        private readonly Permission _permission;

        private bool _expanded;
        private bool _selected;
        /// <summary>
        /// This is written directly by SetCheckUp on ancestors, bypassing the Checked setter.
        /// </summary>
        private bool _checked;

        #endregion

        #region Properties

        /// <summary>
        /// Flaga określająca czy możliwa jest manipulacja checkboxem
        /// </summary>
        public bool CheckEnabled { get; set; }

        /// <summary>
        /// Odwołanie do zasobu poziom wyżej
        /// </summary>
        public PermissionModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Elementy zasobów poziom poniżej
        /// </summary>
        public ReadOnlyCollection<PermissionModel> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Identyfikator zasobu
        /// </summary>
        public string Id
        {
            get { return _permission.Id; }
        }

        /// <summary>
        /// Nazwa zasobu
        /// </summary>
        public string Name
        {
            get { return _permission.Name; }
        }

        /// <summary>
        /// Status zaznaczenia
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // The equality guard stops the recursion. When a child is checked, its parent is
                // already checked, so SetCheckUp is not entered again. A child already in the
                // target state is skipped.
                if (value != _checked)
                {
                    _checked = value;
                    OnPropertyChanged(() => Checked);

                    //jezeli profil jest odznaczany, wyzerowanie zaznaczenia dzieci
                    if (!value && Children.Any())
                    {
                        // Unchecking recurses through the children's setters, so the whole subtree
                        // ends unchecked. For example, unchecking A with child B and grandchild C
                        // clears all three.
                        foreach (var child in Children)
                        {
                            if (child.Checked)
                                child.Checked = false;
                        }
                    }
                    else if (value)
                    {
                        //zmiana wszystkich nadrzednych modeli
                        if (Parent != null && !Parent.Checked)
                            SetCheckUp(this);

                        // After the ancestors are marked, every descendant is checked through its
                        // setter, so the whole subtree below this node becomes checked.
                        foreach (var child in Children)
                        {
                            if (child.Checked == false)
                                child.Checked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ustawienie flagi zaznaczenia wszystkich elementów nadrzędnych
        /// </summary>
        private void SetCheckUp(PermissionModel item)
        {
            if (item.Parent != null)
            {
                // The backing field is set instead of Parent.Checked. Going through the setter
                // would cascade down and check all of the parent's other children, which are this
                // node's siblings.
                item.Parent._checked = true;
                // The lambda only supplies the property name "Checked". The notification itself is
                // raised on the parent.
                item.Parent.OnPropertyChanged(() => Checked);
                SetCheckUp(item.Parent);
            }
        }

        /// <summary>
        /// Status rozwinięty
        /// </summary>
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

                // Expand all the way up to the root.
                if (_expanded && _parent != null)
                    _parent.Expanded = true;
            }
        }

        /// <summary>
        /// Status wybrany
        /// </summary>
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

        #endregion

        #region Constructors

        /// <summary>
        /// Dodawanie composite'a od zera
        /// </summary>
        /// <param name="permission">Zasob w modelu biznesowym</param>
        /// <param name="permissionsString">Uprawnienia edytowanego profilu</param>
        public PermissionModel(Permission permission, string permissionsString, bool enabled)
            : this(permission, null, permissionsString, enabled)
        {
        }

        /// <summary>
        /// Konstruktor używany przez composite
        /// </summary>
        private PermissionModel(Permission permission, PermissionModel parent, string permissionsString, bool enabled)
        {
            // Nodes start expanded. CheckEnabled takes the same value on every node of the tree.
            _permission = permission;
            _parent = parent;
            _expanded = true;
            CheckEnabled = enabled;
            // An id counts as checked only when it is wrapped in semicolons. For example, ";A;B;"
            // marks both A and B, while "A;B" marks neither. Setting the field directly avoids any
            // cascade while the tree is built.
            _checked = permissionsString.Contains(";" + _permission.Id + ";");

            if (_permission != null)
                _children = new ReadOnlyCollection<PermissionModel>(
                    (from child in _permission.Permissions
                     select new PermissionModel(child, this, permissionsString, enabled)).ToList());
            else
                _children = new ReadOnlyCollection<PermissionModel>(new List<PermissionModel>());
        }

        #endregion
    }
}
