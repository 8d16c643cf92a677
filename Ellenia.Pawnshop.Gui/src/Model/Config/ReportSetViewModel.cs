/*
 * Holds the data of one report set, with Name computed from Id, so Id 3 displays as "Zestaw 3".
 */
using System.Collections.Generic;


namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class ReportSetViewModel
    {
        public int Id { get; set; }

        public string Name
        {
            get { return string.Format("Zestaw {0}", Id); }
        }

        public string Description { get; set; }

        public IList<ReportItem> Reports { get; set; }
    }
}
