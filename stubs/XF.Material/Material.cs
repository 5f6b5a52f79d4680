// Stand-in for the XF.Material package (not served by any registry here): Material.Init, MaterialButton
// and MaterialCard, the members the app calls, built on plain Xamarin.Forms views.
using System;
using Xamarin.Forms;

namespace XF.Material.Forms
{
    public static class Material
    {
        // The real library registers its styles here; the app's own App.xaml holds all it uses.
        public static void Init(Application app)
        {
        }
    }
}

namespace XF.Material.Forms.UI
{
    public class MaterialButton : Button
    {
    }

    // A card that raises Clicked when tapped.
    public class MaterialCard : Frame
    {
        public event EventHandler Clicked;

        public MaterialCard()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}

namespace XF.Material.Forms.UI.Dialogs
{
    // The app imports this namespace without using a member of it.
    public static class MaterialDialog
    {
    }
}
