/*
 * A contract that downloads a URL into a folder and raises OnFileDownloaded with
 * DownloadEventArgs.
 */
using System;

namespace Solmedex
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
