/*
 * Exercises RegistryManager on the 64-bit view of CurrentUser, inside a key whose name holds a
 * fresh GUID for each test instance. xUnit creates a new instance for every test and calls Dispose
 * after it, which deletes that key tree and disposes the manager. So no test sees another's
 * values. The cases cover typed reads and writes, name listings, existence checks, default-value
 * overloads, binary reads into a stream, and which failures surface as RegistryManagerException.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Priritia.Common.SharedLibrary.Exceptions;
using Priritia.Common.SharedLibrary.System.Registry;
using SystemWrapper.IO;
using Xunit;

namespace Priritia.Common.SharedLibrary.Tests
{
    public class RegistryManagerTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance gets a key of its
        /// own.
        /// </summary>
        private readonly string m_keyPath = @"Software\PriritiaTests-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Cleanup goes through Registry.CurrentUser, so both are expected to reach the same key.
        /// </summary>
        private readonly RegistryManager m_registry = new RegistryManager(RegistryManager.BaseKeys.CurrentUser64);

        public void Dispose()
        {
            // With throwOnMissingSubKey false, tests that never create the key, such as the failed
            // write, still pass cleanup.
            Registry.CurrentUser.DeleteSubKeyTree(m_keyPath, false);
            m_registry.Dispose();
        }

        [Fact]
        public void WritesReadsListsAndDeletesKeysAndValues()
        {
            // CreateSubKey is expected to create the missing parent m_keyPath too, so the next
            // write needs no create flag. The third write passes true, which creates New.
            m_registry.CreateSubKey(m_keyPath + @"\Child");
            m_registry.WriteValue(m_keyPath, "Text", "hello", false);
            m_registry.WriteValue(m_keyPath + @"\New", "Number", 42, true);

            Assert.True(m_registry.KeyExists(m_keyPath + @"\Child"));
            Assert.True(m_registry.ValueExists(m_keyPath, "Text"));
            Assert.Equal("hello", m_registry.ReadString(m_keyPath, "Text"));
            Assert.Equal(42, m_registry.ReadInteger(m_keyPath + @"\New", "Number"));
            // Subkey names are lower-cased and sorted before comparing, so the check holds
            // whatever case or order the registry returns.
            Assert.Equal(new[] { "child", "new" }, m_registry.GetSubKeyNames(m_keyPath).Select(n => n.ToLowerInvariant()).OrderBy(n => n));
            Assert.Equal(new[] { "Text" }, m_registry.GetValueNames(m_keyPath));
            // The WithBaseKey variants pair each name with the manager that found it, and
            // Assert.Same checks it is this instance.
            var entry = Assert.Single(m_registry.GetValueNamesWithBaseKey(m_keyPath));
            Assert.Equal("Text", entry.Name);
            Assert.Same(m_registry, entry.SourceRegistryManager);
            Assert.Equal(2, m_registry.GetSubKeyNamesWithBaseKey(m_keyPath).Count);

            m_registry.DeleteValue(m_keyPath, "Text");
            m_registry.DeleteKey(m_keyPath + @"\New");

            Assert.False(m_registry.ValueExists(m_keyPath, "Text"));
            Assert.False(m_registry.KeyExists(m_keyPath + @"\New"));
            Assert.Null(m_registry.ReadString(m_keyPath, "Text"));
            // After deletion a missing value reads as null, and listing a missing key gives null
            // rather than an empty array.
            Assert.Null(m_registry.GetSubKeyNames(m_keyPath + @"\New"));
        }

        [Fact]
        public void ReadsEachValueTypeAndWrapsWrongTypesInRegistryManagerException()
        {
            // Written straight through Microsoft.Win32 so the kinds are fixed: a string, a DWORD
            // and a QWORD.
            using (var key = Registry.CurrentUser.CreateSubKey(m_keyPath))
            {
                key.SetValue("Text", "hello");
                key.SetValue("Number", 1);
                key.SetValue("Long", 5000000000L, RegistryValueKind.QWord);
            }

            Assert.Equal(5000000000L, m_registry.ReadLong(m_keyPath, "Long"));
            // A DWORD 1 reads as true, while reading a value of the wrong type through
            // ReadInteger, ReadString or ReadLong throws RegistryManagerException.
            Assert.True(m_registry.ReadBoolean(m_keyPath, "Number", null));
            Assert.Throws<RegistryManagerException>(() => m_registry.ReadInteger(m_keyPath, "Text"));
            Assert.Throws<RegistryManagerException>(() => m_registry.ReadString(m_keyPath, "Number"));
            Assert.Throws<RegistryManagerException>(() => m_registry.ReadLong(m_keyPath, "Text"));
            Assert.True(m_registry.ReadBoolean(m_keyPath, "Number"));
            // A bool is written as the string "True".
            m_registry.WriteValue(m_keyPath, "Flag", true, false);
            Assert.True(m_registry.ReadBoolean(m_keyPath, "Flag"));
            Assert.True(m_registry.ReadBoolean(m_keyPath, "Flag", false));
        }

        [Fact]
        public void DefaultValueOverloads()
        {
            m_registry.WriteValue(m_keyPath, "Text", "hello", true);
            m_registry.WriteValue(m_keyPath, "Number", 1, true);

            // ReadString falls back both for a missing value and for a DWORD, and the numeric and
            // boolean reads fall back when the stored value is the string "hello".
            Assert.Equal("fallback", m_registry.ReadString(m_keyPath, "Missing", "fallback"));
            Assert.Equal("fallback", m_registry.ReadString(m_keyPath, "Number", "fallback"));
            Assert.Equal(7, m_registry.ReadInteger(m_keyPath, "Text", 7));
            Assert.False(m_registry.ReadBoolean(m_keyPath, "Text", false));
            Assert.Equal(7L, m_registry.ReadLong(m_keyPath, "Text", 7L));
            // A missing value is null here; the default is only for a failed read.
            Assert.Null(m_registry.ReadInteger(m_keyPath, "Missing", 7));
            Assert.Null(m_registry.ReadBoolean(m_keyPath, "Missing", true));
            Assert.Null(m_registry.GetValue(m_keyPath, "Missing", "fallback"));
        }

        [Fact]
        public void ReadBinary_WritesAtTheStreamPositionAndRewindsThere()
        {
            m_registry.WriteValue(m_keyPath, "Blob", new byte[] { 1, 2, 3, 4 }, true);
            var stream = new MemoryStream();
            stream.Write(new byte[10], 0, 10);

            // The stream already holds 10 bytes, so the 4 value bytes land at offsets 10 to 13 and
            // Position is set back to 10. A missing value gives false, and a read-only stream
            // throws StreamNotWritableException.
            Assert.True(m_registry.ReadBinary(m_keyPath, "Blob", new StreamWrap(stream)));
            Assert.Equal(10, stream.Position);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, stream.ToArray().Skip(10));
            Assert.False(m_registry.ReadBinary(m_keyPath, "Missing", new StreamWrap(stream)));
            Assert.Throws<StreamNotWritableException>(() => m_registry.ReadBinary(m_keyPath, "Blob", new StreamWrap(new MemoryStream(new byte[4], false))));
        }

        [Fact]
        public void WriteValueToAMissingKeyWithoutCreatingItFails()
        {
            // With create false, writing to a missing key throws and leaves no key behind.
            Assert.Throws<RegistryManagerException>(() => m_registry.WriteValue(m_keyPath, "Text", "hello", false));
            Assert.False(m_registry.KeyExists(m_keyPath));
        }

        [Fact]
        public void ExistenceChecksThrowOnlyWhenAsked()
        {
            // A key name longer than 255 characters can't be opened.
            var invalidPath = m_keyPath + @"\" + new string('k', 300);

            // Without the flag, KeyExists throws like the true form. With false, KeyExists and
            // ValueExists give false and GetSubKeyNames gives an empty array instead of throwing.
            Assert.Throws<RegistryManagerException>(() => m_registry.KeyExists(invalidPath));
            Assert.Throws<RegistryManagerException>(() => m_registry.KeyExists(invalidPath, true));
            Assert.False(m_registry.KeyExists(invalidPath, false));
            Assert.False(m_registry.ValueExists(invalidPath, "Value", false));
            Assert.Empty(m_registry.GetSubKeyNames(invalidPath, false));
            Assert.Empty(m_registry.GetSubKeyNames(m_keyPath, true));
        }
    }
}
