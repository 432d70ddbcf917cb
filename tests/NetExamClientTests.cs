/*
 * Round-trips random bytes through EncryptAndCompressUtility: it encrypts and compresses them into
 * a temporary .mp4 file, decrypts that file and expects the original bytes back.
 */
using System;
using System.IO;
using Shared;
using Xunit;

namespace NetExam.Tests
{
    /// <summary>The client's plain code (no WPF types), run under Mono.</summary>
    public class NetExamClientTests
    {
        [Fact]
        public void VideoArticleIsDecryptedToItsOriginalBytes()
        {
            var original = new byte[3000];
            // A fixed seed makes the 3000 bytes the same on every run.
            new Random(7).NextBytes(original);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            File.WriteAllBytes(path, EncryptAndCompressUtility.EncryptAndCompress(original));
            try
            {
                Assert.Equal(original, File.ReadAllBytes(EncryptAndCompressUtility.CreateDecryptedFile(path)));
            }
            finally
            {
                File.Delete(path);
                // Clears the decrypted-file directories, so the output does not outlive the test.
                EncryptAndCompressUtility.ClearDecryptedDirs();
            }
        }
    }
}
