/*
 * Shared helpers: a message box wrapper, symmetric encryption of configuration strings, and a
 * licence check. Encrypt and Decrypt both get their cipher from tripleDes, so a value decrypts
 * only with the same useHashing flag it was encrypted with. MainForm and UnMigratedMails read
 * their settings through Decrypt with hashing on.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
    public enum Choice
    {
        OK,
        OKCancel,
        YesNo
    }

    public enum IconType
    {
        ERROR,
        INFORMATION,
        WARNING
    }

    public static class Util
    {
        private const string EncryptionKey = "PrinoVex.Gadgets";

        // Public half of the key that signs PrinoVex licences; the private half stays with the maker.
        private const string LicencePublicKey = "<RSAKeyValue><Modulus>xjIGRP/BA8l/tqvaYq2Hql3YlxWodyT+FolhBYT9sd6LueiM9yC0U6SPcQcmizOEvhiqEkZs3nbKmA6ogi/nIjaXXqpi4U7SI1053nB7UNBPzSU9TRUwUNm6CwOt6P1IFrPDZ0beg9uqW43WJdHA0rvCQlpr5fvpcMLUpSjBuhGzcZjHl2bg3r4oS1M4CSzUZ0VlfulTPuiUb3pa9XjiCENhlVkTd5xRKU3S3B0HxWB6Xhny2D4zY2gSPPUtZ81RPT6A/Vb6MSKO5gLGv81BL4l9pi5BJDPDhbYry/cb0re0bSQixmhhCJxh9EKbkgMFxLM0XWNLhN19PxSfuBhOiQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public static DialogResult ShowAlert(string companyName, string caption, string message, Choice choice, IconType iconType)
        {
            // Any choice other than OKCancel or YesNo shows only OK; any icon other than ERROR or
            // WARNING shows Information.
            MessageBoxButtons buttons = choice == Choice.OKCancel ? MessageBoxButtons.OKCancel : choice == Choice.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon icon = iconType == IconType.ERROR ? MessageBoxIcon.Error : iconType == IconType.WARNING ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
            return MessageBox.Show(message, companyName + " - " + caption, buttons, icon);
        }

        public static string Encrypt(string plainText, bool useHashing)
        {
            byte[] data = Encoding.UTF8.GetBytes(plainText ?? "");
            using (TripleDESCryptoServiceProvider des = tripleDes(useHashing))
            {
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string cipherText, bool useHashing)
        {
            // Null or empty input returns "" without decrypting. Text that is not Base64, or not
            // made with the same key, throws, as nothing here catches it.
            if (string.IsNullOrEmpty(cipherText))
                return "";
            byte[] data = Convert.FromBase64String(cipherText);
            using (TripleDESCryptoServiceProvider des = tripleDes(useHashing))
            {
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// True only with a licence file (License.key beside the program: the licensee on the first line,
        /// the maker's signature of it in Base64 on the second) whose signature the public key verifies.
        /// </summary>
        public static bool IsFullVersion()
        {
            try
            {
                // File.ReadAllLines and the indexing below throw on a missing file or one with
                // fewer than two lines; the catch turns those into false.
                string[] licence = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.key"));
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(LicencePublicKey);
                    // The signature is checked over the UTF-8 bytes of the first line exactly as
                    // read, so any change to that line fails verification.
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(licence[0]), "SHA256", Convert.FromBase64String(licence[1]));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static TripleDESCryptoServiceProvider tripleDes(bool useHashing)
        {
            // The 16-character constant is padded with spaces to 24 characters, giving a 24-byte
            // three-key TripleDES key when hashing is off.
            byte[] key = Encoding.UTF8.GetBytes(EncryptionKey.PadRight(24).Substring(0, 24));
            if (useHashing)
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    // With hashing on, the 16-byte MD5 digest of the unpadded constant replaces
                    // it, and TripleDES takes that as a two-key key.
                    key = md5.ComputeHash(Encoding.UTF8.GetBytes(EncryptionKey));
                }
            }
            // ECB mode uses no IV, so the same key and input always give the same output.
            return new TripleDESCryptoServiceProvider { Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        }
    }
}
