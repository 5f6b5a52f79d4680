/*
 * Frame carrying two plain, non-bindable colour properties, StartColor and EndColor.
 */
using Xamarin.Forms;

namespace Solmedex.CustomRenders
{
    public class GradientColorFrame : Frame
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }
}
