// Stand-in for XNA 4's Microsoft.Xna.Framework.Storage, which MonoGame does not have. It is a
// small working replacement of the console's storage device: there is always exactly one device,
// so the selector completes at once, and each container is a real folder under a root folder.
// The root is STORAGE_ROOT when that environment variable is set (tests and tries), otherwise
// SavedGames/<program name> under the user's local application data.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Completes at once with the one device, as the console does when only one is present.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string root = Environment.GetEnvironmentVariable("STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                    "SavedGames", Assembly.GetEntryAssembly().GetName().Name);
            }
            return CompletedResult.Complete(new StorageContainer(Path.Combine(root, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }
    }

    public class StorageContainer : IDisposable
    {
        private string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(this.folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(this.folder, file), fileMode);
        }

        public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess)
        {
            return File.Open(Path.Combine(this.folder, file), fileMode, fileAccess);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// An operation that has already finished when it is handed out.
    /// </summary>
    internal class CompletedResult : IAsyncResult
    {
        internal object Value;
        private object state;
        private WaitHandle waitHandle = new ManualResetEvent(true);

        internal static CompletedResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult();
            result.Value = value;
            result.state = state;
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public object AsyncState { get { return this.state; } }
        public WaitHandle AsyncWaitHandle { get { return this.waitHandle; } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }
}
