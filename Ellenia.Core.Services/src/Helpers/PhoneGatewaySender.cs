/*
 * Sends an SMS by making an HTTP GET to a configured gateway address, with the number and text as
 * escaped query parameters. The constructor checks the address once, so Send only has to build the
 * query and read the status code. Any failure in Send, including a non-success response, is
 * rethrown wrapped in a new exception.
 */
using System;
using System.Linq;
using System.Net;

namespace Ellenia.Core.Services.Helpers
{
    public class PhoneGatewaySender : ISmsSender
    {
        private readonly string _requestUri;

        public PhoneGatewaySender(params string[] settings)
        {
            // First throws on an empty settings array, so at least one value is required.
            _requestUri = settings.First();
            Uri uri;
            // Only absolute http addresses pass; an https address is rejected here.
            if (!Uri.TryCreate(_requestUri, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttp)
                throw new Exception("Wprowadź poprawny adres bramki (SMS Form)");
        }

        public SmsResult Send(string phoneNo, string message)
        {
            try
            {
                // Messages longer than 70 characters go through ReplacePolishChars; shorter ones
                // are sent unchanged.
                if (message.Length > 70)
                    message = message.ReplacePolishChars();

                // 2. Create the WebRequest
                var requestStr = string.Format("{0}/?number={1}&text={2}", _requestUri,
                    Uri.EscapeDataString(phoneNo ?? string.Empty), Uri.EscapeDataString(message));

                var httpWebRequest = (HttpWebRequest)WebRequest.Create(requestStr);

                // 3. Get the HTTP response
                using (var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // Only status 200 counts as sent; error statuses make GetResponse throw and
                    // end up in the catch.
                    var success = httpWebResponse.StatusCode == HttpStatusCode.OK;
                    return new SmsResult
                    {
                        Success = success,
                        Status = success ? "Wysłana" : "Niewysłana"
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Wystąpił błąd podczas wysyłania wiadomości SMS", ex);
            }
        }
    }
}
