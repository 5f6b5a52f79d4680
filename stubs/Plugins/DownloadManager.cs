// Stand-in for the Xam.Plugin.DownloadManager package (not served here): downloads the URL for real into
// CrossDownloadManager.DownloadFolder and reports the states and byte counts the app reads.
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ModernHttpClient;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        PAUSED,
        COMPLETED,
        CANCELED,
        FAILED
    }

    public interface IDownloadFile : INotifyPropertyChanged
    {
        string Url { get; }
        DownloadFileStatus Status { get; }
        float TotalBytesExpected { get; }
        float TotalBytesWritten { get; }
        string DestinationPathName { get; }
    }

    public interface IDownloadManager
    {
        IDownloadFile CreateDownloadFile(string url);
        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);
        void Abort(IDownloadFile file);
    }
}

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        public static string DownloadFolder { get; set; } = Path.Combine(Path.GetTempPath(), "downloads");

        public static IDownloadManager Current { get; } = new HttpDownloadManager();

        class DownloadFile : IDownloadFile
        {
            DownloadFileStatus status;
            float expected, written;

            public DownloadFile(string url) => Url = url;

            public event PropertyChangedEventHandler PropertyChanged;
            public string Url { get; }
            public string DestinationPathName { get; set; }
            public bool Aborted { get; set; }
            public DownloadFileStatus Status { get => status; set => Set(ref status, value); }
            public float TotalBytesExpected { get => expected; set => Set(ref expected, value); }
            public float TotalBytesWritten { get => written; set => Set(ref written, value); }

            void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        class HttpDownloadManager : IDownloadManager
        {
            public IDownloadFile CreateDownloadFile(string url) => new DownloadFile(url);

            public void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
            {
                NativeMessageHandler.Begin();
                // mobileNetworkAllowed is not read, and the transfer runs on the thread pool,
                // outside the phone's UI loop.
                Task.Run(() => Download((DownloadFile)file));
            }

            /// <summary>
            /// Unlike the plugin, this does not stop the transfer. The flag is read once, after the
            /// whole body has arrived, so a late abort still ends COMPLETED.
            /// </summary>
            public void Abort(IDownloadFile file)
            {
                ((DownloadFile)file).Aborted = true;
            }

            static async Task Download(DownloadFile file)
            {
                try
                {
                    file.Status = DownloadFileStatus.RUNNING;
                    using (var client = new HttpClient(new NativeMessageHandler()))
                    using (var response = await client.GetAsync(file.Url))
                    {
                        response.EnsureSuccessStatusCode();
                        var bytes = await response.Content.ReadAsByteArrayAsync();
                        // No progress is reported while bytes arrive. The expected and written
                        // counts both jump from 0 to the full length, only once the whole body is
                        // in memory.
                        file.TotalBytesExpected = bytes.Length;
                        if (file.Aborted)
                        {
                            file.Status = DownloadFileStatus.CANCELED;
                            return;
                        }
                        Directory.CreateDirectory(DownloadFolder);
                        var path = Path.Combine(DownloadFolder, Path.GetFileName(new Uri(file.Url).LocalPath));
                        File.WriteAllBytes(path, bytes);
                        file.DestinationPathName = path;
                        file.TotalBytesWritten = bytes.Length;
                        file.Status = DownloadFileStatus.COMPLETED;
                    }
                }
                catch (Exception)
                {
                    file.Status = DownloadFileStatus.FAILED;
                }
                finally
                {
                    NativeMessageHandler.End();
                }
            }
        }
    }
}
