/*
 * Builds the HDB folder path from a system directory in the local-machine registry, trying the
 * 32-bit view before the 64-bit one, with a fixed default.
 */
using System;
using System.IO;
using Microsoft.Win32;
using HDB_Check.Core;

namespace HDB_Check.Infrastructure.Environment;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class RegistrySystemPathResolver : ISystemPathResolver
{
    private const string StandardSystemPath = @"C:\TELTATEC\SYSTEM\";
    private const string RegistrySubKey = @"SOFTWARE\GARNENO\SYSTEM";

    public string ResolveHdbRootPath()
    {
        // `??` skips only null, so a blank value in the 32-bit view prevents the 64-bit lookup and
        // then falls through to the default.
        string? systemDir = ReadSystemDir(RegistryView.Registry32) ?? ReadSystemDir(RegistryView.Registry64);

        if (string.IsNullOrWhiteSpace(systemDir))
        {
            systemDir = StandardSystemPath;
        }

        return Path.Combine(systemDir, "HDB");
    }

    private static string? ReadSystemDir(RegistryView view)
    {
        using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
        using var systemKey = baseKey.OpenSubKey(RegistrySubKey);
        return systemKey?.GetValue("SYSTEMDIR") as string;
    }
}
