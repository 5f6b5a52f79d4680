/*
 * Holds one employment application's values as settable properties: personal details, contact
 * data, a resume path, courses text, a type code and read and confirmed flags. The using directive
 * sits inside the namespace, which works the same here because DateTime is the only System type it
 * is needed for.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_Employment
    {
        public long Employment_ID { get; set; }
        public long Employment_Company_Ref { get; set; }
        public long? Employment_Branch_Ref { get; set; }
        public long? Employment_Country_Ref { get; set; }
        public string Employment_NCode { get; set; }
        public string Employment_FName { get; set; }
        public string Employment_LName { get; set; }
        /// <summary>
        /// Nullable, so a missing birth date stays null. Employment_Date below is a plain DateTime
        /// and reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime? Employment_BirthDate { get; set; }
        public string Employment_BirthLocation { get; set; }
        /// <summary>
        /// A plain int with no range check in this class, so any integer value is accepted.
        /// </summary>
        public int Employment_Sex { get; set; }
        public string Employment_Email { get; set; }
        public long? Employment_Diploma_Ref { get; set; }
        public string Employment_Phone { get; set; }
        public string Employment_Mobile { get; set; }
        public bool Employment_Single { get; set; }
        public string Employment_Degree { get; set; }
        public string Employment_Tendency { get; set; }
        public string Employment_Description { get; set; }
        public string Employment_ResumePath { get; set; }
        public string Employment_Courses { get; set; }
        public int Employment_Type { get; set; }
        public DateTime Employment_Date { get; set; }
        public string Employment_Address { get; set; }
        public bool Employment_Read { get; set; }
        public bool Employment_Confirmed { get; set; }

        /// <summary>
        /// Sits apart from the Employment_ properties and uses the Diploma_ prefix, next to
        /// Employment_Diploma_Ref. Nothing in this class keeps the name and the ID in step.
        /// </summary>
        public string Diploma_Name { get; set; }
    }
}
