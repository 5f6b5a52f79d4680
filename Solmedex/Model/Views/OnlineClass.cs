/*
 * Holds one class's settings for reading: capacity, session and salary figures, key dates,
 * visibility flags and joined course and class-type names. There is no logic.
 */
using System;

namespace Solmedex.Model.Views
{
    public class OnlineClass
    {
        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        /// <summary>
        /// Duration is a double, while session count and capacity are ints.
        /// </summary>
        public double Class_Duration { get; set; }
        public int Class_RollPrintCount { get; set; }
        public int Class_AllowedAbsentCount { get; set; }
        /// <summary>
        /// Three separate salary amounts; none is derived from the others here.
        /// </summary>
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public decimal Class_ForceSalary { get; set; }
        /// <summary>
        /// All four dates are nullable, so any stage can be unset. Nothing here checks that begin
        /// comes before end.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public bool Class_Closed { get; set; }
        public bool Class_StudentShow { get; set; }
        public bool Class_GuestShow { get; set; }
        public long Class_ID { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        public bool Class_Suspend { get; set; }
        public bool Class_Out { get; set; }
        /// <summary>
        /// Comes from a teacher-relation row rather than the class itself, so it reads false when
        /// no such value is filled in.
        /// </summary>
        public bool ClassTeacherRel_Supervisor { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string ClassType_Name { get; set; }
    }
}
