namespace Ellenia.Pawnshop.Services.Model.Config
{
    using System;

    /// <summary>
    /// Profil uprawnień użytkownika systemu.
    /// </summary>
    [Serializable]
    public class PermissionProfile
    {
        public string Name { get; set; }

        /// <summary>
        /// Stored as a single string; its format is not parsed here.
        /// </summary>
        public string Permissions { get; set; }
    }
}
