/*
 * Tracks delivery of one SMS: target phone, message id, retry count, and the last status with its
 * date and detail.
 */
using System;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class SmsInfo
    {

        public String PhoneNo { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Starts at 2 for each new instance unless set.
        /// </summary>
        public int Attempts { get; set; } = 2;

        public DateTime StatusDate { get; set; }

        public SmsStatus Status { get; set; }

        public String StatusInfo { get; set; }

    }

}
