/*
 * Data for one side-menu entry. TargetType starts as the dashboard page and CommadName as null
 * unless they are set.
 */
using System;
using Xamarin.Forms;

namespace Solmedex.Admin
{
    public class AdminMDPageMenuItem
    {
        public AdminMDPageMenuItem()
        {
            TargetType = typeof(AdminMDPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }

        public string Icon { get; set; }
        public Type TargetType { get; set; }

        public string CommadName { get; set; }
    }
}
