using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Services.Helpers
{
    public static class SmsSenderManager
    {
        /// <summary>
        /// Gateway 0 is the online SMSAPI service (login, password hash), 1 the phone gateway
        /// (its http address).
        /// </summary>
        public static ISmsSender GetSender(SmsSettings settings)
        {
            switch (settings.SmsGateway)
            {
                case 0:
                    return new SmsApiSender(settings.SmsParameter1, settings.SmsParameter2);
                case 1:
                    return new PhoneGatewaySender(settings.SmsParameter1, settings.SmsParameter2);
                default:
                    throw new Exception("Nieznany rodzaj bramki SMS");
            }
        }
    }
}
