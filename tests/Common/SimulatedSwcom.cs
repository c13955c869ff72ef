using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using SWCOM;

namespace Tests.Common
{
    public static class SimulatedSwcom
    {
        static bool VisibilityLent;

        /// <summary>A simulated device set from the given lines (format: stubs/SWCOM/SWCOM_Base.cs).</summary>
        public static SWCOM_Base Laden(string Inhalt)
        {
            string datei = Path.Combine(Path.GetTempPath(), "swcom_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(datei, Inhalt);
            Environment.SetEnvironmentVariable(SWCOM_Base.Einstellung, datei);
            return new SWCOM_Base();
        }

        /// <summary>
        /// The monitors' data classes set System.Windows.Visibility values, which live in PresentationCore, and
        /// Mono has none: the tests lend the process that one enum (as WPF declares it) when PresentationCore
        /// cannot be found, so those classes load and run.
        /// </summary>
        public static void LendVisibility()
        {
            if (VisibilityLent) return;
            VisibilityLent = true;
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                if (new AssemblyName(e.Name).Name != "PresentationCore") return null;
                AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
                EnumBuilder eb = ab.DefineDynamicModule("PresentationCore").DefineEnum("System.Windows.Visibility", TypeAttributes.Public, typeof(byte));
                eb.DefineLiteral("Visible", (byte)0);
                eb.DefineLiteral("Hidden", (byte)1);
                eb.DefineLiteral("Collapsed", (byte)2);
                eb.CreateType();
                return ab;
            };
        }
    }
}
