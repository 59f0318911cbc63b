/*
 * Tests CipherWrapper after its native libraries have been removed. The class fixture runs once,
 * before any test in the class, so whichever test calls CipherWrapper first triggers the install.
 * The tests cover three things: the signing chain from key generation to verification, native heap
 * growth across repeated calls, and the encryption round trip together with refusal of input that
 * was never encrypted.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CipherWrapperNET;
using DependencyModule;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Removes the cipher libraries before the class first touches CipherWrapper, so that its first call installs them.
    /// </summary>
    public class CipherLibsRemoved
    {
        /// <summary>
        /// Prepare runs first so the clear acts on the tests' own folder; if the clear returns
        /// false, the fixture fails and so does every test in the class.
        /// </summary>
        public CipherLibsRemoved()
        {
            TestEnvironment.Prepare();
            string message;
            Assert.True(new DependencyInstaller().ClearDependenciesCache("CipherLibsV3", out message));
        }
    }

    public class CipherWrapperTests : IClassFixture<CipherLibsRemoved>
    {
        private static readonly byte[] Message = Encoding.UTF8.GetBytes("A message to sign and encrypt");

        [Fact]
        public void Signature_IsValidForItsDigestOnly()
        {
            byte[] privateKey, publicKey, hash, signature;

            Assert.Equal(0, CipherWrapper.GenerateRSAKeys(out privateKey, out publicKey));
            // Checked right after a wrapper call; if another test ran first, the libraries were
            // already installed.
            Assert.True(DependencyChecker.IsCipherLibsInstalled());
            Assert.Equal(0, CipherWrapper.ComputeHash(Message, out hash, privateKey));
            Assert.Equal(32, hash.Length);
            Assert.Equal(0, CipherWrapper.CreateSign(privateKey, hash, out signature));

            Assert.True(CipherWrapper.VerifySign(publicKey, hash, signature));
            hash[0] ^= 1;
            Assert.False(CipherWrapper.VerifySign(publicKey, hash, signature));
        }

        /// <summary>
        /// mallinfo exists only in glibc, so this test needs a glibc-based Linux.
        /// </summary>
        [DllImport("libc")]
        private static extern MallocInfo mallinfo();

        /// <summary>
        /// glibc's malloc statistics; AllocatedBytes is the space that the native heap holds in use.
        /// </summary>
        private struct MallocInfo
        {
            /// <summary>
            /// The ten int fields must follow glibc's struct mallinfo in order; AllocatedBytes is
            /// the eighth.
            /// </summary>
            public int Arena, OrdinaryBlocks, SmallBlocks, MappedBlocks, MappedBytes, UnusedMaxBytes, FreeSmallBytes, AllocatedBytes, FreeBytes, KeepCost;
        }

        [Fact]
        public void NativeBuffers_AreReleasedAfterEachCall()
        {
            byte[] privateKey, publicKey, hash, signature;
            Action calls = () =>
            {
                CipherWrapper.GenerateRSAKeys(out privateKey, out publicKey, 512);
                CipherWrapper.ComputeHash(Message, out hash, privateKey);
                CipherWrapper.CreateSign(privateKey, hash, out signature);
            };
            // A warm-up call first, so one-time allocations such as loading the native libraries
            // fall outside the measured batches.
            calls();

            // Another thread of the test host may take native memory once while the calls run, so the least growth of a few batches counts.
            int leastGrowth = int.MaxValue;
            for (int batch = 0; batch < 5; batch++)
            {
                int allocatedBefore = mallinfo().AllocatedBytes;
                for (int i = 0; i < 200; i++)
                {
                    calls();
                }
                // Example: batch growths of 9000, 0, 300, 0 and 0 bytes leave leastGrowth at 0.
                leastGrowth = Math.Min(leastGrowth, mallinfo().AllocatedBytes - allocatedBefore);
            }

            // Passes if any batch of 200 rounds grew the heap by at most 4096 bytes, about 20
            // bytes a round; shrinking also passes.
            Assert.InRange(leastGrowth, int.MinValue, 4 * 1024);
        }

        [Fact]
        public void Dstu7624256_DecryptsWhatItEncryptedAndRefusesOtherInput()
        {
            // A fixed key of bytes 1 to 32 keeps failures reproducible.
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            byte[] encrypted, decrypted;

            Assert.Equal(0, CipherWrapper.Dstu7624256Encrypt(key, Message, out encrypted));
            Assert.NotEqual(Message, encrypted);
            Assert.Equal(0, CipherWrapper.Dstu7624256Decrypt(key, encrypted, out decrypted));
            Assert.Equal(Message, decrypted);

            // Plaintext passed as ciphertext must give a nonzero code and an empty array; a null
            // array would fail Assert.Empty.
            Assert.NotEqual(0, CipherWrapper.Dstu7624256Decrypt(key, Message, out decrypted));
            Assert.Empty(decrypted);
        }
    }
}
