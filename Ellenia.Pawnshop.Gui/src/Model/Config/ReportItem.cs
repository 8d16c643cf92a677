/*
 * Holds one report entry with its group, id, template and checked state, and derives a display
 * description from the template.
 */
using System;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class ReportItem: ViewModel
    {
        public String Group { get; set; }

        public Int32 Id { get; set; }

        public String Template { get; set; }

        public String Description
        {
            get
            {                
                // Every "Kasa - " is removed and the first remaining character is upper-cased, so
                // "Kasa - daily" becomes "Daily".
                string description = Template.Replace("Kasa - ", "");
                return description.First().ToString().ToUpper() + description.Substring(1);
            }
        }

        public Boolean IsChecked { get; set; }
    }
}
