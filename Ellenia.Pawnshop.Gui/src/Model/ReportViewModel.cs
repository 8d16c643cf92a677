/*
 * Holds one report entry: its id, template, filter description, count, error and file paths.
 * Count, Error, ReportPath and ExportPath raise change notifications through SetProperty. Id,
 * Template and FilterDescription are plain auto-properties, and Description is computed from
 * Template whenever it is read.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Linq;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class ReportViewModel : ViewModel
    {
        #region Properties

        public int Id { get; set; }

        public string Template { get; set; }

        /// <summary>
        /// Removes every occurrence of "Kasa - " and upper-cases the first character, so "Kasa -
        /// zwroty" gives "Zwroty". A null Template throws, and a template that is empty after
        /// removal makes First() throw.
        /// </summary>
        public string Description
        {
            get
            {
                var name = Template.Replace("Kasa - ", string.Empty);
                return name.First().ToString().ToUpper() + name.Substring(1);
            }
        }

        public string FilterDescription { get; set; }

        public string Count
        {
            get { return _count; }
            // The lambda names the property whose change is raised when the value is set.
            set { SetProperty(ref _count, value, () => Count); }
        }
        private string _count;

        public string Error
        {
            get { return _error; }
            set { SetProperty(ref _error, value, () => Error); }
        }
        private string _error;

        public string ReportPath
        {
            get { return _reportPath; }
            set { SetProperty(ref _reportPath, value, () => ReportPath); }
        }
        private string _reportPath;

        public string ExportPath
        {
            get { return _exportPath; }
            set { SetProperty(ref _exportPath, value, () => ExportPath); }
        }
        private string _exportPath;

        #endregion
    }
}
