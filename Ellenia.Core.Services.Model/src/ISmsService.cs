/*
 * Sends an SMS, with or without explicit settings, and returns a string.
 */
namespace Ellenia.Core.Services.Model
{
    public interface ISmsService
    {
        string SendSms(SmsSettings settings, string phoneNo, string message);

        string SendSms(string phoneNo, string message);
    }
}
