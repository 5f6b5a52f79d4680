// Stand-in for the Sharpnado.Tabs package (not served here): the members the app calls.
namespace Sharpnado.Tabs
{
    public static class Initializer
    {
        public static void Initialize(bool loggerEnable, bool debugLogEnable)
        {
        }
    }
}
