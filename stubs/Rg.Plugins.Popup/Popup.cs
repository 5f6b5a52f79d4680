// Stand-in for the Rg.Plugins.Popup package (not served here): PopupPage with the properties the XAML
// sets, MoveAnimation, and PopupNavigation.Instance, which shows a popup as a modal page and closes it.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation
    {
    }

    // Only its settings are kept: nothing draws the movement.
    public class MoveAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty BackgroundInputTransparentProperty =
            BindableProperty.Create(nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);
        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), null);

        public bool BackgroundInputTransparent
        {
            get => (bool)GetValue(BackgroundInputTransparentProperty);
            set => SetValue(BackgroundInputTransparentProperty, value);
        }

        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        /// <summary>
        /// Nothing here reacts to a tap on the background, while the real package closes the popup
        /// when this is true.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static Contracts.IPopupNavigation Instance { get; } = new ModalPopupNavigation();

        // Shows each popup as a modal page over the app; the task ends once the popup is on screen.
        class ModalPopupNavigation : Contracts.IPopupNavigation
        {
            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                // The animate argument is ignored and the page is always pushed without animation,
                // while the real package plays the page's Animation when animate is true.
                await Application.Current.MainPage.Navigation.PushModalAsync(page, false);
                page.SendAppearing();
            }

            // Closes the popup on top, if the top modal page is one.
            public async Task PopAsync(bool animate = true)
            {
                var modals = Application.Current.MainPage.Navigation.ModalStack;
                // With no popup on top this does nothing, whereas the real package throws when its
                // popup stack is empty.
                if (modals.Count > 0 && modals[modals.Count - 1] is PopupPage page)
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync(false);
                    page.SendDisappearing();
                }
            }
        }
    }
}
