/*
 * Frame subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace Solmedex
{
    public class FrameWithShadow : Frame
    {
        public FrameWithShadow()
        {
        }
    }
}
