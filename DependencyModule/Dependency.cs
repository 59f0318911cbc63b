/*
 * Holds one dependency's display name together with delegates that report whether it is present
 * and that install it.
 */
using System;

namespace DependencyModule
{
    internal class Dependency
    {
        public Dependency(string name, Func<bool> isInstalled, Action install)
        {
            Name = name;
            IsInstalled = isInstalled;
            Install = install;
        }

        public string Name { get; set; }
        public Func<bool> IsInstalled { get; set; }
        public Action Install { get; set; }
    }
}
