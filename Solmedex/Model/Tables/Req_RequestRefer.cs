/*
 * Row linking a request id to a request type id.
 */
namespace Solmedex.Model.Tables
{
    public class Req_RequestRefer
    {
        public long RequestRefer_ID { get; set; }
        public long RequestRefer_Request_Ref { get; set; }
        public long RequestRefer_RequestType_Ref { get; set; }
    }
}
