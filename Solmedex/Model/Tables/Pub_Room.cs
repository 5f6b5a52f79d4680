/*
 * A room in a branch with its number as a string, an int capacity and a conflict-check flag;
 * nothing here enforces the capacity.
 */
namespace Solmedex.Model.Tables
{
    public class Pub_Room
    {
        public long Room_ID { get; set; }
        public long Room_Branch_Ref { get; set; }
        public string Room_Name { get; set; }
        public string Room_LName { get; set; }
        public string Room_Number { get; set; }
        public int Room_Capacity { get; set; }
        public bool Room_CheckConflict { get; set; }
    }
}
