// Stand-in for the Syncfusion.Xamarin.SfBadgeView package (not served here): a view that shows its
// badge text.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView), default(string),
                propertyChanged: (b, o, n) => ((SfBadgeView)b).badge.Text = (string)n);

        readonly Label badge = new Label();

        public SfBadgeView() => Content = badge;

        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }
    }
}
