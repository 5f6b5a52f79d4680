/*
 * A gateway type holding only a long key and a name.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_GatewayType
    {
        public long GatewayType_ID { get; set; }
        public string GatewayType_Name { get; set; }
    }
}
