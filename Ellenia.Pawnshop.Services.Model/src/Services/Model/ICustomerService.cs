using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// The customer register of the pawnshop; a customer with contracts or invoices cannot be
    /// deleted.
    /// </summary>
    public interface ICustomerService : ICoreCustomerService
    {
    }
}
