/*
 * Entry subclass that adds bindable border colour, border width, corner radius, and left and right
 * padding. Each value lives in a static BindableProperty, and the instance properties only call
 * SetValue and GetValue, so bindings, styles and code all use the same store. Nothing in this
 * class draws these values; it only holds them for whatever reads them.
 */
using Xamarin.Forms;

namespace Solmedex.CustomRenders
{
    public class EntryEx : Entry
    {
        /// <summary>
        /// Defaults are a transparent border with width 0 and radius 0, so an entry with none of
        /// them set shows no border.
        /// </summary>
        public static BindableProperty BorderColorProperty = BindableProperty.Create<EntryEx, Color>(
            o => o.BorderColor,Color.Transparent);

        public static BindableProperty BorderWidthProperty = BindableProperty.Create<EntryEx, float>(
            o => o.BorderWidth, 0);

        public static BindableProperty BorderRadiusProperty = BindableProperty.Create<EntryEx, float>(
            o => o.BorderRadius, 0);

        /// <summary>
        /// Both paddings default to 5, not 0.
        /// </summary>
        public static BindableProperty LeftPaddingProperty =
            BindableProperty.Create<EntryEx, int>(o => o.LeftPadding, 5);

        public static BindableProperty RightPaddingProperty =
            BindableProperty.Create<EntryEx, int>(o => o.RightPadding, 5);

        public Color BorderColor
        {
            set { SetValue(BorderColorProperty, value); }
            get { return (Color)GetValue(BorderColorProperty); }
        }

        public float BorderWidth
        {
            set { SetValue(BorderWidthProperty, value); }
            get { return (float)GetValue(BorderWidthProperty); }
        }

        public float BorderRadius
        {
            set { SetValue(BorderRadiusProperty, value); }
            get { return (float)GetValue(BorderRadiusProperty); }
        }

        public int LeftPadding
        {
            set { SetValue(LeftPaddingProperty, value); }
            get { return (int)GetValue(LeftPaddingProperty); }
        }
        public int RightPadding
        {
            set { SetValue(RightPaddingProperty, value); }
            get { return (int)GetValue(RightPaddingProperty); }
        }
    }
}
