/*
 * Records one confirmation by a user on an employment record, with a date and a note. Beside the
 * keys it holds the trend title and order and the user's first and last name as flat copies in the
 * same object.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Pub_EmploymentConfirm
    {
        public long EmploymentConfirm_ID { get; set; }
        public long EmploymentConfirm_Employment_Ref { get; set; }
        public long EmploymentConfirm_User_Ref { get; set; }
        public long EmploymentConfirm_EmploymentTrend_Ref { get; set; }
        public System.DateTime EmploymentConfirm_Date { get; set; }
        public string EmploymentConfirm_Description { get; set; }
        public string EmploymentTrend_Title { get; set; }
        public long EmploymentTrend_Order { get; set; }
        public string User_FName { get; set; }
        public string User_LName { get; set; }
    }
}
