/*
 * Wraps one registry key and reads, writes, checks and deletes values and subkeys at paths
 * relative to it, rethrowing underlying failures as RegistryManagerException. Overloads taking
 * throwOnException or a default value turn failures into false, empty or the default instead. Most
 * reads first call KeyExists or ValueExists and then open the subkey again, and every subkey
 * opened inside a call is disposed before it returns. Static helpers use the replaceable BaseKeys
 * roots to decide whether a file extension has a shell print command. They log denied reads to a
 * static SharedLogging queue that ReadMessages exposes. Disposing a manager disposes its base key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Priritia.Common.SharedLibrary.Exceptions;
using Priritia.Common.SharedLibrary.Logging;
using Microsoft.Win32;
using SystemInterface.IO;
using SystemInterface.Microsoft.Win32;
using SystemWrapper.Microsoft.Win32;

namespace Priritia.Common.SharedLibrary.System.Registry
{
    public class RegistryManager : IRegistryManager, IDisposable
    {
        #region Private static fields

        /// <summary>
        /// Format for read failures: {0} takes the value name and {1} the key path; the delete
        /// message uses the same order.
        /// </summary>
        private const string ReadValueFailureMessage = "Failed to read value: '{0}' at keypath: '{1}'.";

        private const string DeleteValueFailureMessage = "Failed to delete value: '{0}' at keypath: '{1}'.";

        private const string ReadSubkeyNamesFailureMessage = "Failed to retrieve subkey names at key path: '{0}'.";

        private const string ReadValueNamesFailureMessage = "Failed to retrieve value names at key path: '{0}'.";

        /// <summary>
        /// Per-user Explorer extension settings; the trailing backslash lets an extension such as
        /// ".pdf" be appended directly, giving ...\FileExts\.pdf.
        /// </summary>
        private const string WindowsExplorerFileExtsRegistry =
            @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\";

        // ReSharper disable once InconsistentNaming
        private static readonly SharedLogging SharedLogging = new SharedLogging();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of RegistryManager;
        /// </summary>
        /// <param name="baseKey"></param>
        public RegistryManager(IRegistryKey baseKey)
        {
            // Dispose disposes this same key object, so the manager holds it for its whole
            // lifetime.
            BaseRegistryKey = baseKey;
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// On Vista or newer, reads ProgId under the extension's UserChoice subkey. On older
        /// systems, reads the Application value and prefixes it with Applications\, e.g.
        /// "viewer.exe" becomes "Applications\viewer.exe", a key name under ClassesRoot. Returns
        /// true only with a non-empty id in progId; a RegistryManagerException is logged and gives
        /// false.
        /// </summary>
        private static bool HasUserDefinedApplicationForClassRootExtension(string fileExtension, out string progId)
        {
            progId = null;
            RegistryManager registryManager = null;
            try
            {
                // Picks CurrentUser64 on a 64-bit OS and CurrentUser32 otherwise.
                registryManager = new RegistryManager(Environment.Is64BitOperatingSystem
                    ? BaseKeys.CurrentUser64
                    : BaseKeys.CurrentUser32);
                if (SystemInfos.IsSystemEqualsOrNewerThan(SystemInfos.WindowsVersion.WindowsVista))
                {
                    var keypath = WindowsExplorerFileExtsRegistry + fileExtension + @"\UserChoice";
                    progId = registryManager.ReadString(keypath, "ProgId");
                }
                else
                {
                    var keypath = WindowsExplorerFileExtsRegistry + fileExtension;
                    progId = registryManager.ReadString(keypath, "Application");
                    // Returning here stops an empty name from turning into the bare Applications\
                    // prefix, which would pass the non-empty check below.
                    if (string.IsNullOrEmpty(progId)) return false;

                    progId = @"Applications\" + progId;
                }
                return !string.IsNullOrEmpty(progId);
            }
            catch (RegistryManagerException e)
            {
                SharedLogging.EnqueueMessage(SharedLogging.Level.Error,
                    "Missing rights to read Internet Explorer registered extensions registry key.", e);
                return false;
            }
            finally
            {
                // Runs on success, after the caught exception and after any other exception; the
                // null check covers a failure before the manager is assigned.
                registryManager?.Dispose();
            }
        }

        /// <summary>
        /// Reads the default value of the extension key under ClassesRoot by passing a null value
        /// name; e.g. ".txt" yields a handler name such as "txtfile". It then looks for that
        /// handler's print command. A missing or empty handler gives false.
        /// </summary>
        private static bool IsPrintableWithWindowsShellInClassRoot(string fileExtension)
        {
            RegistryManager registryManager = null;
            try
            {
                registryManager = new RegistryManager(BaseKeys.ClassesRoot);
                var fileTypeHandlerName = registryManager.ReadString(fileExtension, null);
                // The nested call opens its own ClassesRoot manager while this one is still
                // undisposed.
                return !string.IsNullOrEmpty(fileTypeHandlerName)
                       && HasPrintVerbAvailableFromClassRootExtension(fileTypeHandlerName);
            }
            catch (RegistryManagerException e)
            {
                SharedLogging.EnqueueMessage(SharedLogging.Level.Error,
                    "Missing rights to read class root file extension in registry.", e);
                return false;
            }
            finally
            {
                registryManager?.Dispose();
            }
        }

        private static bool HasPrintVerbAvailableFromClassRootExtension(string fileTypeHandlerName)
        {
            // Example: handler "txtfile" gives txtfile\shell\print\command, whose default value
            // must be a non-empty string for a true result.
            var keyPath = fileTypeHandlerName + @"\shell\print\command";
            RegistryManager registryManager = null;
            try
            {
                registryManager = new RegistryManager(BaseKeys.ClassesRoot);
                if (!string.IsNullOrEmpty(registryManager.ReadString(keyPath, null)))
                {
                    return true;
                }
            }
            catch (RegistryManagerException e)
            {
                SharedLogging.EnqueueMessage(SharedLogging.Level.Error,
                    "Missing rights to read file type print verb from registry.", e);
                return false;
            }
            finally
            {
                registryManager?.Dispose();
            }
            // Reached when the command key or its default value is missing or empty.
            return false;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Shared by every instance, by the static helpers and by the SystemInfo classes that pass
        /// its roots to new managers; assigning another IRegistry changes the roots they all use.
        /// </summary>
        public static IRegistry BaseKeys { get; set; } = new RegistryWrap();

        public IRegistryKey BaseRegistryKey { get; }

        public RegistryView RegistryView
        {
            get
            {
                // Clearing the static log discards messages queued by any earlier call before this
                // read.
                SharedLogging.Clear();
                try
                {
                    return BaseRegistryKey.View;
                }
                catch (Exception e)
                {
                    SharedLogging.EnqueueMessage(SharedLogging.Level.Debug, "Failed to get the registry view", e);
                    // Any failure reading View is logged at Debug level and yields
                    // RegistryView.Default.
                    return RegistryView.Default;
                }
            }
        }

        #endregion

        #region IRegistryManager Members

        /// <summary>
        /// Checks if keypath exists.
        /// </summary>
        /// <returns>True if there is such a keypath, false otherwise.</returns>
        public bool KeyExists(string keyPath)
        {
            try
            {
                // OpenSubKey yields null for a missing path, giving false; any exception, such as
                // denied access, is rethrown as RegistryManagerException.
                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    return registryKey != null;
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException("Failed to check if keypath: '" + keyPath + "' exists.",
                    e);
            }
        }

        public bool KeyExists(string keyPath, bool throwOnException)
        {
            try
            {
                return KeyExists(keyPath);
            }
            catch (RegistryManagerException)
            {
                // With throwOnException false, a key that cannot be read is reported the same as a
                // missing one.
                if (!throwOnException) return false;
                throw;
            }
        }

        /// <summary>
        /// Checks if a value exists at a given keypath.
        /// </summary>
        /// <returns>True id the value exists</returns>
        public bool ValueExists(string keyPath, string valueName)
        {
            try
            {
                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    // A missing key leaves registryKey null and the result false; any existing
                    // value, even an empty string, counts as present.
                    return registryKey?.GetValue(valueName) != null;
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException("Failed to check if value: '" + valueName + "' exists at keypath: '" + keyPath + "'.", e);
            }
        }

        public bool ValueExists(string keyPath, string valueName, bool throwOnException)
        {
            try
            {
                return ValueExists(keyPath, valueName);
            }
            catch (RegistryManagerException)
            {
                if (!throwOnException) return false;
                throw;
            }
        }

        /// <summary>
        /// Reads a binary registry item to a stream.
        /// </summary>
        /// <param name="keyPath">Registry key path</param>
        /// <param name="valueName">Value name</param>
        /// <param name="valueStream">The receiving stream</param>
        /// <returns>returns true if successfull</returns>
        public bool ReadBinary(string keyPath, string valueName, IStream valueStream)
        {
            // The argument and writability checks sit outside any try, so ArgumentNullException
            // and StreamNotWritableException reach the caller unwrapped, as does an
            // InvalidCastException when the value is not binary.
            if (valueStream == null)
            {
                throw new ArgumentNullException("valueStream");
            }

            if (!valueStream.CanWrite)
            {
                throw new StreamNotWritableException("we must receive a writable string to put the value in.");
            }

            // A missing key or value returns false and leaves the stream untouched.
            if (!ValueExists(keyPath, valueName))
            {
                return false;
            }

            byte[] buffer;
            using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
            {
                buffer = (byte[])registryKey?.GetValue(valueName);
                if (buffer == null)
                {
                    return false;
                }

                // Writes at the current position and seeks back, so the caller reads from where
                // the data starts: at position 10, a 16-byte value fills bytes 10 to 25 and leaves
                // the position at 10.
                var currentPosition = valueStream.Position;
                valueStream.Write(buffer, 0, buffer.Length);
                valueStream.Seek(currentPosition, SeekOrigin.Begin);
            }

            return true;
        }

        /// <summary>
        /// Reads a string from the registry at given keypath.
        /// </summary>
        public string ReadString(string keyPath, string valueName)
        {
            try
            {
                // Returns null for a missing key or value, then opens the key a second time to
                // read it.
                if (!ValueExists(keyPath, valueName))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    // A value that is not a string, such as a DWORD, fails this cast and surfaces
                    // as RegistryManagerException.
                    return (string)registryKey?.GetValue(valueName);
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(ReadValueFailureMessage, valueName, keyPath), e);
            }
        }

        public string ReadString(string keyPath, string valueName, string defaultValue)
        {
            try
            {
                // Reads through GetValue; a missing value, any read failure or a non-string value
                // that fails the cast all yield defaultValue.
                return !ValueExists(keyPath, valueName) ? defaultValue : (string)GetValue(keyPath, valueName);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Creates a new key.
        /// </summary>
        /// <exception cref="ArgumentNullException">keypath is null</exception>
        public void CreateSubKey(string keyPath)
        {
            // The null check is outside the try, so ArgumentNullException is not wrapped.
            if (keyPath == null)
            {
                throw new ArgumentNullException("keyPath");
            }

            try
            {
                // Opens or creates the key and disposes it immediately; only the creation matters.
                using (BaseRegistryKey.CreateSubKey(keyPath))
                {
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException("Failed to create keypath: '" + keyPath + "'.", e);
            }
        }

        /// <summary>
        /// Writes a value to the registry.
        /// </summary>
        /// <exception cref="ArgumentNullException">keypath is null</exception>
        public void WriteValue(string keyPath, string valueName, object value, bool createSubKeyPathIfDoesNotExist)
        {
            if (keyPath == null)
            {
                throw new ArgumentNullException("keyPath");
            }

            if (valueName == null)
            {
                throw new ArgumentNullException("valueName");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            try
            {
                // With the flag set, CreateSubKey opens or creates the path; otherwise the
                // existing key is opened writable, and null means it is missing.
                using (var registryKey = createSubKeyPathIfDoesNotExist
                    ? BaseRegistryKey.CreateSubKey(keyPath)
                    : BaseRegistryKey.OpenSubKey(keyPath, true))
                {
                    if (registryKey == null)
                    {
                        // Caught below and wrapped, so callers see it as the inner exception of a
                        // RegistryManagerException.
                        throw new ParentRegistryKeyDoesNotExistException("'" + keyPath + "' is invalid.");
                    }

                    registryKey.SetValue(valueName, value);
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format("Failed to write value: '{0}' at keypath: '{1}', under the value name: '{2}'.", valueName, keyPath, value), e);
            }
        }

        public void DeleteValue(string keyPath, string valueName)
        {
            try
            {
                // Unlike in CreateSubKey and WriteValue, this null check is inside the try, so
                // ArgumentNullException arrives wrapped in RegistryManagerException.
                if (keyPath == null)
                {
                    throw new ArgumentNullException("keyPath");
                }

                // A missing key makes the delete a silent no-op.
                if (!KeyExists(keyPath))
                {
                    return;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath, true))
                {
                    registryKey?.DeleteValue(valueName);
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(DeleteValueFailureMessage, valueName, keyPath), e);
            }
        }

        public void DeleteKey(string keyPath)
        {
            try
            {
                if (keyPath == null)
                {
                    throw new ArgumentNullException("keyPath");
                }

                if (!KeyExists(keyPath))
                {
                    return;
                }

                // DeleteSubKeyTree removes the key together with all its subkeys and values,
                // relative to the base key.
                BaseRegistryKey.DeleteSubKeyTree(keyPath);
            }
            catch (Exception e)
            {
                throw new RegistryManagerException("Failed to delete key path: '" + keyPath + "'.", e);
            }
        }

        /// <summary>
        /// Reads an int value from the registry.
        /// </summary>
        public int? ReadInteger(string keyPath, string valueName)
        {
            try
            {
                if (!ValueExists(keyPath, valueName))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    // Unboxing needs a stored int: a QWORD value boxes as long and fails here,
                    // rethrown as RegistryManagerException.
                    return (int?)registryKey?.GetValue(valueName);
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(ReadValueFailureMessage, valueName, keyPath), e);
            }
        }

        public int? ReadInteger(string keyPath, string valueName, int? defaultValue)
        {
            try
            {
                // Skips ValueExists: a missing key or value gives null, not defaultValue. The
                // default is returned only when GetValue throws or the value is not an int, e.g. a
                // string "5".
                return (int?)GetValue(keyPath, valueName);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public long? ReadLong(string keyPath, string valueName)
        {
            try
            {
                if (!ValueExists(keyPath, valueName))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    // A DWORD value boxes as int, so this unboxing cast fails for it and is
                    // rethrown as RegistryManagerException; only values stored as long succeed.
                    return (long?)registryKey?.GetValue(valueName);
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(ReadValueFailureMessage, valueName, keyPath), e);
            }
        }

        public long? ReadLong(string keyPath, string valueName, long? defaultValue)
        {
            try
            {
                // As with ReadInteger, a missing value yields null, and defaultValue only covers
                // exceptions, including a stored int failing the cast.
                return (long?)GetValue(keyPath, valueName);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public bool? ReadBoolean(string keyPath, string valueName)
        {
            try
            {
                if (!ValueExists(keyPath, valueName))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    // Convert.ToBoolean maps 0 to false and other numbers to true, and parses
                    // "True" or "False" ignoring case; any other string throws FormatException,
                    // rethrown as RegistryManagerException.
                    return registryKey == null ? (bool?)null : Convert.ToBoolean(registryKey.GetValue(valueName));
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(ReadValueFailureMessage, valueName, keyPath), e);
            }
        }

        public bool? ReadBoolean(string keyPath, string valueName, bool? defaultValue)
        {
            try
            {
                // 0 gives false, any other number true, "True" and "False" (as a bool is written)
                // their value, and a missing value null.
                var value = GetValue(keyPath, valueName);
                return value == null ? (bool?)null : Convert.ToBoolean(value);
            }
            catch (Exception)
            {
                // E.g. a string "yes" throws FormatException in Convert.ToBoolean and ends here.
                return defaultValue;
            }
        }
        
        public string[] GetSubKeyNames(string keyPath)
        {
            try
            {
                // Returns null for a missing key, while an existing key without subkeys gives an
                // empty array.
                if (!KeyExists(keyPath))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    return registryKey?.GetSubKeyNames();
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(ReadSubkeyNamesFailureMessage, keyPath), e);
            }
        }

        public string[] GetSubKeyNames(string keyPath, bool throwOnException)
        {
            try
            {
                // Maps both a missing key and, with throwOnException false, a failed read to an
                // empty array, so callers can always iterate.
                return GetSubKeyNames(keyPath)??new string[0];
            }
            catch (RegistryManagerException)
            {
                if (!throwOnException) return new string[0];
                throw;
            }
        }

        public IList<RegistryEntryName> GetSubKeyNamesWithBaseKey(string keyPath)
        {
            try
            {
                // Tags each name with this manager so a consumer can tell which base key it came
                // from; null when the key is missing. A RegistryManagerException from
                // GetSubKeyNames gets wrapped a second time.
                return GetSubKeyNames(keyPath)?.Select(skn => new RegistryEntryName { Name = skn, SourceRegistryManager = this }).ToList();
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(string.Format(ReadSubkeyNamesFailureMessage, keyPath), e);
            }
        }

        public string[] GetValueNames(string keyPath)
        {
            try
            {
                // Null for a missing key, an empty array for a key without values.
                if (!KeyExists(keyPath))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    return registryKey?.GetValueNames();
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(
                    string.Format(ReadValueNamesFailureMessage, keyPath), e);
            }
        }

        public IList<RegistryEntryName> GetValueNamesWithBaseKey(string keyPath)
        {
            try
            {
                // Same tagging and double wrapping as GetSubKeyNamesWithBaseKey, for value names.
                return GetValueNames(keyPath)?.Select(vn => new RegistryEntryName { Name = vn, SourceRegistryManager = this }).ToList();
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(
                    string.Format(ReadValueNamesFailureMessage, keyPath), e);
            }
        }

        public object GetValue(string keyPath, string valueName)
        {
            try
            {
                // Checks only the key: a missing value under an existing key returns null as well,
                // and the raw object is returned without conversion.
                if (!KeyExists(keyPath))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    return registryKey?.GetValue(valueName);
                }
            }
            catch (Exception e)
            {
                throw new RegistryManagerException(
                    string.Format(ReadValueFailureMessage, valueName, keyPath), e);
            }
        }

        public object GetValue(string keyPath, string valueName, object defaultValue)
        {
            try
            {
                // defaultValue is returned only when reading throws; a missing key or value still
                // returns null.
                if (!KeyExists(keyPath))
                {
                    return null;
                }

                using (var registryKey = BaseRegistryKey.OpenSubKey(keyPath))
                {
                    return registryKey?.GetValue(valueName);
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public bool IsAtLeastAsHighInPriority(IRegistryManager registryManager)
        {
            // Returns true for any argument, including null.
            return true;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Makes Dispose idempotent, so the base key is disposed at most once.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        /// <param name="disposing"></param>
        [SuppressMessage("Microsoft.Security", "CA2303", Justification = "Not a literal!")]
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // Only the disposing path releases the base key; either way the flag is set.
            if (disposing)
            {
                BaseRegistryKey.Dispose();
            }

            m_disposed = true;
        }

        public override bool Equals(Object obj)
        {
            // Two managers are equal when their base keys report the same Name, even if they hold
            // different key objects; GetHashCode uses the same name to stay consistent with this.
            var registryManager = obj as RegistryManager;

            return registryManager != null && Equals(registryManager);
        }

        public override int GetHashCode()
        {
            return BaseRegistryKey.Name.GetHashCode();
        }

        private bool Equals(RegistryManager other)
        {
            if (other == null)
            {
                return false;
            }

            return BaseRegistryKey.Name == other.BaseRegistryKey.Name;
        }

        #endregion

        #region Public static methods

        public static IList<SharedLogging.ISharedLog> ReadMessages()
        {
            // Returns the static queue filled by every instance and by the static helpers, not the
            // messages of one manager.
            return SharedLogging.ReadMessages();
        }

        public static bool IsPrintableWithWindowsShell(string fileExtension)
        {
            // Null or empty input gives false; "pdf" is normalised to ".pdf" to match the registry
            // key names.
            if (string.IsNullOrEmpty(fileExtension))
            {
                return false;
            }

            if (fileExtension[0] != '.')
            {
                fileExtension = "." + fileExtension;
            }

            string progId;
            // A per-user choice wins: its id is checked for a print verb, and a false result there
            // does not fall back to the ClassesRoot handler for the extension. Without a choice,
            // the extension's ClassesRoot default value names the handler instead.
            return HasUserDefinedApplicationForClassRootExtension(fileExtension, out progId)
                ? HasPrintVerbAvailableFromClassRootExtension(progId)
                : IsPrintableWithWindowsShellInClassRoot(fileExtension);
        }

        #endregion
    }
}
