using System;
using System.Runtime.InteropServices;
using DependencyModule;

namespace CipherWrapperNET
{
    public static class CipherWrapper
    {
        /// <summary>
        /// Set once by the static constructor. Each public method uses it to choose between the x86
        /// and x64 native imports, because a process can only load the library that matches its own
        /// bitness.
        /// </summary>
        private static bool Is_x64_Process;
        /// <summary>
        /// True while the native cipher libraries are reported as not installed. CheckLibs reads it
        /// before every native call and refreshes it after an install attempt.
        /// </summary>
        private static bool LibIsMissing;


        /// <summary>
        /// Key length in bits that GenerateRSAKeys uses when the caller passes no keySize.
        /// </summary>
        private const int KeySize = 2048;
        /// <summary>
        /// Relative paths to the native libraries. The x86 and x64 builds live in separate folders
        /// and have different file names, so each import set binds only to its own library.
        /// </summary>
        private const string DLL_PATH_x86 = @"CipherLibsV3\x86\CipherWrapperCppLib.dll";
        private const string DLL_PATH_x64 = @"CipherLibsV3\x64\CipherWrapperCppLib_x64.dll";


        /// <summary>
        /// Generates a pair of public and private RSA keys.
        /// </summary>
        /// <param name="privKey">First, a pointer to the private key is passed. After the function is executed, a private key is written at the pointer's address. The key is encoded in the PKCS#1 format.</param>
        /// <param name="privKeySize">The length of the generated private key in bytes.</param>
        /// <param name="pubKey">First, a pointer to the public key is passed. After the function is executed, a public key is written at the pointer's address. The key is encoded in the PKCS#1 format.</param>
        /// <param name="pubKeySize">The length of the generated public key in bytes.</param>
        /// <param name="keyBitLength">Length of the generating key in bits</param>
        /// <returns>The return value is 0 for success, or -1 if there is an error.</returns>
        [DllImport(DLL_PATH_x86, EntryPoint = "generateRSAKeys", CallingConvention = CallingConvention.Cdecl)]
        private static extern int generateRSAKeys_x86(out IntPtr privKey, out int privKeySize, out IntPtr pubKey, out int pubKeySize, int keyBitLength);

        /// <summary>
        /// Create a valid digital signature by message digest hashing and signing.
        /// </summary>
        /// <param name="privKey">Pointer to the private key. The key should be in the PKCS#1 format.</param>
        /// <param name="privKeySize">The length of the private key in bytes.</param>
        /// <param name="hash">A message digest to be signed</param>
        /// <param name="hashSize">The length of the message digest in bytes.</param>
        /// <param name="signature">Pass the pointer to the empty pointer. After the function is executed, the digital signature will be written at the pointer's address.</param>
        /// <param name="signatureSize">The length of the digital signature generated in bytes.</param>
        /// <param name="keyBitLength">Length of the key</param>
        /// <returns>The return value is 0 for success, or -1 if there is an error.</returns>
        [DllImport(DLL_PATH_x86, EntryPoint = "createSign", CallingConvention = CallingConvention.Cdecl)]
        private static extern int createSign_x86(byte[] privKey, int privKeySize, byte[] hash, int hashSize, out IntPtr signature, out int signatureSize, int keyBitLength);

        /// <summary>
        /// Verify a digital signature by using a public key and a message.
        /// </summary>
        /// <param name="pubKey">Pointer to the public key. The key should be in the PKCS#1 format.</param>
        /// <param name="pubKeySize">The length of the public key in bytes.</param>
        /// <param name="msg">Pointer to the message being verified.</param>
        /// <param name="msgSize">The length of the message being verified in bytes.</param>
        /// <param name="signature">Pointer to the digital signature being verified for validity.</param>
        /// <param name="signatureSize">The length of the digital signature being verified in bytes.</param>
        /// <param name="keyBitLength">Length of the key</param>
        /// <returns>The return value is 0 if the digital signature is valid; otherwise, it is -1.</returns>
        [DllImport(DLL_PATH_x86, EntryPoint = "verifySign", CallingConvention = CallingConvention.Cdecl)]
        private static extern int verifySign_x86(byte[] pubKey, int pubKeySize, byte[] msg, int msgSize, byte[] signature, int signatureSize, int keyBitLength);


        /// <summary>
        /// Computes a hash digest.
        /// </summary>
        /// <param name="msg">A pointer to a message whose hash digest you want to compute.</param>
        /// <param name="msgSize">A message length in bytes.</param>
        /// <param name="hash">A pointer to a pointer which will be filled with a calculated hash digest.</param>
        /// <param name="hashSize">A hash digest length in bytes.</param>
        /// <param name="keyBitLength">Length of the key in bits</param>
        /// <returns>Returns a number that reflects a status of program execution. 0 is a success code, but a minus number is an error code. While receiving an error code, it does not mean that a function did not calculate a hash digest. To avoid such side effects, it is suggested to delete a hash parameter if a function returned a fault code. All lengths are in bytes.</returns>
        [DllImport(DLL_PATH_x86, EntryPoint = "computeHash", CallingConvention = CallingConvention.Cdecl)]
        private static extern int computeHash_x86(byte[] msg, int msgSize, out IntPtr hash, out int hashSize, int keyBitLength);


        /// <summary>
        /// Encrypts a message using the Dstu 7624-Cipher-v0.1.2-cs-01 cryptosystem for key 256 bits. The encrypted message is an array of bytes whose length is not known before.
        /// </summary>
        /// <param name="key">A 32-byte key to encrypt a message.</param>
        /// <param name="msg">An array of bytes of the message being encrypted.</param>
        /// <param name="msgLen">The length of the message being encrypted in bytes.</param>
        /// <param name="encMsg">An empty pointer that will point to an array of bytes of the encrypted message when done.</param>
        /// <param name="encMsgLen">The length of an encrypted message in bytes.</param>
        /// <returns>Returns a number which reflects the status of program execution. 0 is a success code, but a minus number is an error code. While receiving an error code, it does NOT mean that a function did not encrypt a message. To avoid such side effects, it is suggested to delete an encryptedMessage parameter if function return a fault code. All sizes are given in bytes.</returns>
        [DllImport(DLL_PATH_x86, EntryPoint = "dstu7624256Encrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int dstu7624256Encrypt_x86(byte[] key, byte[] msg, int msgLen, out IntPtr encMsg, out int encMsgLen);

        /// <summary>
        /// Decrypts a message using the Dstu 7624-Cipher-v0.1.2-cs-01 cryptosystem for key 256 bits. The decrypted message is an array of bytes whose length is not known before.
        /// </summary>
        /// <param name="key">A 32-byte key to decrypt a message.</param>
        /// <param name="encMsg">An array of bytes of the encrypted message being decrypted.</param>
        /// <param name="encMsgLen">The length of an encrypted message in bytes.</param>
        /// <param name="msg">An empty pointer that will point to an array of bytes of the decrypted message when done.</param>
        /// <param name="msgLen">The length of a message being decrypted in bytes.</param>
        /// <returns>Returns a number which reflects the status of program execution. 0 is a success code, but a minus number is an error code. While receiving an error code, it does NOT mean that a function did not decrypt a message. To avoid such side effects, it is suggested to delete a message parameter if function return a fault code. All sizes are given in bytes.</returns>
        [DllImport(DLL_PATH_x86, EntryPoint = "dstu7624256Decrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int dstu7624256Decrypt_x86(byte[] key, byte[] encMsg, int encMsgLen, out IntPtr msg, out int msgLen);

        /// <summary>
        /// Generates a pair of public and private RSA keys.
        /// </summary>
        /// <param name="privKey">First, a pointer to the private key is passed. After the function is executed, a private key is written at the pointer's address. The key is encoded in the PKCS#1 format.</param>
        /// <param name="privKeySize">The length of the generated private key in bytes.</param>
        /// <param name="pubKey">First, a pointer to the public key is passed. After the function is executed, a public key is written at the pointer's address. The key is encoded in the PKCS#1 format.</param>
        /// <param name="pubKeySize">The length of the generated public key in bytes.</param>
        /// <param name="keyBitLength">Length of the generating key in bits</param>
        /// <returns>The return value is 0 for success, or -1 if there is an error.</returns>
        [DllImport(DLL_PATH_x64, EntryPoint = "generateRSAKeys", CallingConvention = CallingConvention.Cdecl)]
        private static extern int generateRSAKeys_x64(out IntPtr privKey, out int privKeySize, out IntPtr pubKey, out int pubKeySize, int keyBitLength);

        /// <summary>
        /// Create a valid digital signature by message digest hashing and signing.
        /// </summary>
        /// <param name="privKey">Pointer to the private key. The key should be in the PKCS#1 format.</param>
        /// <param name="privKeySize">The length of the private key in bytes.</param>
        /// <param name="hash">A message digest to be signed</param>
        /// <param name="hashSize">The length of the message digest in bytes.</param>
        /// <param name="signature">Pass the pointer to the empty pointer. After the function is executed, the digital signature will be written at the pointer's address.</param>
        /// <param name="signatureSize">The length of the digital signature generated in bytes.</param>
        /// <param name="keyBitLength">Length of the key</param>
        /// <returns>The return value is 0 for success, or -1 if there is an error.</returns>
        [DllImport(DLL_PATH_x64, EntryPoint = "createSign", CallingConvention = CallingConvention.Cdecl)]
        private static extern int createSign_x64(byte[] privKey, int privKeySize, byte[] hash, int hashSize, out IntPtr signature, out int signatureSize, int keyBitLength);

        /// <summary>
        /// Verify a digital signature by using a public key and a message.
        /// </summary>
        /// <param name="pubKey">Pointer to the public key. The key should be in the PKCS#1 format.</param>
        /// <param name="pubKeySize">The length of the public key in bytes.</param>
        /// <param name="msg">Pointer to the message being verified.</param>
        /// <param name="msgSize">The length of the message being verified in bytes.</param>
        /// <param name="signature">Pointer to the digital signature being verified for validity.</param>
        /// <param name="signatureSize">The length of the digital signature being verified in bytes.</param>
        /// <param name="keyBitLength">Length of the key</param>
        /// <returns>The return value is 0 if the digital signature is valid; otherwise, it is -1.</returns>
        [DllImport(DLL_PATH_x64, EntryPoint = "verifySign", CallingConvention = CallingConvention.Cdecl)]
        private static extern int verifySign_x64(byte[] pubKey, int pubKeySize, byte[] msg, int msgSize, byte[] signature, int signatureSize, int keyBitLength);

        /// <summary>
        /// Computes a hash digest.
        /// </summary>
        /// <param name="msg">A pointer to a message whose hash digest you want to compute.</param>
        /// <param name="msgSize">A message length in bytes.</param>
        /// <param name="hash">A pointer to a pointer which will be filled with a calculated hash digest.</param>
        /// <param name="hashSize">A hash digest length in bytes.</param>
        /// <param name="keyBitLength">Length of the key in bits</param>
        /// <returns>Returns a number that reflects a status of program execution. 0 is a success code, but a minus number is an error code. While receiving an error code, it does not mean that a function did not calculate a hash digest. To avoid such side effects, it is suggested to delete a hash parameter if a function returned a fault code. All lengths are in bytes.</returns>
        [DllImport(DLL_PATH_x64, EntryPoint = "computeHash", CallingConvention = CallingConvention.Cdecl)]
        private static extern int computeHash_x64(byte[] msg, int msgSize, out IntPtr hash, out int hashSize, int keyBitLength);

        /// <summary>
        /// Encrypts a message using the Dstu 7624-Cipher-v0.1.2-cs-01 cryptosystem for key 256 bits. The encrypted message is an array of bytes whose length is not known before.
        /// </summary>
        /// <param name="key">A 32-byte key to encrypt a message.</param>
        /// <param name="msg">An array of bytes of the message being encrypted.</param>
        /// <param name="msgLen">The length of the message being encrypted in bytes.</param>
        /// <param name="encMsg">An empty pointer that will point to an array of bytes of the encrypted message when done.</param>
        /// <param name="encMsgLen">The length of an encrypted message in bytes.</param>
        /// <returns>Returns a number which reflects the status of program execution. 0 is a success code, but a minus number is an error code. While receiving an error code, it does NOT mean that a function did not encrypt a message. To avoid such side effects, it is suggested to delete an encryptedMessage parameter if function return a fault code. All sizes are given in bytes.</returns>
        [DllImport(DLL_PATH_x64, EntryPoint = "dstu7624256Encrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int dstu7624256Encrypt_x64(byte[] key, byte[] msg, int msgLen, out IntPtr encMsg, out int encMsgLen);

        /// <summary>
        /// Decrypts a message using the Dstu 7624-Cipher-v0.1.2-cs-01 cryptosystem for key 256 bits. The decrypted message is an array of bytes whose length is not known before.
        /// </summary>
        /// <param name="key">A 32-byte key to decrypt a message.</param>
        /// <param name="encMsg">An array of bytes of the encrypted message being decrypted.</param>
        /// <param name="encMsgLen">The length of an encrypted message in bytes.</param>
        /// <param name="msg">An empty pointer that will point to an array of bytes of the decrypted message when done.</param>
        /// <param name="msgLen">The length of a message being decrypted in bytes.</param>
        /// <returns>Returns a number which reflects the status of program execution. 0 is a success code, but a minus number is an error code. While receiving an error code, it does NOT mean that a function did not decrypt a message. To avoid such side effects, it is suggested to delete a message parameter if function return a fault code. All sizes are given in bytes.</returns>
        [DllImport(DLL_PATH_x64, EntryPoint = "dstu7624256Decrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int dstu7624256Decrypt_x64(byte[] key, byte[] encMsg, int encMsgLen, out IntPtr msg, out int msgLen);

        /// <summary>
        /// Runs once, before the first use of any member, so the process bitness and the install
        /// check are fixed for the whole lifetime of the process. An 8-byte pointer means a 64-bit
        /// process, and every public method then calls the _x64 entry points.
        /// </summary>
        static CipherWrapper()
        {
            Is_x64_Process = IntPtr.Size == 8;
            // Only the installed state is recorded here. The installer is not run until a public
            // method calls CheckLibs, so merely touching the type never installs anything.
            LibIsMissing = !DependencyChecker.IsCipherLibsInstalled();
        }

        /// <summary>
        /// Turns the two native key buffers into managed arrays. The return code is passed through
        /// unchanged, and both arrays are filled whatever the code is.
        /// </summary>
        private static int GenerateRSAKeys_x86(out byte[] privKey, out byte[] pubKey, int keyBitLength)
        {
            IntPtr priv = IntPtr.Zero;
            IntPtr pub = IntPtr.Zero;
            int privKeySize, pubKeySize;

            int retcode = generateRSAKeys_x86(out priv, out privKeySize, out pub, out pubKeySize, keyBitLength);

            // The native side reports each size, so each array is sized from the length it
            // returned rather than from keyBitLength.
            privKey = new byte[privKeySize];
            Marshal.Copy(priv, privKey, 0, privKeySize);

            pubKey = new byte[pubKeySize];
            Marshal.Copy(pub, pubKey, 0, pubKeySize);

            // Both buffers are freed only after both copies are done. Freeing earlier would make
            // Marshal.Copy read released memory.
            Marshal.FreeCoTaskMem(priv);
            Marshal.FreeCoTaskMem(pub);

            return retcode;
        }

        /// <summary>
        /// Signs the given digest. The input lengths are taken from the managed arrays, so the
        /// arrays must hold exactly the key and digest bytes, with no padding.
        /// </summary>
        private static int CreateSign_x86(byte[] privateKey, byte[] hash, out byte[] signature, int keyBitLength)
        {
            IntPtr signaturePtr = IntPtr.Zero;
            int signatureLength;
            int retcode = createSign_x86(privateKey, privateKey.Length, hash, hash.Length, out signaturePtr, out signatureLength, keyBitLength);

            signature = new byte[signatureLength];
            // The signature is copied before its native buffer is freed, since the pointer is no
            // longer valid after the free.
            Marshal.Copy(signaturePtr, signature, 0, signatureLength);

            Marshal.FreeCoTaskMem(signaturePtr);

            return retcode;
        }

        /// <summary>
        /// The wrapper returns true only when the native result is exactly 0. Any other code,
        /// including any error code, is reported as an invalid signature.
        /// </summary>
        private static bool VerifySign_x86(byte[] publicKey, byte[] hash, byte[] signature, int keyBitLength)
        {
            return verifySign_x86(publicKey, publicKey.Length, hash, hash.Length, signature, signature.Length, keyBitLength) == 0;
        }

        /// <summary>
        /// Computes a digest of the whole message array. keyBitLength is passed through to the
        /// native call unchanged.
        /// </summary>
        private static int ComputeHash_x86(byte[] message, out byte[] hash, int keyBitLength)
        {
            IntPtr hashPtr;
            int hashLength;
            int retcode = computeHash_x86(message, message.Length, out hashPtr, out hashLength, keyBitLength);

            hash = new byte[hashLength];
            Marshal.Copy(hashPtr, hash, 0, hashLength);

            Marshal.FreeCoTaskMem(hashPtr);

            return retcode;
        }

        /// <summary>
        /// Encrypts the whole message under the 256-bit cipher. The output length is set by the
        /// native side, so the caller cannot size the result in advance.
        /// </summary>
        private static int Dstu7624256Encrypt_x86(byte[] key, byte[] message, out byte[] encMessage)
        {
            IntPtr encMessagePtr = IntPtr.Zero;
            int encMessageLength = 0;
            int retcode = dstu7624256Encrypt_x86(key, message, message.Length, out encMessagePtr, out encMessageLength);

            // On a non-zero code the output may still have been written, so the native buffer is
            // released and the caller gets an empty array instead of partial ciphertext.
            if (retcode != 0)
            {
                Marshal.FreeHGlobal(encMessagePtr);
                // An empty array, never null, so callers can always read encMessage.Length without
                // a null check.
                encMessage = new byte[0];
                return retcode;
            }

            encMessage = new byte[encMessageLength];
            // Copy before free. The managed array must own the bytes before the native buffer is
            // released.
            Marshal.Copy(encMessagePtr, encMessage, 0, encMessageLength);

            Marshal.FreeHGlobal(encMessagePtr);
            encMessagePtr = IntPtr.Zero;


            return retcode;
        }

        /// <summary>
        /// Decrypts the whole ciphertext array. It uses the same failure rule as encryption: any
        /// non-zero code yields an empty output array.
        /// </summary>
        private static int Dstu7624256Decrypt_x86(byte[] key, byte[] encMessage, out byte[] message)
        {
            IntPtr messagePtr = IntPtr.Zero;
            int messageLength = 0;
            int retcode = dstu7624256Decrypt_x86(key, encMessage, encMessage.Length, out messagePtr, out messageLength);

            if (retcode != 0)
            {
                // A failed decryption may leave partial plaintext in the native buffer. It is
                // released here, and no part of it is returned.
                Marshal.FreeHGlobal(messagePtr);
                message = new byte[0];
                return retcode;
            }

            message = new byte[messageLength];
            Marshal.Copy(messagePtr, message, 0, messageLength);

            Marshal.FreeHGlobal(messagePtr);
            messagePtr = IntPtr.Zero;


            return retcode;
        }

        /// <summary>
        /// Runs at the start of every public method, before any native import is reached. While the
        /// libraries are reported missing, each call tries the install again, then re-reads the
        /// installed state so that later calls skip it once the install succeeds.
        /// </summary>
        private static void CheckLibs()
        {
            if (LibIsMissing)
            {
                DependenciesInstallers.InstallCipherLibs();
                // The flag is cleared only if the checker now reports the libraries as present.
                // The native call that follows runs in either case.
                LibIsMissing = !DependencyChecker.IsCipherLibsInstalled();
            }
        }

        /// <summary>
        /// Returns size of key in bits.
        /// </summary>
        /// <param name="isPublic">Indicates whether key is public.</param>
        private static int GetKeySize(byte[] key, bool isPublic = false)
        {
            // A private key's bit length is taken as its byte length times four. For example, a
            // 512-byte private key gives 2048.
            if (!isPublic)
            {
                return key.Length * 4;
            } 
            else
            {
                // A public key's bit length is the index of its last non-zero byte times eight.
                // For example, if the last non-zero byte is at index 256, the result is 2048. If
                // every byte is zero, FindLastIndex returns -1, so the result is -8.
                int lastNonZeroIndex = Array.FindLastIndex(key, b => b != 0);
                return lastNonZeroIndex * 8;
            }
        }

        /* x64 section */

        private static int GenerateRSAKeys_x64(out byte[] privKey, out byte[] pubKey, int keyBitLength)
        {
            IntPtr priv = IntPtr.Zero;
            IntPtr pub = IntPtr.Zero;
            int privKeySize, pubKeySize;

            int retcode = generateRSAKeys_x64(out priv, out privKeySize, out pub, out pubKeySize, keyBitLength);

            privKey = new byte[privKeySize];
            Marshal.Copy(priv, privKey, 0, privKeySize);

            pubKey = new byte[pubKeySize];
            Marshal.Copy(pub, pubKey, 0, pubKeySize);

            Marshal.FreeCoTaskMem(priv);
            Marshal.FreeCoTaskMem(pub);

            return retcode;
        }

        private static int CreateSign_x64(byte[] privateKey, byte[] hash, out byte[] signature, int keyBitLength)
        {
            IntPtr signaturePtr = IntPtr.Zero;
            int signatureLength;
            int retcode = createSign_x64(privateKey, privateKey.Length, hash, hash.Length, out signaturePtr, out signatureLength, keyBitLength);

            signature = new byte[signatureLength];
            Marshal.Copy(signaturePtr, signature, 0, signatureLength);

            Marshal.FreeCoTaskMem(signaturePtr);

            return retcode;
        }

        private static bool VerifySign_x64(byte[] publicKey, byte[] hash, byte[] signature, int keyBitLength)
        {
            return verifySign_x64(publicKey, publicKey.Length, hash, hash.Length, signature, signature.Length, keyBitLength) == 0;
        }

        private static int ComputeHash_x64(byte[] message, out byte[] hash, int keyBitLength)
        {
            IntPtr hashPtr;
            int hashLength;
            int retcode = computeHash_x64(message, message.Length, out hashPtr, out hashLength, keyBitLength);

            hash = new byte[hashLength];
            Marshal.Copy(hashPtr, hash, 0, hashLength);

            Marshal.FreeCoTaskMem(hashPtr);

            return retcode;
        }

        private static int Dstu7624256Encrypt_x64(byte[] key, byte[] message, out byte[] encMessage)
        {
            IntPtr encMessagePtr = IntPtr.Zero;
            int encMessageLength = 0;
            int retcode = dstu7624256Encrypt_x64(key, message, message.Length, out encMessagePtr, out encMessageLength);

            if (retcode != 0)
            {
                Marshal.FreeHGlobal(encMessagePtr);
                encMessage = new byte[0];
                return retcode;
            }

            encMessage = new byte[encMessageLength];
            Marshal.Copy(encMessagePtr, encMessage, 0, encMessageLength);

            Marshal.FreeHGlobal(encMessagePtr);
            encMessagePtr = IntPtr.Zero;


            return retcode;
        }

        private static int Dstu7624256Decrypt_x64(byte[] key, byte[] encMessage, out byte[] message)
        {
            IntPtr messagePtr = IntPtr.Zero;
            int messageLength = 0;
            int retcode = dstu7624256Decrypt_x64(key, encMessage, encMessage.Length, out messagePtr, out messageLength);

            if (retcode != 0)
            {
                Marshal.FreeHGlobal(messagePtr);
                message = new byte[0];
                return retcode;
            }

            message = new byte[messageLength];
            Marshal.Copy(messagePtr, message, 0, messageLength);
            
            Marshal.FreeHGlobal(messagePtr);
            messagePtr = IntPtr.Zero;


            return retcode;
        }


        /// <summary>
        /// Generates both public and private RSA keys in PKCS#1 format.
        /// </summary>
        /// <param name="privKey">Generated private key</param>
        /// <param name="pubKey">Generated public key</param>
        /// <param name="keySize">Size of key in bits. Default value is 2048</param>
        public static int GenerateRSAKeys(out byte[] privKey, out byte[] pubKey, int? keySize = null)
        {
            CheckLibs();

            if (!Is_x64_Process)
            {
                return GenerateRSAKeys_x86(out privKey, out pubKey, keySize ?? KeySize);
            }
            else
            {
                return GenerateRSAKeys_x64(out privKey, out pubKey, keySize ?? KeySize);
            }
        }

        /// <summary>
        /// Creates digital signature from a given private key and hash.
        /// </summary>
        /// <param name="privateKey">Private key in PKCS#1 format</param>
        /// <param name="hash">Hash digest for signing</param>
        /// <param name="signature">Created digital signature</param>
        public static int CreateSign(byte[] privateKey, byte[] hash, out byte[] signature)
        {
            CheckLibs();

            if (!Is_x64_Process)
            {
                return CreateSign_x86(privateKey, hash, out signature, GetKeySize(privateKey));
            }
            else
            {
                return CreateSign_x64(privateKey, hash, out signature, GetKeySize(privateKey));
            }
        }


        /// <summary>
        /// Verifies a sign that was created from a hash digest of a certain message with a given public key from PKCS#1 format.
        /// </summary>
        /// <param name="publicKey">Public key in PKCS#1 format</param>
        /// <param name="hash">Hash digest to verify sign</param>
        /// <param name="signature">Digital signature</param>
        public static bool VerifySign(byte[] publicKey, byte[] hash, byte[] signature)
        {
            CheckLibs();

            if (!Is_x64_Process)
            {
                return VerifySign_x86(publicKey, hash, signature, GetKeySize(publicKey, true));
            }
            else
            {
                return VerifySign_x64(publicKey, hash, signature, GetKeySize(publicKey, true));
            }
        }


        /// <summary>
        /// Computes hash digest of a message.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="hash">Computed hash digest</param>
        /// <param name="privateKey">Private key in PKCS#1 format</param>
        public static int ComputeHash(byte[] message, out byte[] hash, byte[] privateKey)
        {
            CheckLibs();

            if (!Is_x64_Process)
            {
                return ComputeHash_x86(message, out hash, GetKeySize(privateKey));
            }
            else
            {
                return ComputeHash_x64(message, out hash, GetKeySize(privateKey));
            }
        }


        /// <summary>
        /// Encryption with 256 bit key using DSTU 7624:2014 (KALYNA) cryptosystem.
        /// </summary>
        /// <param name="key">Key for encryption</param>
        /// <param name="message">Message to be encrupted</param>
        /// <param name="encMessage">Encrypted message</param>
        public static int Dstu7624256Encrypt(byte[] key, byte[] message, out byte[] encMessage)
        {
            CheckLibs();

            if (!Is_x64_Process)
            {
                return Dstu7624256Encrypt_x86(key, message, out encMessage);
            }
            else
            {
                return Dstu7624256Encrypt_x64(key, message, out encMessage);
            }
        }

        /// <summary>
        /// Decryption with 256 bit key using DSTU 7624:2014 (KALYNA) cryptosystem.
        /// </summary>
        /// <param name="key">The key for decryption</param>
        /// <param name="encMessage">Encrypted message</param>
        /// <param name="message">Decrypted message</param>
        public static int Dstu7624256Decrypt(byte[] key, byte[] encMessage, out byte[] message)
        {
            CheckLibs();

            if (!Is_x64_Process)
            {
                return Dstu7624256Decrypt_x86(key, encMessage, out message);
            } else
            {
                return Dstu7624256Decrypt_x64(key, encMessage, out message);
            }
        }
    }
}
