/*
 * Serializable record pairing an Id with a Description and two free-text strings, Reports and
 * Exports; the parameterless constructor leaves Id at 0.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model.Config;
	using System;

    [Serializable]
    public class ReportSet
    {
		public ReportSet() {}

        public ReportSet(int id) { Id = id; }

        #region Properties...
        public int Id { get; set; }

        public string Description { get; set; }

        public string Reports { get; set; }

        public string Exports { get; set; }
        #endregion
    }
}
