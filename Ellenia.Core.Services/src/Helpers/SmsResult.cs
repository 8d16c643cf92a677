/*
 * Holds the reply to one sent message: its identifier, success flag and status text.
 */
namespace Ellenia.Core.Services.Helpers
{
    public class SmsResult
    {
        public string Id { get; set; }
        public bool Success { get; set; }
        public string Status { get; set; }
    }
}
