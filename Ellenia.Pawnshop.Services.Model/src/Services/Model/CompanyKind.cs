namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Values of Company.Type, as Customer.Type: 1 a natural person.
    /// </summary>
    public static class CompanyKind
    {
        public const int Natural = 1;
    }
}
