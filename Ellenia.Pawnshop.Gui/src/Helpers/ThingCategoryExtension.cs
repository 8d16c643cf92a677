/*
 * Chooses which configured printer and which label template name to use when printing an editor
 * label for a thing category. The label variant drives the choice, but the store type can override
 * it. Both results come back through out parameters.
 */
namespace Ellenia.Pawnshop.Gui.Helpers
{
    using Ellenia.Pawnshop.Gui.Model;
    using Ellenia.Pawnshop.Services.Model.Contracts;

    public static class ThingCategoryExtension
    {
        public static void GetEditorLabelPrinter(this ThingCategory thingCategory, out string printer, out string template)
        {
            // When the category's store is not standard, its own LabelVariant is ignored. For
            // example, a Variant2 category in a non-standard store gets EditorLabelPrinter4 and
            // the gold-scrap template.
            var labelVariant = thingCategory.Store.IsStandard ? thingCategory.LabelVariant : LabelVariant.GoldScrap;

            switch (labelVariant)
            {
                case LabelVariant.Variant2:
                    printer = Global.Settings.EditorLabelPrinter2;
                    template = "Magazyn - etykieta towaru - wariant 2";
                    break;

                case LabelVariant.Variant3:
                    printer = Global.Settings.EditorLabelPrinter3;
                    template = "Magazyn - etykieta towaru - wariant 3";
                    break;

                case LabelVariant.GoldScrap:
                    printer = Global.Settings.EditorLabelPrinter4;
                    template = "Magazyn - etykieta towaru - złom złota";
                    break;

                // Any variant not listed above falls back to printer 1 and the base template.
                default:
                    printer = Global.Settings.EditorLabelPrinter1;
                    template = "Magazyn - etykieta towaru";
                    break;
            }
        }
    }
}
