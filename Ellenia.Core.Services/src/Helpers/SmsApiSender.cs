/*
 * Sends an SMS through the SMSApi client library, logging in with a login and password hash, then
 * polls briefly for a final delivery status. The result keeps the message ID and the first
 * response's error flag, while Status follows the latest poll. Failures are logged and returned as
 * an unsuccessful result carrying the exception message, not rethrown.
 */
using System;
using System.Linq;
using log4net;
using SMSApi.Api;

namespace Ellenia.Core.Services.Helpers
{
    public class SmsApiSender : ISmsSender
    {
        private readonly string _login;
        private readonly string _md5password;
        public const string DELIVERED = "\u200BDostarczona";
        public const string SENT = "\u200BWysłana";
        public const string ACCEPTED = "\u200BZaakceptowana";
        public const string QUEUED = "\u200BKolejka";
        public const string WAITING = "\u200BOczekująca";
        public const string NOT_DELVERED = "\u200BNiedostarczona";
        public const string FAILED = "\u200BNieudana";
        public const string OUTDATED = "\u200BPrzedawniona";
        public const string UNKNOWN = "\u200BNieznany";

        /// <summary>
        /// First and Last give login and hash; a one-element array uses the same value for both.
        /// </summary>
        public SmsApiSender(params string[] settings)
            : this(settings.First(), settings.Last())
        {
        }

        public SmsApiSender(string login, string md5password)
        {
            _login = login;
            _md5password = md5password;
        }

        public SmsResult Send(string phoneNo, string message)
        {
            try
            {
                var client = new Client(_login);
                client.SetPasswordHash(_md5password);
                var sms = new SMSFactory(client);
                if (message.Length > 70)
                    message = message.ReplacePolishChars();

                var response = sms.ActionSend().SetText(message).SetTo(phoneNo).Execute().List.First();
                // Success is set from this first response only; the polls below refresh Status but
                // not Success.
                var result = new SmsResult { Id = response.ID, Success = !response.isError(), Status = response.Status };

                // Trace: count++ < 3 passes at 1 and 2, so there are at most two status fetches,
                // sleeping 2 s then 3 s after each, and the loop stops early once a response is
                // final.
                int count = 1;
                while(!response.isFinal() && count++ < 3)
                {
                    response = sms.ActionGet(response.ID).Execute().List.First();
                    result.Status = response.Status;
                    System.Threading.Thread.Sleep(count * 1000);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error("Wystąpił błąd podczas wysyłania wiadomości SMS", ex);
                return new SmsResult { Success = false, Status = ex.Message };
            }
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(SmsApiSender));
    }
}
