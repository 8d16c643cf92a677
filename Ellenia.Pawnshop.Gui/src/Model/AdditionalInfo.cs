/*
 * Plain data holder with two settable strings, a description and a modification value.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
    public class AdditionalInfo
    {
        public string Description { get; set; }
        public string Modified { get; set; }
    }
}
