/*
 * Implementation with no embedded license: both the key check and the flag always report false.
 */
namespace Priritia.Common.SharedLibrary.Licensing
{
    public class SharedEmbeddedXmlLicenseImporter : ISharedEmbeddedXmlLicenseImporter
    {
        public bool IsEmbeddedLicenseKey(string licenseKey)
        {
            return false;
        }

        public bool UseEmbeddedLicense => false;
    }
}
