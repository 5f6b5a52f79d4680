/*
 * Event data that carries one flag, FileSaved, which tells handlers whether the file was saved.
 */
using System;

namespace Solmedex
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;

        public DownloadEventArgs(bool fileSaved)
        {
            this.FileSaved = fileSaved;
        }
    }
}
