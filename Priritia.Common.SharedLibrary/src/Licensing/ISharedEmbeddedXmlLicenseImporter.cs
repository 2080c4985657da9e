/*
 * Contract for checking license keys against an embedded license.
 */
namespace Priritia.Common.SharedLibrary.Licensing
{
    public interface ISharedEmbeddedXmlLicenseImporter
    {
        bool IsEmbeddedLicenseKey(string licenseKey);
        bool UseEmbeddedLicense { get; }
    }
}
