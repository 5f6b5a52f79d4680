/*
 * A contract with one start method for a platform background service.
 */
namespace Solmedex
{
    public interface IBackgroundService
    {
        void start();
    }
}
