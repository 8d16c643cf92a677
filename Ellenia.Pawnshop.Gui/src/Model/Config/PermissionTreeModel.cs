/*
 * Builds a forest of PermissionModel nodes from the root permissions and collects the ids of every
 * checked node. All trees share the same permission string and enabled flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	/// <summary>
	/// Drzewo modeli uprawnień
	/// </summary>
	public class PermissionTreeModel : ViewModel
	{
		#region Fields
		
		private readonly ReadOnlyCollection<PermissionModel> _firstLevel;
		private readonly IList<PermissionModel> _rootPermissions;

		#endregion
		#region Properties

		/// <summary>
		/// Lista niezmiennych zasobów pierwszego poziomu
		/// </summary>
		public ReadOnlyCollection<PermissionModel> FirstLevel { get { return _firstLevel; } }
		#endregion

		#region Constructors

		public PermissionTreeModel(IList<Permission> rootPermissions, string permissionsString, bool enabled)
		{
			// For a null list, both fields stay null, so FirstLevel returns null.
			if (rootPermissions != null)
			{
				_rootPermissions = rootPermissions.Select(x => new PermissionModel(x, permissionsString, enabled)).ToList();
				_firstLevel = new ReadOnlyCollection<PermissionModel>(_rootPermissions);
			}
		}

		#endregion
		#region Methods

		private IEnumerable<PermissionModel> FindEnabled(PermissionModel permission)
		{
			// Children are visited even when this node is unchecked. A permission string can check
			// a child without its parent, because the constructor does not cascade.
			if (permission.Checked)
				yield return permission;

			// The order is pre-order: a node comes before its descendants. For example, checked A
			// with checked child B gives A, then B.
			foreach (var enabled in permission.Children.SelectMany(FindEnabled))
				yield return enabled;
		}

		public string[] GetEnabledPermissionIdentifiers() {
			var result = new List<string>();
			// Ids are collected tree by tree in the order of the root list, with no duplicate
			// removal.
			foreach (PermissionModel permission in _rootPermissions) {
				IEnumerable<PermissionModel> enabledPermissions = FindEnabled(permission);
				result.AddRange(enabledPermissions.Select(x => x.Id));
			}

			return result.ToArray();
		}

		#endregion
	}
}
