/*
 * Storage row with optional company and branch ids, a name, and a default flag; nothing here stops
 * two storages from both being marked default.
 */
namespace Solmedex.Model.Tables
{
    public class Str_Storage
    {
        public long Storage_ID { get; set; }
        public long? Storage_Company_Ref { get; set; }
        public long? Storage_Branch_Ref { get; set; }
        public string Storage_Name { get; set; }
        public bool Storage_Default { get; set; }
    }
}
