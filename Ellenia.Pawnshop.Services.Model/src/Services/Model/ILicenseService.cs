/*
 * Declares operations to check a license file and to save raw license bytes.
 */
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    public interface ILicenseService
    {
        License CheckLicense(string licenseFile);
        void SaveLicense(byte[] data);
    }
}
