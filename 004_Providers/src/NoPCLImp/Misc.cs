/*
 * Holds two helpers on top of System.IO and System.Security.Cryptography. MyCrypt encrypts and
 * decrypts strings with Rijndael, using a 128-bit block and key, and returns either raw bytes or
 * Base64 text. MyFileStreamImp passes every MyFileStream call through to a FileStream. The decode
 * methods only accept output from the matching encode methods, because all four build the same key
 * and IV from encryptionKey.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using NoPCL;
using BaseTypes;

namespace NoPCLImp
{
    /// <summary>
    /// The four methods come in pairs: bytes via EncodeString2Bytes and DecodeStringFromBytes,
    /// Base64 text via EncodeString and DecodeString. Each returns an empty-style value on failure
    /// instead of throwing.
    /// </summary>
    public class MyCrypt
    {
        /// <summary>
        /// Its UTF-8 bytes serve as both the 128-bit key and the IV, so it must encode to exactly
        /// 16 bytes.
        /// </summary>
        static string encryptionKey = "ENCRYPTION_KEY16";

        /// <summary>
        /// Returns null for null or empty input and on any failure; otherwise it returns the
        /// ciphertext bytes.
        /// </summary>
        public static  byte[] EncodeString2Bytes(string s)
        {
            if (String.IsNullOrEmpty(s)) return null;
            try
            {
            // Because key and IV are fixed, the same string always encrypts to the same bytes.
            byte[] key = Encoding.UTF8.GetBytes(MyCrypt.encryptionKey);

            RijndaelManaged RMCrypto = new RijndaelManaged();
            RMCrypto.BlockSize = 128;
            // The IV is set before KeySize. Setting KeySize resets the key, so Key has to be
            // assigned after it.
            RMCrypto.IV        = key;
            RMCrypto.KeySize   = 128;
            RMCrypto.Key       = key;

            ICryptoTransform ct = RMCrypto.CreateEncryptor();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, ct, CryptoStreamMode.Write))
                {
                    byte[] inputByteArray = Encoding.UTF8.GetBytes(s);
                    cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                    // FlushFinalBlock pads the last block, so the output is a whole number of
                    // 16-byte blocks: 5 input bytes give 16, and 16 input bytes give 32.
                    cryptoStream.FlushFinalBlock();
                    cryptoStream.Close();
                }
                memoryStream.Close();
                // MemoryStream.ToArray still works after Close.
                return memoryStream.ToArray();
            }
                }
            catch { return null; }
        }

        /// <summary>
        /// Returns null or empty input unchanged and String.Empty on failure; otherwise the Base64
        /// form of the ciphertext, so 16 bytes of ciphertext become 24 characters.
        /// </summary>
        public static string EncodeString(string s)
        {
            if (String.IsNullOrEmpty(s)) return s;
            try
            {
                byte[] key = Encoding.UTF8.GetBytes(MyCrypt.encryptionKey);

                RijndaelManaged RMCrypto = new RijndaelManaged();
                RMCrypto.BlockSize = 128;
                RMCrypto.IV = key;
                RMCrypto.KeySize = 128;
                RMCrypto.Key = key;
                
                ICryptoTransform ct = RMCrypto.CreateEncryptor();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, ct, CryptoStreamMode.Write))
                    {
                        byte[] inputByteArray = Encoding.UTF8.GetBytes(s);
                        cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                        cryptoStream.FlushFinalBlock();
                        cryptoStream.Close();
                    }
                    memoryStream.Close();
                    // Base64 keeps the result printable, for storage as text.
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
           
            }
            catch
            { return String.Empty; }
        }

        /// <summary>
        /// Returns "" for null input and on any failure, such as a wrong length or bad padding;
        /// otherwise the decrypted UTF-8 text.
        /// </summary>
        public static  string DecodeStringFromBytes(byte[] buffer)
        {
            if (buffer == null) return "";
            try
            {
            byte[] key = Encoding.UTF8.GetBytes(MyCrypt.encryptionKey);

            RijndaelManaged RMCrypto = new RijndaelManaged();
            RMCrypto.BlockSize = 128;
            RMCrypto.IV        = key;
            RMCrypto.KeySize   = 128;
            RMCrypto.Key       = key;

            ICryptoTransform ct = RMCrypto.CreateDecryptor();
            string ret_val;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, ct, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(buffer, 0, buffer.Length);
                    cryptoStream.FlushFinalBlock();
                    // The plain bytes are taken after FlushFinalBlock, which removes the padding
                    // and writes the last block into memoryStream.
                    ret_val = Encoding.UTF8.GetString(memoryStream.ToArray());
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
            return ret_val;
                }
            catch { return ""; }
        }

        /// <summary>
        /// Returns null or empty input unchanged. Invalid Base64 and failed decryption both return
        /// "", so callers cannot tell them apart from an empty plain text.
        /// </summary>
        public static string DecodeString(string s)
        {
            if(String.IsNullOrEmpty(s)) return s;
            try
            {
                byte[] key = Encoding.UTF8.GetBytes(MyCrypt.encryptionKey);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                RMCrypto.BlockSize = 128;
                RMCrypto.IV = key;
                RMCrypto.KeySize = 128;
                RMCrypto.Key = key;
                // Invalid Base64 throws here and falls into the catch.
                byte[] buffer = Convert.FromBase64String(s);
            
                ICryptoTransform ct = RMCrypto.CreateDecryptor();
                string ret_val;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, ct, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(buffer, 0, buffer.Length);
                        cryptoStream.FlushFinalBlock();
                        ret_val = Encoding.UTF8.GetString(memoryStream.ToArray());
                        cryptoStream.Close();
                    }
                    memoryStream.Close();
                }
                return ret_val;
            }
            catch
            { return ""; }
        }
    }

    /// <summary>
    /// Passes each stream member straight to the wrapped FileStream.
    /// </summary>
    class MyFileStreamImp : MyFileStream
    {
        private FileStream _File;
        public MyFileStreamImp(string fname, bool isForRead)
        {
            // Opening for read requires an existing file. Opening for write uses FileMode.Create,
            // which truncates an existing file, so writes always start from an empty file.
            _File = new FileStream(fname, isForRead ? FileMode.Open : FileMode.Create);
        }

        public override bool CanRead { get { return _File.CanRead; } }
        public override bool CanSeek { get { return _File.CanSeek; } }
        public override bool CanWrite { get { return _File.CanWrite; } }
        public override long Length { get { return _File.Length; } }
        public override long Position { get { return _File.Position; } set { _File.Position = value; } }
        public override void Flush() { _File.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return _File.Read(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return _File.Seek(offset, origin); }
        public override void SetLength(long value) { _File.SetLength(value); }
        public override void Write(byte[] buffer, int offset, int count) { _File.Write(buffer, offset, count); }
        /// <summary>
        /// Disposing the wrapper also disposes the FileStream, which releases the file handle.
        /// </summary>
        protected override void Dispose(bool disposing) { if (disposing) _File.Dispose(); base.Dispose(disposing); }
    }
}
