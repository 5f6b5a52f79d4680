/*
 * Pairs an item's details with one room-to-item link row. The Stuff_ members are all nullable, so
 * an instance can carry the link ids while the item fields stay null, whereas RoomStuffRel_ID,
 * RoomStuffRel_Room_Ref and RoomStuffRel_Stuff_Ref always hold a value and read 0 when unset.
 */
namespace Solmedex.Model.Views
{
    public class RoomStuff
    {
        public long? Stuff_ID { get; set; }
        public long? Stuff_StuffGroup_Ref { get; set; }
        public long? Stuff_Parent_Ref { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Stuff_BarCode { get; set; }
        public string Stuff_Picture { get; set; }
        public bool? Stuff_IsPublic { get; set; }
        public decimal? Stuff_SaleAmount { get; set; }
        public bool? Stuff_CheckStock { get; set; }
        public bool? Stuff_Archive { get; set; }
        public string Stuff_Description { get; set; }

        public long RoomStuffRel_ID { get; set; }
        public long RoomStuffRel_Room_Ref { get; set; }
        public long RoomStuffRel_Stuff_Ref { get; set; }

        public RoomStuff()
        {
        }
    }
}
