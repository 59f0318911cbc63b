/*
 * Runs as an initializable module that checks every registered dependency at start-up and installs
 * the missing ones. For each dependency it calls the check delegate, and unless that returns true
 * it waits for the connection manager, shows a loader message, runs the install delegate and
 * rechecks for the log. Initialize runs this pass under a static lock and signals a reset event,
 * which WaitForInitialization lets other threads block on. ClearDependenciesCache deletes the
 * cached files and folders listed in DependencyProperties.DependenciesCache, so that they are
 * downloaded or extracted again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using Garvifen.BusinessObjects.Enums;
using Utilities;
using Interfaces;
using Interfaces.DependencyInstaller;
using Interfaces.Modules;

namespace DependencyModule
{
    public class DependencyInstaller : IDependencyInstaller, IInitializable
    {
        private readonly ILog Log = LogManager.GetLogger(nameof(DependencyInstaller));
        private static object _locker = new object();
        /// <summary>
        /// Starts unsignalled, so WaitForInitialization blocks until an Initialize pass ends,
        /// whether it returned or threw.
        /// </summary>
        private ManualResetEvent InitializeEvent = new ManualResetEvent(false);

        public InitializePriority InitPriority => InitializePriority.DependencyInstaller;

        public bool IsInitialized { get; private set; }

        public void CheckAndInstallDependencies()
        {
            foreach (var dependency in Dependencies.DependenciesList)
            {
                try
                {
                    Log.Info("Перевірка наявності " + dependency.Name + "...");

                    // Only an explicit true skips installation; a null check delegate leads on to
                    // the install step.
                    if (dependency?.IsInstalled?.Invoke() == true)
                    {
                        Log.Info(dependency.Name + " знайдено в системі.");

                        continue;
                    }

                    // The wait happens only when something must be installed, since the installers
                    // download from the network.
                    WaitForConnectionManager();

                    Log.Info("Необхідно інсталювати " + dependency.Name +". Починаємо інсталяцію компонента...");

                    LoaderPrintMessageHelper.PrintMessage(this, "Інсталяція " + dependency.Name + "...");

                    dependency?.Install?.Invoke();

                    Log.Info("Інсталяція " + dependency.Name + " завершена.");
                    // The check runs again only to log the outcome; a dependency that is still
                    // missing is not retried.
                    Log.Info(dependency.Name + " " + (dependency?.IsInstalled?.Invoke() == true ? string.Empty : "НЕ ") + " знайдено в системі.");
                }
                catch (Exception ex)
                {
                    // An exception affects only this dependency; the loop goes on with the next
                    // one.
                    Log.Error($"Помлка під час перевірки/встановлення залежності: {dependency.Name}.\n" + ex.Message, ex);
                }
            }

            // Runs after every pass, whether or not any connection wait took place.
            DependencyManager.Resolve<IConnectionManager>().IsConnected = false;

            // Clears the loader message shown during installation.
            LoaderPrintMessageHelper.PrintMessage(this, string.Empty);
        }

        public bool Initialize()
        {
            // This check happens before the lock only; a caller that was already waiting on the
            // lock runs the dependency pass again once it enters.
            if (IsInitialized) return true;

            lock (_locker)
            {
                try
                {
                    // Resetting first makes WaitForInitialization callers block during this pass;
                    // the finally block sets the event even if the pass throws.
                    InitializeEvent.Reset();

                    CheckAndInstallDependencies();

                    IsInitialized = true;

                    return IsInitialized;
                }
                finally
                {
                    InitializeEvent.Set();
                }
            }
        }

        /// <summary>
        /// Only clears the flag; the event stays set and installed files remain, so a later
        /// Initialize repeats the checks.
        /// </summary>
        public void Uninitialize()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// The name "all", in any letter case, gathers every path from all cache entries. Any other
        /// name must match a key exactly, for example "CipherLibsV3", or the method returns false
        /// with a message.
        /// </summary>
        public bool ClearDependenciesCache(string dependencyName, out string message)
        {
            message = string.Empty;

            try
            {
                List<string> paths;

                if (dependencyName.ToLower() == "all")
                {
                    paths = DependencyProperties.DependenciesCache.SelectMany(x => x.Value).ToList();
                }
                else if (!DependencyProperties.DependenciesCache.TryGetValue(dependencyName, out paths))
                {
                    message = "Не знайдено залежності (" + dependencyName + ") для видалення кешу.";

                    return false;
                }

                // Each path may be a file or a folder, and folders are deleted recursively; absent
                // paths are only logged. The first failed deletion ends the loop and returns false
                // with the exception message.
                foreach (var path in paths)
                {
                    Log.Info("Видалення " + path + "...");

                    if (File.Exists(path))
                        File.Delete(path);
                    else if (Directory.Exists(path))
                        Directory.Delete(path, true);
                    else
                        Log.Info(path + " Не знайдено.");
                }

                return true;
            }
            catch (Exception ex)
            {
                message += "\n" + ex.Message;
                Log.Error(ex.Message, ex);
            }

            return false;
        }

        /// <summary>
        /// Returns at once when the manager is initialized and connected. Otherwise it polls once a
        /// second for up to three minutes, calls Start once after the manager reports initialized
        /// but not connected, and stops as soon as it is connected. A failure is only logged, and
        /// installation proceeds regardless.
        /// </summary>
        private void WaitForConnectionManager()
        {
            var connectionManager = DependencyManager.Resolve<IConnectionManager>();

            if (connectionManager.IsInitialized && connectionManager.IsConnected)
            {
                return;
            }

            // Nothing sets this event inside the loop, so WaitOne(1000) acts as a one-second pause
            // per iteration.
            ManualResetEvent connectionEvent = new ManualResetEvent(false);

            var timeOut = DateTime.Now.AddMinutes(3);

            // Ensures Start is requested at most once per wait.
            bool isStartRequested = true;

            while (!connectionEvent.WaitOne(1000))
            {
                // timeout
                if (DateTime.Now >= timeOut)
                {
                    Log.Info($"Таймаут сплив о {timeOut:HH:mm:ss}. Завершено очікування ініціалізації підключень.");
                    break;
                }

                if (connectionManager.IsInitialized)
                {
                    if (connectionManager.IsConnected)
                    {
                        break;
                    }

                    if (isStartRequested)
                    {
                        isStartRequested = false;
                        Log.Info($"Запуск очікування ініціалізації підключень, таймаут: {timeOut:HH:mm:ss}.");
                        connectionManager.Start();
                    }
                }
            }

            if (!connectionManager.IsInitialized)
            {
                Log.Error("Не вдалося дочекатися ініціалізації ConnectionManager.");
            }

            if (!connectionManager.IsConnected)
            {
                Log.Error("Не вдалося підключитися до мережі.");
            }
            else
            {
                Log.Error("Підключення до мережі встановлено.");
            }

            connectionEvent.Set();
        }

        /// <summary>
        /// Returns true once the event is set within timeout milliseconds; after a pass it stays
        /// set until the next Initialize resets it.
        /// </summary>
        public bool WaitForInitialization(int timeout)
        {
            return InitializeEvent.WaitOne(timeout);
        }
    }
}
