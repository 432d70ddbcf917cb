/*
 * Packs and unpacks content files. EncryptAndCompress gzips bytes and then encrypts them with
 * Rijndael under a fixed key and IV, and DecryptAndDecompress undoes both steps in reverse order.
 * ReadAndDecryptFile decodes a file's plaintext as UTF-8 text. CreateDecryptedFile writes a
 * decrypted copy into a hidden folder under the temp path and returns its path, reusing a copy
 * that already exists. _decryptedDirs is process-wide state that records these folders so
 * ClearDecryptedDirs can remove them later.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;


namespace Shared
{
    public static class EncryptAndCompressUtility
    {
        private const string DECRYPTED_DIR_NAME = "Decrypted";

        /// <summary>
        /// The same key and IV serve both directions, so data packed with any other values will not
        /// unpack here.
        /// </summary>
        private static readonly byte[] _key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_32_BYTES_LONG!!!");
        private static readonly byte[] _iv = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");

        /// <summary>
        /// Folders handed out by CreateDecryptedFile, kept for ClearDecryptedDirs.
        /// </summary>
        private static readonly Dictionary<string, bool> _decryptedDirs = new Dictionary<string, bool>();

        #region Encrypt

        public static byte[] EncryptAndCompress(byte[] input)
        {
            byte[] result;

            using (var compressedMs = new MemoryStream())
            {
                // leaveOpen is true so that compressedMs survives when the GZipStream is disposed,
                // which is what writes the final gzip data.
                using (var gzs = new GZipStream(compressedMs, CompressionMode.Compress, true))
                {
                    gzs.Write(input, 0, input.Length);
                }

                // RijndaelManaged defaults to a 128-bit block, CBC mode and PKCS7 padding;
                // DecryptAndDecompress also relies on these defaults, so both sides agree.
                var rmCrypto = new RijndaelManaged
                {
                    Key = _key,
                    IV = _iv
                };

                using (var encryptedMs = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(encryptedMs, rmCrypto.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(compressedMs.ToArray(), 0, (int)compressedMs.Length);
                        // FlushFinalBlock writes the last padded block, so reading encryptedMs
                        // before this call would miss it.
                        cryptoStream.FlushFinalBlock();

                        result = encryptedMs.ToArray();
                    }
                }
            }

            return result;
        }

        #endregion Encrypt

        #region Decrypt

        public static byte[] DecryptAndDecompress(byte[] input)
        {
            byte[] output;
            using (var rmCrypto = new RijndaelManaged())
            {
                using (var ms = new MemoryStream(input))
                {
                    using (var decryptor = rmCrypto.CreateDecryptor(_key, _iv))
                    {
                        // The reverse of EncryptAndCompress: decrypted, then unzipped.
                        using (var cryptoStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                        using (var gzs = new GZipStream(cryptoStream, CompressionMode.Decompress))
                        using (var decompressedMs = new MemoryStream())
                        {
                            // A wrong key or damaged input throws here, as a
                            // CryptographicException from padding or an InvalidDataException from
                            // gzip.
                            gzs.CopyTo(decompressedMs);
                            output = decompressedMs.ToArray();
                        }
                    }
                }

                rmCrypto.Clear();
            }

            return output;
        }

        public static string ReadAndDecryptFile(string path)
        {
            var fileContent = EncryptAndCompressUtility.DecryptAndDecompress(File.ReadAllBytes(path));
            // The plaintext is decoded as UTF-8.
            return System.Text.Encoding.UTF8.GetString(fileContent);
        }


        private static byte[] ReadAndDecryptBytes(string path)
        {
            return EncryptAndCompressUtility.DecryptAndDecompress(File.ReadAllBytes(path));
        }


        public static string CreateDecryptedFile(string path)
        {
            Mutex mutex = null;
            try
            {
                // The full path is taken first, but only the file name is used below, so two
                // sources with the same name share one decrypted copy.
                path = Path.GetFullPath(path);

                string appTempDir = Path.Combine(Path.GetTempPath(), "ru0suhcw.n4j");
                string fileName = Path.GetFileName(path);

                string decryptedDir = Path.Combine(appTempDir, DECRYPTED_DIR_NAME);

                // A named system mutex keyed on the file name serialises the check-and-write
                // across threads and processes, so only one caller writes a given copy.
                mutex = new Mutex(false, fileName);
                mutex.WaitOne();

                // The folder is recorded before it is created, so ClearDecryptedDirs will try to
                // remove it.
                if (!_decryptedDirs.ContainsKey(decryptedDir))
                {
                    _decryptedDirs.Add(decryptedDir, false);
                }

                if (!Directory.Exists(decryptedDir))
                {
                    Directory.CreateDirectory(decryptedDir);

                    var dirInfo = new DirectoryInfo(decryptedDir);

                    // The folder is set Hidden and has ReadOnly cleared; a ReadOnly entry would
                    // make File.Delete and Directory.Delete throw.
                    dirInfo.Attributes |= FileAttributes.Hidden;
                    dirInfo.Attributes &= ~FileAttributes.ReadOnly;
                }

                string decryptedFile = Path.Combine(decryptedDir, fileName);


                // An existing copy is returned without decrypting again.
                if (!File.Exists(decryptedFile))
                {
                    File.WriteAllBytes(decryptedFile, ReadAndDecryptBytes(path));

                    var fileInfo = new FileInfo(decryptedFile);

                    fileInfo.Attributes |= FileAttributes.Hidden;
                    fileInfo.Attributes &= ~FileAttributes.ReadOnly;
                }

                return decryptedFile;
            }
            finally
            {
                // Once the mutex exists, it is released on both the normal and the exception
                // paths.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Dispose();
                }
            }
        }


        public static void ClearDecryptedDirs()
        {
            // Recorded folders stay in _decryptedDirs after clearing; folders that no longer exist
            // are skipped.
            foreach (string decryptedDir in _decryptedDirs.Keys)
            {
                // Already cleared, or deleted from outside.
                if (!Directory.Exists(decryptedDir))
                    continue;

                foreach (string file in Directory.EnumerateFiles(decryptedDir, "*.*", SearchOption.AllDirectories))
                {
                    try
                    {
                        var fileInfo = new FileInfo(file);

                        // Each file has Hidden cleared before it is deleted. Failures are ignored,
                        // so one locked file does not stop the rest.
                        fileInfo.Attributes &= ~FileAttributes.Hidden;

                        File.Delete(file);
                    }
                    catch
                    {

                    }
                }

                // Waits one second for each folder before removing it.
                Thread.Sleep(1000);

                try
                {
                    var dirInfo = new DirectoryInfo(decryptedDir);
                    dirInfo.Attributes &= ~FileAttributes.Hidden;

                    // The recursive delete also takes subfolders and any files left by the loop; a
                    // failure here is swallowed.
                    Directory.Delete(decryptedDir, true);
                }
                catch
                {

                }
            }
        }

        #endregion Decrypt
    }
}
