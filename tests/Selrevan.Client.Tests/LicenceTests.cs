/*
 * PCInfo.CreateInstance is pointed at a temporary path. A missing file gives NotFound, and a file
 * with no signature, a signature that is not base64, or a well-formed signature that does not
 * verify gives Invalid.
 */
using System;
using System.IO;
using Selrevan.Client.Common;
using Xunit;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// The licence check of this PC: no licence file, key or way to make one exists, so it refuses.
    /// </summary>
    public class LicenceTests : IDisposable
    {
        private readonly string licenceFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lic");

        public void Dispose()
        {
            File.Delete(licenceFile);
        }

        [Fact]
        public void NoLicenceFileIsRefused()
        {
            Assert.Equal(LicenseStatus.NotFound, PCInfo.CreateInstance(licenceFile).CheckLicense());
        }

        [Theory]
        [InlineData("machine=abc\nlicensee=Someone\nexpiry=2099-12-31")]
        [InlineData("machine=abc\nlicensee=Someone\nexpiry=2099-12-31\nsignature=not base64")]
        [InlineData("machine=abc\nlicensee=Someone\nexpiry=2099-12-31\nsignature=" + TamperedSignature)]
        public void TamperedLicenceFileIsRefused(string content)
        {
            File.WriteAllText(licenceFile, content);

            Assert.Equal(LicenseStatus.Invalid, PCInfo.CreateInstance(licenceFile).CheckLicense());
        }

        /// <summary>
        /// Valid base64, so this case reaches signature verification and must be refused there.
        /// </summary>
        private const string TamperedSignature = "c2lnbmVkIGJ5IG5vYm9keSwgc28gdGhlIHB1YmxpYyBrZXkgcmVmdXNlcyBpdC4gc2lnbmVkIGJ5IG5vYm9keSwgc28gdGhlIHB1YmxpYyBrZXkgcmVmdXNlcyBpdC4=";
    }
}
