/*
 * Declares one class whose settable properties carry a single calendar entry's values. System is
 * imported for the DateTime property.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Por_EduCalendar
    {
        public long EduCalendar_ID { get; set; }
        public long EduCalendar_Company_Ref { get; set; }
        /// <summary>
        /// Nullable, so null means no branch is set. The company reference beside it is a plain
        /// long and reads 0 when unset.
        /// </summary>
        public long? EduCalendar_Branch_Ref { get; set; }
        public string EduCalendar_Name { get; set; }
        public string EduCalendar_LName { get; set; }
        public string EduCalendar_Text { get; set; }
        public string EduCalendar_LText { get; set; }
        public bool EduCalendar_Active { get; set; }
        public string EduCalendar_Image { get; set; }
        public DateTime EduCalendar_Date { get; set; }
        public long EduCalendar_Visit { get; set; }

    }
}
