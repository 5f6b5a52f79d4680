/*
 * View cell for messages whose IsIncoming is false, built from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.CustomRenders
{
    public partial class OutgoingViewCell : ViewCell
    {
        public OutgoingViewCell()
        {
            InitializeComponent();
        }
    }
}
