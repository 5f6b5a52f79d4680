/*
 * A contract for toast messages shown for a long or a short time, resolved through
 * DependencyService.
 */
namespace Solmedex
{
    public interface IMessage
    {
        void LongTime(string message);

        void ShortTime(string message);
    }
}
