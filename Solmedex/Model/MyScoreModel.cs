/*
 * A List of Scores that also carries registration and student fields. The constructor copies the
 * given items into the list, and a null argument throws ArgumentNullException.
 */
using System.Collections.Generic;
using Solmedex.Model.Views;

namespace Solmedex.Model
{
    public class MyScoreModel : List<Scores>
    {
        public long Registration_ID { get; set; }
        public string Student_Code { get; set; }
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_Picture { get; set; }

        public MyScoreModel(List<Scores> items) : base(items)
        {
        }
    }
}
