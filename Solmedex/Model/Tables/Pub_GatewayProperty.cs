/*
 * A named property of a gateway type, with a second FaName string beside Name.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_GatewayProperty
    {
        public long GatewayProperty_ID { get; set; }
        public long GatewayProperty_GatewayType_Ref { get; set; }
        public string GatewayProperty_Name { get; set; }
        public string GatewayProperty_FaName { get; set; }
    }
}
