/*
 * Stand-in for the Windows Runtime's Windows.Storage: files are opened by path on this file
 * system (backslashes in paths are turned into this system's separator), and the app's local
 * settings and local folder live beside the program, so they outlive the process. Only the
 * members that the game calls are here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public ApplicationDataContainer LocalSettings { get; } = new ApplicationDataContainer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalSettings.txt"));

        public StorageFolder LocalFolder { get; } = new StorageFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalState"));
    }

    public sealed class ApplicationDataContainer
    {
        public PropertySet Values { get; private set; }

        internal ApplicationDataContainer(string file)
        {
            Values = new PropertySet(file);
        }
    }

    /// <summary>
    /// Keeps simple values (numbers, strings, booleans) in a text file, one "key, type, value" line
    /// each, written anew on every change and read back when the program starts.
    /// </summary>
    public sealed class PropertySet
    {
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal PropertySet(string file)
        {
            this.file = file;
            if (File.Exists(file))
            {
                foreach (var line in File.ReadAllLines(file))
                {
                    var parts = line.Split(new[] { '\t' }, 3);
                    values[parts[0]] = Convert.ChangeType(parts[2], Type.GetType(parts[1]), CultureInfo.InvariantCulture);
                }
            }
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public object this[string key]
        {
            get { return values[key]; }
            set
            {
                values[key] = value;
                var lines = new List<string>();
                foreach (var pair in values)
                    lines.Add(pair.Key + "\t" + pair.Value.GetType().FullName + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                File.WriteAllLines(file, lines);
            }
        }
    }

    public sealed class StorageFolder
    {
        public string Path { get; private set; }

        internal StorageFolder(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Fails with FileNotFoundException when the folder has no such file.
        /// </summary>
        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            return StorageFile.GetFileFromPathAsync(global::System.IO.Path.Combine(Path, name));
        }
    }

    public sealed class StorageFile
    {
        readonly string path;

        internal StorageFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Fails with FileNotFoundException when there is no such file.
        /// </summary>
        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path)
        {
            string file = path.Replace('\\', global::System.IO.Path.DirectorySeparatorChar);
            return new IAsyncOperation<StorageFile>(() =>
            {
                if (!File.Exists(file))
                    throw new FileNotFoundException("File not found", file);
                return new StorageFile(file);
            });
        }

        public Task<Stream> OpenStreamForReadAsync()
        {
            return Task.Run(() => (Stream)File.OpenRead(path));
        }
    }
}
