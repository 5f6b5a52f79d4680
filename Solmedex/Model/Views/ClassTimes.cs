/*
 * Weekly time slot of a class reference: a byte day code, begin and end times as text, and the day
 * and room names.
 */
namespace Solmedex.Model.Views
{
    public class ClassTimes
    {
        public long ClassTime_ID { get; set; }
        public long ClassTime_Class_Ref { get; set; }
        public byte ClassTime_Day { get; set; }
        public string ClassTime_BeginTime { get; set; }
        public string ClassTime_EndTime { get; set; }

        public string Day_Name { get; set; }
        public string Room_Name { get; set; }
        public string Room_Number { get; set; }
    }
}
