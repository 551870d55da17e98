/*
 * Decides whether this PC may run the program. It reads a key=value licence file, verifies the RSA
 * signature against the embedded public key, compares the machine field with a hash computed on
 * this PC, and finally compares the expiry date with today. Instances hold only the file path;
 * CheckLicense does all the work on each call, and any parse or crypto error becomes Invalid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Selrevan.Client.Common
{
    /// <summary>
    /// Checks this PC's licence file: lines machine=, licensee=, expiry= (yyyy-MM-dd) and signature=
    /// (base64 RSA PKCS#1 SHA-256 signature over "machine\nlicensee\nexpiry"), verified with the
    /// licensing authority's public key below.
    /// </summary>
    public class PCInfo
    {
        private const string LicenseFileName = "Selrevan.lic";
        /// <summary>
        /// Holds only a modulus and exponent, the public part, so this code can verify signatures
        /// but cannot create them.
        /// </summary>
        private const string PublicKeyXml = "<RSAKeyValue><Modulus>q0opCWSwL8RJIGBT71JR2DqHQZA0/oOrrhTCOVuxFY+zm3IN8ICNapdDBdOL241TYOSqVIlm917QXOVtm2BiVKRU3bZWVV0QekVcFZO9tGqwIvVl7F6jFYp4Agpmnekj5w07ncNc8C0azxeyWMNy7VDDtA7jLV1veF1PzAYsbcf21rwOmoYBGy+XJ8BSgSHLwaJqz4P9OuWTVr7rQDBo+2GvW4ktVecTodrVqYNMyPqKPZjDZZs3fW8yWfdrTFon0HJG3RSdNx5o1SzDhYjFDCFUm4ngM8UumfG/NQEgw/C7zU701VW2fM/fQOaw3yUB6sIi/k8UZmB6vmB0pcS1Uw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private readonly string licenseFilePath;

        /// <summary>
        /// Private: instances come only from the CreateInstance overloads.
        /// </summary>
        private PCInfo(string licenseFilePath)
        {
            this.licenseFilePath = licenseFilePath;
        }

        /// <summary>
        /// Checks Selrevan.lic beside the program.
        /// </summary>
        public static PCInfo CreateInstance()
        {
            return new PCInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LicenseFileName));
        }

        /// <summary>
        /// Checks the licence file at the given path.
        /// </summary>
        public static PCInfo CreateInstance(string licenseFilePath)
        {
            return new PCInfo(licenseFilePath);
        }

        public LicenseStatus CheckLicense()
        {
            // A missing file is reported apart from a damaged one, which is Invalid.
            if (!File.Exists(licenseFilePath))
            {
                return LicenseStatus.NotFound;
            }
            try
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(licenseFilePath, Encoding.UTF8))
                {
                    // Splits at the first '=', so a base64 signature keeps its trailing '='
                    // padding. Lines with no '=' or starting with '=' are skipped, and a repeated
                    // key keeps its last value.
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        fields[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }
                string machine, licensee, expiry, signature;
                if (!fields.TryGetValue("machine", out machine) || !fields.TryGetValue("licensee", out licensee)
                    || !fields.TryGetValue("expiry", out expiry) || !fields.TryGetValue("signature", out signature))
                {
                    return LicenseStatus.Invalid;
                }

                // Fields are trimmed before this, so the signer must sign exactly the trimmed
                // machine, licensee and expiry values joined by single \n characters.
                byte[] signedData = Encoding.UTF8.GetBytes(machine + "\n" + licensee + "\n" + expiry);
                bool verified;
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKeyXml);
                    // A signature that is not valid base64 throws FormatException, which the catch
                    // below turns into Invalid.
                    verified = rsa.VerifyData(signedData, Convert.FromBase64String(signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
                // A signature that does not verify and a licence made for another PC both give
                // Invalid; the case of the hex code is ignored.
                if (!verified || !string.Equals(machine, GetMachineCode(), StringComparison.OrdinalIgnoreCase))
                {
                    return LicenseStatus.Invalid;
                }

                DateTime expiryDate;
                if (!DateTime.TryParseExact(expiry, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiryDate))
                {
                    return LicenseStatus.Invalid;
                }
                // The expiry has no time part and Today is at midnight, so the expiry day itself
                // still passes; only the following days give Expired.
                return DateTime.Today > expiryDate ? LicenseStatus.Expired : LicenseStatus.Succeed;
            }
            catch (Exception)
            {
                return LicenseStatus.Invalid;
            }
        }

        /// <summary>
        /// SHA-256 (hex) of the machine name, processor count and OS version.
        /// </summary>
        private static string GetMachineCode()
        {
            // Any change in machine name, processor count or OS version string changes the code,
            // and an existing licence then turns Invalid.
            string source = string.Join("|", Environment.MachineName, Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture), Environment.OSVersion.VersionString);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(source));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    // Lowercase two-digit hex per byte turns the 32-byte hash into 64 characters.
                    hex.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                }
                return hex.ToString();
            }
        }
    }
}
