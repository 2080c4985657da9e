using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

// Detectors and Outlook read fixed keys of the one registry store.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Priritia.Common.SharedLibrary.Tests
{
    /// <summary>
    /// Writes the keys a case needs into the registry store and a folder of files, and removes both
    /// afterwards.
    /// </summary>
    internal sealed class RegistrySandbox : IDisposable
    {
        private readonly List<Tuple<RegistryKey, string>> m_keys = new List<Tuple<RegistryKey, string>>();

        public RegistrySandbox()
        {
            // Lower case, as EudoraInfo lower-cases the path it reads.
            Folder = Path.Combine(Path.GetTempPath(), "priritia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        /// <summary>
        /// Sets a value, creating its key; the key is removed afterwards. An empty name sets the
        /// key's default value.
        /// </summary>
        public void Set(RegistryKey root, string keyPath, string name, object value)
        {
            using (var key = CreateKey(root, keyPath))
            {
                key.SetValue(name, value);
            }
        }

        public RegistryKey CreateKey(RegistryKey root, string keyPath)
        {
            m_keys.Add(Tuple.Create(root, keyPath));
            return root.CreateSubKey(keyPath);
        }

        /// <summary>
        /// A copy of this assembly, whose file version is 4.3.2.1, under the given name.
        /// </summary>
        public string VersionedFile(string fileName)
        {
            var path = Path.Combine(Folder, fileName);
            File.Copy(typeof(RegistrySandbox).Assembly.Location, path, true);
            return path;
        }

        public void Dispose()
        {
            foreach (var key in m_keys)
            {
                key.Item1.DeleteSubKeyTree(key.Item2, false);
                // Parents left empty go too.
                for (var parent = Path.GetDirectoryName(key.Item2.Replace('\\', '/')); !string.IsNullOrEmpty(parent); parent = Path.GetDirectoryName(parent))
                {
                    using (var parentKey = key.Item1.OpenSubKey(parent))
                    {
                        if (parentKey != null && (parentKey.SubKeyCount > 0 || parentKey.ValueCount > 0))
                        {
                            break;
                        }
                    }

                    key.Item1.DeleteSubKey(parent, false);
                }
            }

            Directory.Delete(Folder, true);
        }
    }
}
