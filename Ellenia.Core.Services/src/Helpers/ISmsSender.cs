/*
 * Contract for sending one text message to a phone number, returning an SmsResult.
 */
namespace Ellenia.Core.Services.Helpers
{
    public interface ISmsSender
    {
        SmsResult Send(string phoneNo, string message);
    }
}
