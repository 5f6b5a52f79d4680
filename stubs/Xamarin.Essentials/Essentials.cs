// Stand-in for Xamarin.Essentials, the device: the served package's portable build only throws. The
// network is always up; Launcher reports what it opens to the phone stand-in (Opened), the file
// picker returns the file that the phone was told to pick next (NextFile), and secure storage (the
// device's keystore) keeps each value in a file of its own in a folder that the phone names.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        // Raised with each URI or file path that the app asks the phone to open.
        public static event Action<string> Opened;

        public static Task OpenAsync(Uri uri)
        {
            Opened?.Invoke(uri.ToString());
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            Opened?.Invoke(request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FilePickerFileType
    {
        public static FilePickerFileType Images { get; } = new FilePickerFileType();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        // The path the next pick returns, set by the phone stand-in; it is used once.
        public static string NextFile { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = NextFile;
            NextFile = null;
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }

    public static class SecureStorage
    {
        // The folder the values are kept in, set by the phone stand-in.
        public static string Folder { get; set; }

        public static Task<string> GetAsync(string key)
        {
            var file = Path.Combine(Folder, key);
            return Task.FromResult(File.Exists(file) ? File.ReadAllText(file) : null);
        }

        public static Task SetAsync(string key, string value)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, key), value);
            return Task.CompletedTask;
        }
    }
}
