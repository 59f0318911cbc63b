/*
 * Sets up logging and the archive server URL, then takes one of three paths chosen by the
 * arguments. The cipher path returns before any service is registered. The other two register the
 * connection manager and the dependency installer, then either clear one cached dependency or
 * initialize the module. Both of those paths uninitialize the installer before exit, and every
 * path returns 0.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using CipherWrapperNET;
using DependencyModule;
using Interfaces;
using Interfaces.DependencyInstaller;
using Interfaces.Modules;
using log4net.Config;
using Utilities;

namespace Example
{
    /// <summary>
    /// Does the host program's part: registers its services and initializes the dependency module,
    /// or with "clear NAME" clears a cached dependency; with "cipher TEXT" it uses CipherWrapper as its callers do.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            BasicConfigurator.Configure();
            // The environment variable replaces the URL only when it is set; otherwise the
            // module's current value is kept.
            DependencyProperties.FTPServerUrl = Environment.GetEnvironmentVariable("ARCHIVE_SERVER_URL") ?? DependencyProperties.FTPServerUrl;

            // Exactly two arguments are needed, so "cipher hello world" (three arguments) falls
            // through to the initialization branch.
            if (args.Length == 2 && args[0] == "cipher")
            {
                UseCipherWrapper(Encoding.UTF8.GetBytes(args[1]));
                return 0;
            }

            // Registered before the installer exists, so it can already be resolved when the
            // module runs.
            DependencyManager.Register<IConnectionManager>(new ConnectionManager());
            var dependencyInstaller = new DependencyInstaller();
            DependencyManager.Register<IDependencyInstaller>(dependencyInstaller);
            // Same object as the one registered; this view gives Initialize and Uninitialize,
            // which IDependencyInstaller lacks.
            IInitializable module = dependencyInstaller;

            if (args.Length == 2 && args[0] == "clear")
            {
                string message;
                bool cleared = DependencyManager.Resolve<IDependencyInstaller>().ClearDependenciesCache(args[1], out message);
                Console.WriteLine("Cache cleared: " + cleared + " " + message);
            }
            else
            {
                // The return value is ignored; the outcome is read from IsInitialized instead.
                module.Initialize();
                Console.WriteLine("Module initialized: " + module.IsInitialized);
            }

            // Runs on both branches, including after a cache clear when Initialize was never
            // called.
            module.Uninitialize();
            return 0;
        }

        /// <summary>
        /// Calls the wrapper functions in the order their outputs feed one another: key pair,
        /// digest, signature, verification, then an encrypt and decrypt round trip. Result codes
        /// are printed, not checked.
        /// </summary>
        private static void UseCipherWrapper(byte[] message)
        {
            byte[] privateKey, publicKey, hash, signature, encrypted, decrypted;
            // The 32-byte key length matches the one the tests pass to the Dstu7624256 calls.
            var key = new byte[32];

            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }

            int result = CipherWrapper.GenerateRSAKeys(out privateKey, out publicKey);
            Console.WriteLine($"GenerateRSAKeys: {result}, private key {privateKey.Length} bytes, public key {publicKey.Length} bytes");

            result = CipherWrapper.ComputeHash(message, out hash, privateKey);
            Console.WriteLine($"ComputeHash: {result}, {BitConverter.ToString(hash).Replace("-", string.Empty)}");

            result = CipherWrapper.CreateSign(privateKey, hash, out signature);
            Console.WriteLine($"CreateSign: {result}, {signature.Length} bytes");
            Console.WriteLine($"VerifySign: {CipherWrapper.VerifySign(publicKey, hash, signature)}");

            // Flipping the lowest bit of the first digest byte should make verification fail,
            // which shows the signature covers that exact digest.
            hash[0] ^= 1;
            Console.WriteLine($"VerifySign of an altered digest: {CipherWrapper.VerifySign(publicKey, hash, signature)}");

            result = CipherWrapper.Dstu7624256Encrypt(key, message, out encrypted);
            Console.WriteLine($"Dstu7624256Encrypt: {result}, {encrypted.Length} bytes");

            // Decoded as UTF-8, so the original text appears only when the round trip worked.
            result = CipherWrapper.Dstu7624256Decrypt(key, encrypted, out decrypted);
            Console.WriteLine($"Dstu7624256Decrypt: {result}, {Encoding.UTF8.GetString(decrypted)}");
        }
    }
}
