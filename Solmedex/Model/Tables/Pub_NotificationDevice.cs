/*
 * Stores one device token string for a customer under a long id.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_NotificationDevice
    {
        public long NotificationDevice_ID { get; set; }
        public long NotificationDevice_Customer_Ref { get; set; }
        public string NotificationDevice_DeviceToken { get; set; }
    }
}
