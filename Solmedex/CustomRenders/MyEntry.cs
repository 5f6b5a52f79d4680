/*
 * Entry subclass with no members of its own; in shared code it behaves as Entry.
 */
using Xamarin.Forms;

namespace Solmedex.CustomRenders
{
    public class MyEntry : Entry
    {
    }
}
