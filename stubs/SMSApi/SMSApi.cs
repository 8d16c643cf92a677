// Stand-in for the SMSApi client package, which no registry here serves: the members that
// SmsApiSender calls. It speaks the HTTP interface of the SMS service (sms.do, JSON replies) at
// the address of the "smsapi_url" application setting.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SMSApi.Api
{
    public class Client
    {
        public Client(string username)
        {
            Username = username;
        }

        public string Username { get; }

        public string PasswordHash { get; private set; }

        public void SetPasswordHash(string hash)
        {
            PasswordHash = hash;
        }
    }

    public class SMSFactory
    {
        private readonly Client _client;

        public SMSFactory(Client client)
        {
            _client = client;
        }

        public SendAction ActionSend()
        {
            return new SendAction(_client);
        }

        public GetAction ActionGet(string id = null)
        {
            return new GetAction(_client, id);
        }
    }

    public abstract class BaseAction
    {
        private readonly Client _client;

        protected BaseAction(Client client)
        {
            _client = client;
        }

        protected abstract string Query { get; }

        public StatusResponse Execute()
        {
            var url = ConfigurationManager.AppSettings["smsapi_url"];
            url = (string.IsNullOrEmpty(url) ? "https://api.smsapi.pl" : url).TrimEnd('/');
            var query = string.Format("username={0}&password={1}&format=json&{2}",
                Uri.EscapeDataString(_client.Username ?? ""), Uri.EscapeDataString(_client.PasswordHash ?? ""), Query);
            using (var web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                var reply = web.UploadData(url + "/sms.do", System.Text.Encoding.UTF8.GetBytes(query));
                var response = (StatusResponse)new DataContractJsonSerializer(typeof(StatusResponse)).ReadObject(new MemoryStream(reply));
                // A reply error throws a plain Exception with code and message; the real client
                // throws its own exception types, such as ClientException or HostException, so
                // catch blocks for those never match here.
                if (response.Error != 0)
                    throw new Exception(string.Format("SMSApi {0}: {1}", response.Error, response.Message));
                return response;
            }
        }
    }

    public class SendAction : BaseAction
    {
        private string _text, _to;

        public SendAction(Client client) : base(client)
        {
        }

        public SendAction SetText(string text)
        {
            _text = text;
            return this;
        }

        public SendAction SetTo(string to)
        {
            _to = to;
            return this;
        }

        protected override string Query
        {
            get { return "to=" + Uri.EscapeDataString(_to ?? "") + "&message=" + Uri.EscapeDataString(_text ?? ""); }
        }
    }

    public class GetAction : BaseAction
    {
        private readonly string _id;

        public GetAction(Client client, string id) : base(client)
        {
            _id = id;
        }

        protected override string Query
        {
            get { return "status=" + Uri.EscapeDataString(_id ?? ""); }
        }
    }

    [DataContract]
    public class StatusResponse
    {
        [DataMember(Name = "list")]
        public List<MessageStatus> List { get; set; }

        [DataMember(Name = "error")]
        public int Error { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }
    }

    [DataContract]
    public class MessageStatus
    {
        [DataMember(Name = "id")]
        public string ID { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }

        public bool isError()
        {
            return Status == "ERROR" || Status == "NOT_FOUND" || Status == "UNDELIVERED" || Status == "FAILED";
        }

        public bool isFinal()
        {
            return Status != "QUEUE" && Status != "SENT";
        }
    }
}
