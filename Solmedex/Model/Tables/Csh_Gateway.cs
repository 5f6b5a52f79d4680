/*
 * Gateway row with its id, branch and gateway-type references, and a name.
 */
namespace Solmedex.Model.Tables
{
    public class Csh_Gateway
    {
        public long Gateway_ID { get; set; }
        public long Gateway_Branch_Ref { get; set; }
        public long Gateway_GatewayType_Ref { get; set; }
        public string Gateway_Name { get; set; }
    }
}
