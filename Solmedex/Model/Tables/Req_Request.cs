/*
 * Request row joined with name columns for its type, status and customer, plus read-only
 * properties that derive display values from the stored status, subject and date. The derived
 * properties have no setters and are computed again on every read.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Req_Request
    {
        public long Request_ID { get; set; }
        public long Request_Branch_Ref { get; set; }
        public long Request_Customer_Ref { get; set; }
        public long Request_RequestType_Ref { get; set; }
        public long Request_RequestStatus_Ref { get; set; }
        public long? Request_CompletedUser_Ref { get; set; }
        public string Request_Subject { get; set; }
        public DateTime Request_Date { get; set; }
        public string Request_Body { get; set; }
        /// <summary>
        /// Priority is a single byte, so values range from 0 to 255.
        /// </summary>
        public Byte Request_Priority { get; set; }
        public DateTime? Request_CompletedDate { get; set; }
        public string Request_File { get; set; }
        public string RequestType_Name { get; set; }
        public string RequestType_LName { get; set; }
        public string MaxRequestType_Name { get; set; }
        public string MaxRequestType_LName { get; set; }
        public string RequestStatus_Name { get; set; }
        public string RequestStatus_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        /// <summary>
        /// Maps statuses 1 to 6 to fixed color names; any other value, for example 9, reaches the
        /// default branch and also gets Black, the same color as status 1.
        /// </summary>
        public string RequestStatusColor
        {
            get
            {
                switch (Request_RequestStatus_Ref)
                {
                    case 1:
                        return "Black";
                    case 2:
                        return "Orange";
                    case 3:
                        return "Blue";
                    case 4:
                        return "DarkGray";
                    case 5:
                        return "Green";
                    case 6:
                        return "Red";
                    default:
                        break;
                }
                return "Black";
            }
        }
        public bool HasSubject
        {
            get
            {
                // A null subject and an empty subject both give false, while a subject made only
                // of spaces gives true.
                return !string.IsNullOrEmpty(Request_Subject);
            }
        }
        public bool CanCancel
        {
            get
            {
                // Only status 1 allows cancelling, and it is the same status that is colored
                // Black.
                return Request_RequestStatus_Ref == 1;
            }
        }
        public string Request_Time
        {
            get
            {
                // HH is the 24-hour clock, so a request at 2:05 PM shows 14:05; the date part is
                // dropped.
                return Request_Date.ToString("HH:mm");
            }
        }
    }
}
