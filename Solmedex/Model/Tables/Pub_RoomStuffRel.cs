/*
 * Pairs one room with one stuff item through two long refs.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_RoomStuffRel
    {
        public long RoomStuffRel_ID { get; set; }
        public long RoomStuffRel_Room_Ref { get; set; }
        public long RoomStuffRel_Stuff_Ref { get; set; }
    }
}
