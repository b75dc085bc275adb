/*
 * Models for a push notification registration and a stored payment transaction record.
 */
using System;
using GarvaTra.Core.Models;


namespace GarvaTra.Core.Models{
    public class NotificationsToken
    {

        public NotificationsToken()
        {
            // Unless changed, a new token reports iOSPush and Driver.
            Type = MessageType.iOSPush;
            App = SourceApp.Driver;
        }

        public string DeviceToken { get; set; }
        public string InstanceId { get; set; }
        public MessageType Type { get; set; }
        public SourceApp App { get; set; }
    }

    public class PaymentTransactionResponse
    {

        public PaymentTransactionResponse()
        {
            // Stamped with local time when built. A deserialized value in the data replaces it.
            DateCreated = DateTime.Now;
        }
        public int Id { get; set; }
        public string UserId { get; set; }
        public string TransactionReference { get; set; }
        public string ResponseXml { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
