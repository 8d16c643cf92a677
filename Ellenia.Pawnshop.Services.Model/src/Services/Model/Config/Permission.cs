/*
 * Builds a tree of permissions in which each node has an id, a name and a list of child
 * permissions.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
    using System.Collections.Generic;

    public class Permission
    {
        public Permission(string id, string name, IList<Permission> permissions = null)
        {
            Id = id;
            Name = name;
            // A null argument becomes an empty list, so Permissions is non-null after
            // construction.
            Permissions = permissions ?? new List<Permission>();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public IList<Permission> Permissions { get; set; }
    }
}
