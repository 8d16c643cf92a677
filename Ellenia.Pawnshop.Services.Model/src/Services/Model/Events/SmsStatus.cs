using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Состояние смс
    /// </summary>
    public enum SmsStatus
    {
        /// <summary>
        /// не было отсылки
        /// </summary>
        None,
        
        /// <summary>
        /// ожидает отсылки
        /// </summary>
        Pending, 
        
        /// <summary>
        /// отсылка произошла
        /// </summary>
        Sended,
        
        /// <summary>
        /// отсылка не удалась
        /// </summary>
        Failed,

        Queued = Pending,
        ToSend = Pending,
        Sent = Sended,
        Delivered = Sended,
        TransmissionError = Failed,
    }
}
