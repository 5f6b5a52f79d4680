/*
 * A contract for switching the layout direction between right-to-left and left-to-right.
 */
namespace Solmedex
{
    public interface IPathManager
    {
        void SetLayoutRTL();

        void SetLayoutLTR();
    }
}
