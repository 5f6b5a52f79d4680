/*
 * Represents one free exam with its capacity, date, time and related names. It computes a display
 * status and whether the exam can still be chosen. Both properties run the same checks in the same
 * order, so a change to one should be mirrored in the other.
 */
using System;
using System.Globalization;

namespace Solmedex.Model.Views
{
    public class FreeExams
    {
        public long FreeExam_ID { get; set; }
        public long FreeExam_Term_Ref { get; set; }
        public long FreeExam_Branch_Ref { get; set; }
        public long FreeExam_Department_Ref { get; set; }
        public long FreeExam_Exam_Ref { get; set; }
        public string FreeExam_Name { get; set; }
        public string FreeExam_LName { get; set; }
        public int FreeExam_Capacity { get; set; }
        /// <summary>
        /// Nullable. When null, the lifted comparisons in Status and CanSelect are false, so both
        /// date checks are skipped.
        /// </summary>
        public DateTime? FreeExam_Date { get; set; }
        public string FreeExam_Time { get; set; }
        public DateTime? FreeExam_ResultDate { get; set; }
        public string FreeExam_ResultTime { get; set; }
        public string FreeExam_Address { get; set; }
        public decimal FreeExam_Price { get; set; }
        public int FreeExam_SessionCount { get; set; }
        public int FreeExam_SessionDuration { get; set; }
        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Compared with capacity; equal counts already mean full.
        /// </summary>
        public int RegisteredCount { get; set; }

        /// <summary>
        /// Starts from the default text and runs each check in order, letting every later match
        /// overwrite the earlier result. A session count above 0 therefore wins over capacity and
        /// date. Full capacity with an exam held yesterday shows the held text, not the full text.
        /// </summary>
        public string Status
        {
            get
            {
                var _st = "درحال ثبت نام";
                try
                {
                    if (FreeExam_Capacity <= RegisteredCount)
                        _st = "ظرفیت تکمیل است";
                    if (FreeExam_Date < DateTime.Now.Date)
                        _st = "برگزار شده است";
                    if (FreeExam_Date == DateTime.Now.Date)
                    {
                        // A time-only pattern parses to today's date with that time. For example,
                        // "09:30" read at 10:00 counts as already held. A null or malformed time
                        // throws.
                        var _time = DateTime.ParseExact(FreeExam_Time, "HH:mm", CultureInfo.InvariantCulture);
                        if (_time <= DateTime.Now)
                            _st = "برگزار شده است";
                    }
                    if (FreeExam_SessionCount > 0)
                        _st = "دارای جلسه است";
                }
                catch
                {
                }
                // An exception from the parse lands in the empty catch, so the text set before it
                // is returned and the session-count check never runs.
                return _st;
            }
        }

        /// <summary>
        /// True unless capacity is full, the date is past, today's time has passed, or sessions
        /// exist. It uses the same checks as Status.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                var _st = true;
                try
                {
                    if (FreeExam_Capacity <= RegisteredCount)
                        _st = false;
                    if (FreeExam_Date < DateTime.Now.Date)
                        _st = false;
                    if (FreeExam_Date == DateTime.Now.Date)
                    {
                        var _time = DateTime.ParseExact(FreeExam_Time, "HH:mm", CultureInfo.InvariantCulture);
                        if (_time <= DateTime.Now)
                            _st = false;
                    }
                    if (FreeExam_SessionCount > 0)
                        _st = false;
                }
                catch
                {
                }
                // A parse failure returns the value set so far, so an unreadable time on today's
                // date leaves the exam selectable unless capacity already failed.
                return _st;
            }
        }
    }
}
