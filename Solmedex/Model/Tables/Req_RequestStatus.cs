/*
 * Status row with two names and a color string; Req_Request.RequestStatusColor does not read this
 * color.
 */
namespace Solmedex.Model.Tables
{
    public class Req_RequestStatus
    {
        public long RequestStatus_ID { get; set; }
        public string RequestStatus_Name { get; set; }
        public string RequestStatus_LName { get; set; }
        public string RequestStatus_Color { get; set; }
    }
}
