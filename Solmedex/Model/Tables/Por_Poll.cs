/*
 * Holds one poll's title, description and its public, for-advice and active flags under a required
 * company ID and an optional branch ID.
 */
namespace Solmedex.Model.Tables
{
    public class Por_Poll
    {
        public long Poll_ID { get; set; }
        public long Poll_Company_Ref { get; set; }
        public long? Poll_Branch_Ref { get; set; }
        public string Poll_Title { get; set; }
        public string Poll_Description { get; set; }
        public bool Poll_IsPublic { get; set; }
        public bool Poll_ForAdvice { get; set; }
        public bool Poll_Active { get; set; }
    }
}
