/*
 * Wraps one download file created through the shared CrossDownloadManager so callers can start it,
 * abort it or ask whether it is still in progress. The constructor must run first, because it
 * creates the File that every other method hands to the manager.
 */
using System;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;


namespace Solmedex.Helpers
{
    public class Downloader
    {
        public IDownloadFile File;

        public Downloader(string filePath)
        {
            File = CrossDownloadManager.Current.CreateDownloadFile(filePath);
        }

        public void StartDownloading(bool mobileNetworkAllowed)
        {
            CrossDownloadManager.Current.Start(File, mobileNetworkAllowed);
        }

        public void AbortDownloading()
        {
            CrossDownloadManager.Current.Abort(File);
        }


        public bool IsDownloading()
        {
            if (File == null)
            {
                return false;
            }

            // Initialized, pending, running and paused count as in progress; failed, canceled and
            // completed count as finished. A null File gives false, and any other status value
            // throws.
            switch (File.Status)
            {
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.INITIALIZED:
                    return true;
                case DownloadFileStatus.FAILED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.COMPLETED:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
