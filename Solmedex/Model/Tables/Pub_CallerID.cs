/*
 * Holds one logged call: a branch ID, optional customer and customer-phone link IDs, device and
 * line indexes, the phone number, ring and time values, a date, action text, a GUID and a
 * description. Customer names and a phone type name are carried beside these IDs.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Pub_CallerID
    {
        public long CallerID_ID { get; set; }
        public long CallerID_Branch_Ref { get; set; }
        public long? CallerID_Customer_Ref { get; set; }
        public long? CallerID_CustomerPhoneRel_Ref { get; set; }
        /// <summary>
        /// The index, ring and time fields are shorts, so each holds -32,768 through 32,767.
        /// </summary>
        public short CallerID_LineIndex { get; set; }
        public short CallerID_DeviceIndex { get; set; }
        public string CallerID_PhoneNumber { get; set; }
        public short CallerID_Ring { get; set; }
        public short CallerID_Time { get; set; }
        public DateTime CallerID_Date { get; set; }
        public string CallerID_Action { get; set; }
        public Guid CallerID_GUID { get; set; }
        public string CallerID_Description { get; set; }

        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string PhoneType_Name { get; set; }
    }
}
