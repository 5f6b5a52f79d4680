// Stand-ins for packages not served here of which the app uses a type or two and no behaviour a user sees:
// Plugin.FilePicker (FileData), Plugin.FirebasePushNotification (the device token), Plugin.Badge (the tab
// badge text), Plugin.Permissions and ImageCircle (imported only), Sharpnado.Shades (its initializer) and
// Microcharts (the Chart type of a property nothing sets).
using System;
using System.IO;
using Xamarin.Forms;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public string FilePath { get; set; }

        public Stream GetStream() => File.OpenRead(FilePath);
    }
}

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; set; }
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new NoPush();

        // This phone has no push service, so it has no device token.
        class NoPush : IFirebasePushNotification
        {
            public string Token => "";
        }
    }
}

namespace Plugin.Badge.Abstractions
{
    public static class TabBadge
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));

        public static string GetBadgeText(BindableObject view) => (string)view.GetValue(BadgeTextProperty);

        public static void SetBadgeText(BindableObject view, string value) => view.SetValue(BadgeTextProperty, value);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
    }
}

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}

namespace Sharpnado.Shades
{
    public static class Initializer
    {
        public static void Initialize(bool loggerEnable, bool debugLogEnable)
        {
        }
    }
}

namespace Microcharts
{
    public abstract class Chart
    {
    }
}
