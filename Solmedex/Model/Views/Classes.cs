/*
 * Class record with references, dates, capacity and salary values, and a computed final price.
 * Only Class_FinalSalary is tied to PropertyChanged. Setting any other property raises nothing, so
 * a bound view sees a new price only after something assigns Class_FinalSalary.
 */
using System;
using System.ComponentModel;

namespace Solmedex.Model.Views
{
    public class Classes : INotifyPropertyChanged
    {
        public long Class_ID { get; set; }
        public long Class_Term_Ref { get; set; }
        /// <summary>
        /// Unlike the other references this one is nullable, so a class can have no branch.
        /// </summary>
        public long? Class_Branch_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }

        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Class_Description { get; set; }
        /// <summary>
        /// All four dates are nullable and may be absent.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }

        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public double Class_Duration { get; set; }
        public byte Class_SalaryType { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public long CourseGroup_ID { get; set; }
        public string CourseGroup_Name { get; set; }
        public string ClassType_Name { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        public bool IsOpen { get; set; }
        public bool ShowStuff { get; set; }
        public decimal Stuffs_Price { get; set; }
        public decimal Class_Discount { get; set; }

        /// <summary>
        /// No handler is required; both raises use ?. and do nothing when none is attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Computed on every read; for example, a salary of 1000 with stuffs at 200 and a discount
        /// of 50 gives 1150.
        /// </summary>
        public decimal Class_FinalSalary
        {
            get { return Class_Salary + Stuffs_Price - Class_Discount; }
            // The assigned value is discarded. The setter only raises change notices, first for
            // Stuffs_Price and then for Class_FinalSalary, so assigning any value acts as a
            // refresh signal.
            set
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Stuffs_Price)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Class_FinalSalary)));
            }
        }
    }
}
