/*
 * View cell for messages whose IsIncoming is true, built from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.CustomRenders
{
    public partial class IncomingViewCell : ViewCell
    {
        public IncomingViewCell()
        {
            InitializeComponent();
        }
    }
}
