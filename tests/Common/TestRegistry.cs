using System;
using System.IO;
using Microsoft.Win32;

namespace Tests.Common
{
    /// <summary>
    /// Under Mono the registry is a folder of files: it is pointed at a folder of this test run before the
    /// first access.
    /// </summary>
    public static class TestRegistry
    {
        public const string SystemKey = @"SOFTWARE\GARNENO\SYSTEM";

        static TestRegistry()
        {
            if (Type.GetType("Mono.Runtime") != null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH",
                    Path.Combine(Path.GetTempPath(), "suite_registry_" + System.Diagnostics.Process.GetCurrentProcess().Id));
        }

        public static void SetValue(RegistryKey hive, string subKey, string name, string value)
        {
            using (var key = hive.CreateSubKey(subKey))
            {
                if (value == null) key.DeleteValue(name, false);
                else key.SetValue(name, value);
            }
        }
    }
}
