// Stand-in for the Sharpnado.Tabs package (not served here): a tab strip (TabHostView with tab items
// that carry a label and a badge) and a ViewSwitcher that shows the child at its SelectedIndex.
using Xamarin.Forms;

namespace Sharpnado.Tabs
{
    public class BadgeView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), default(string),
                propertyChanged: (b, o, n) => ((BadgeView)b).label.Text = (string)n);

        readonly Label label = new Label();

        public BadgeView() => Content = label;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }

    public class TabItem : ContentView
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(TabItem), default(string),
                propertyChanged: (b, o, n) => ((TabItem)b).title.Text = (string)n);
        public static readonly BindableProperty BadgeProperty =
            BindableProperty.Create(nameof(Badge), typeof(BadgeView), typeof(TabItem), null,
                propertyChanged: (b, o, n) => ((TabItem)b).Show((BadgeView)n));

        readonly Label title = new Label();
        readonly StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal };

        public TabItem()
        {
            row.Children.Add(title);
            Content = row;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (Parent is TabHostView host)
                    host.SelectedIndex = host.Children.IndexOf(this);
            };
            GestureRecognizers.Add(tap);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public BadgeView Badge
        {
            get => (BadgeView)GetValue(BadgeProperty);
            set => SetValue(BadgeProperty, value);
        }

        void Show(BadgeView badge)
        {
            while (row.Children.Count > 1)
                row.Children.RemoveAt(1);
            if (badge != null)
                row.Children.Add(badge);
        }
    }

    /// <summary>
    /// Empty in this stub, so it draws no underline under the selected tab, unlike Sharpnado's
    /// UnderlinedTabItem, which underlines the selected tab.
    /// </summary>
    public class UnderlinedTabItem : TabItem
    {
    }

    /// <summary>
    /// Empty in this stub, so it shows no icon, unlike Sharpnado's BottomTabItem, which shows an
    /// icon with its label.
    /// </summary>
    public class BottomTabItem : TabItem
    {
    }

    public class TabHostView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay);

        public TabHostView() => Orientation = StackOrientation.Horizontal;

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }
    }

    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ViewSwitcher)b).ShowSelected());

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            ShowSelected();
        }

        void ShowSelected()
        {
            for (int i = 0; i < Children.Count; i++)
                Children[i].IsVisible = i == SelectedIndex;
        }
    }
}
