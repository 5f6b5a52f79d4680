/*
 * Attendance row with customer and branch references, a date, a separate time string and a byte
 * type code, plus the customer's names.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class App_Attendance
    {
        public long Attendance_ID { get; set; }
        public long Attendance_Customer_Ref { get; set; }
        public long Attendance_Branch_Ref { get; set; }
        public DateTime Attendance_Date { get; set; }
        public string Attendance_Time { get; set; }
        public byte Attendance_Type { get; set; }

        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
    }
}
