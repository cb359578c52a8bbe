/*
 * Keeps every change in the _pending dictionary first, keyed by location, with null for a removal.
 * Flush turns that dictionary into file writes and deletes under rootFolder, then empties it.
 * Reads and listings consult _pending before the files, so held changes show at once even while
 * auto flush is off. Every public member that reads or changes _pending or the files does so under
 * _lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

public static partial class Utils
{
    /// <summary>
    /// The player's persistent data: entries of bytes under '/'-separated locations such as
    /// "Saves/Save3.bson", each kept as a file under Application.persistentDataPath/UserData.
    /// Writes reach the files at once unless auto flush is disabled, in which case they are held
    /// until ResumeAutoFlush. debugTestModeEnabled switches to a separate store for tests, which
    /// starts empty each time it is switched on.
    /// </summary>
    public static class UserData
    {
        const string kFolderName = "UserData";
        const string kTestFolderName = "UserDataTest";

        /// <summary>
        /// Guards _pending, the flags and file access together, so a flush cannot interleave with
        /// another read or write.
        /// </summary>
        static readonly object _lock = new object();
        // Writes held while auto flush is disabled; null marks a removed entry.
        static readonly Dictionary<string, byte[]> _pending = new Dictionary<string, byte[]>();
        /// <summary>
        /// A plain flag, not a count: one ResumeAutoFlush ends any number of DisableAutoFlush
        /// calls.
        /// </summary>
        static bool _autoFlushDisabled;
        static bool _debugTestModeEnabled;

        public static bool debugTestModeEnabled
        {
            get { return _debugTestModeEnabled; }
            set
            {
                lock (_lock)
                {
                    // Setting the current value again does nothing, which keeps enabling twice
                    // from wiping the test folder a second time.
                    if (value == _debugTestModeEnabled)
                        return;
                    // Held writes belong to the folder in use when they were made, so they are
                    // written out before rootFolder switches.
                    Flush();
                    _debugTestModeEnabled = value;
                    // Only turning test mode on deletes; turning it off leaves the test folder on
                    // disk until it is next switched on.
                    if (value)
                        DeleteAllFiles();
                }
            }
        }

        // Reading

        public static bool Exists(string location)
        {
            return ReadBytes(location) != null;
        }

        public static byte[] ReadBytes(string location)
        {
            lock (_lock)
            {
                byte[] data;
                // A held entry wins over the file, and a held null means removed, so a file still
                // on disk reads as missing.
                if (_pending.TryGetValue(location, out data))
                    return data;
                string path = PathFor(location);
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
        }

        public static string ReadString(string location)
        {
            byte[] data = ReadBytes(location);
            return data != null ? Encoding.UTF8.GetString(data) : null;
        }

        public static int ReadInt(string location, int defaultValue)
        {
            byte[] data = ReadBytes(location);
            // Only an entry of exactly four bytes is decoded, in the machine's byte order as
            // BitConverter uses; any other length, or a missing entry, gives defaultValue.
            return data != null && data.Length == sizeof(int) ? BitConverter.ToInt32(data, 0) : defaultValue;
        }

        public static float ReadFloat(string location, float defaultValue)
        {
            byte[] data = ReadBytes(location);
            return data != null && data.Length == sizeof(float) ? BitConverter.ToSingle(data, 0) : defaultValue;
        }

        // Writing

        public static void WriteBytes(string location, byte[] data)
        {
            lock (_lock)
            {
                // With auto flush on, the write reaches disk immediately and _pending is emptied
                // again; passing null data behaves like RemoveEntry.
                _pending[location] = data;
                if (!_autoFlushDisabled)
                    Flush();
            }
        }

        public static void WriteString(string location, string value)
        {
            WriteBytes(location, Encoding.UTF8.GetBytes(value));
        }

        public static void WriteInt(string location, int value)
        {
            WriteBytes(location, BitConverter.GetBytes(value));
        }

        public static void WriteFloat(string location, float value)
        {
            WriteBytes(location, BitConverter.GetBytes(value));
        }

        public static void RemoveEntry(string location)
        {
            lock (_lock)
            {
                _pending[location] = null;
                if (!_autoFlushDisabled)
                    Flush();
            }
        }

        /// <summary>Removes every entry.</summary>
        public static void Reset()
        {
            lock (_lock)
            {
                // Held changes are dropped rather than written, and the auto flush flag is left as
                // it was.
                _pending.Clear();
                DeleteAllFiles();
            }
        }

        public static void DisableAutoFlush()
        {
            lock (_lock)
                _autoFlushDisabled = true;
        }

        /// <summary>Writes out everything held since DisableAutoFlush.</summary>
        public static void ResumeAutoFlush()
        {
            lock (_lock)
            {
                _autoFlushDisabled = false;
                // Writes every change held since DisableAutoFlush, keeping only the latest value
                // per location.
                Flush();
            }
        }

        /// <summary>Writes out anything held; later reads come from the files.</summary>
        public static void ShutDown()
        {
            lock (_lock)
                Flush();
        }

        // Searching

        /// <summary>Every entry's location.</summary>
        public static string[] locations
        {
            get
            {
                lock (_lock)
                {
                    var result = new HashSet<string>();
                    string root = rootFolder;
                    if (Directory.Exists(root))
                    {
                        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                            result.Add(Path.GetRelativePath(root, file).Replace(Path.DirectorySeparatorChar, '/'));
                    }
                    // Held changes are laid over the files: additions join the set, and removals
                    // drop files that have not yet been deleted.
                    foreach (var pending in _pending)
                    {
                        if (pending.Value != null)
                            result.Add(pending.Key);
                        else
                            result.Remove(pending.Key);
                    }
                    return result.ToArray();
                }
            }
        }

        public static string[] EntriesMatching(Regex regex)
        {
            return locations.Where(location => regex.IsMatch(location)).ToArray();
        }

        public static string[] EntriesMatching(string pattern)
        {
            return EntriesMatching(new Regex(pattern));
        }

        /// <summary>The entries directly in a folder ("" for the top), with their full locations.</summary>
        public static string[] EntriesInLocation(string folder)
        {
            string prefix = FolderPrefix(folder);
            // With prefix "Saves/", "Saves/Save3.bson" is kept but "Saves/Old/a.bson" is not,
            // since a further '/' follows the prefix.
            return locations.Where(location => location.StartsWith(prefix) && location.IndexOf('/', prefix.Length) < 0).ToArray();
        }

        /// <summary>The folders directly in a folder ("" for the top), as full locations ending in '/'.</summary>
        public static string[] DirectoriesInLocation(string folder)
        {
            string prefix = FolderPrefix(folder);
            var result = new HashSet<string>();
            foreach (string location in locations)
            {
                // The first '/' after the prefix ends the child folder's name: "Saves/Old/a.bson"
                // under "Saves/" yields "Saves/Old/"; a folder is only listed through the entries
                // inside it.
                int end = location.StartsWith(prefix) ? location.IndexOf('/', prefix.Length) : -1;
                if (end >= 0)
                    result.Add(location.Substring(0, end + 1));
            }
            return result.ToArray();
        }

        // Implementation

        static string rootFolder
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, _debugTestModeEnabled ? kTestFolderName : kFolderName); }
        }

        static string PathFor(string location)
        {
            return Path.Combine(rootFolder, location);
        }

        static string FolderPrefix(string folder)
        {
            // Null becomes "", while "" and names ending in '/' stay as they are, and "Saves"
            // becomes "Saves/".
            return string.IsNullOrEmpty(folder) || folder.EndsWith("/") ? folder ?? "" : folder + "/";
        }

        static void Flush()
        {
            foreach (var pending in _pending)
            {
                string path = PathFor(pending.Key);
                if (pending.Value != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, pending.Value);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            // If a file operation throws, this is not reached, and every held change stays in
            // _pending.
            _pending.Clear();
        }

        static void DeleteAllFiles()
        {
            // Deletes the whole folder of the current mode, including its subfolders.
            if (Directory.Exists(rootFolder))
                Directory.Delete(rootFolder, true);
        }
    }
}
