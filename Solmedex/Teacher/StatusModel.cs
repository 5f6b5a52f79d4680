/*
 * Plain data holder pairing a byte status ID with its display name.
 */
namespace Solmedex.Teacher
{
    public class StatusModel
    {
        public byte Status_ID { get; set; }

        public string Status_Name { get; set; }
    }
}
