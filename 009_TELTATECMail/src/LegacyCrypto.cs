/*
 * Converts stored password strings between plain text and their saved form. New values are
 * protected with Windows data protection, scoped to the current user or to the local machine. They
 * are then Base64-encoded behind a prefix that names the scope. Reading dispatches on that prefix,
 * and a value with no known prefix is decoded as hex of characters XORed with a caller-supplied
 * key. Failed decryption surfaces as an InvalidOperationException asking the user to save the
 * password again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TELTATEC.Mail;

internal static class LegacyCrypto
{
    private const string DpapiLegacyPrefix = "DPAPI:";
    private const string DpapiUserPrefix = "DPAPI-USER:";
    private const string DpapiMachinePrefix = "DPAPI-MACHINE:";

    /// <summary>
    /// Each character is XORed with the key character at the same index and written as uppercase
    /// hex of at least two digits. Example: "A" (0x41) with key character 0x03 gives "42".
    /// </summary>
    public static string EncodeHexString(string text, string key)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        var xored = Xor(text, key);
        return string.Concat(xored.Select(ch => ((int)ch).ToString("X2")));
    }

    public static string DecodeHexString(string hex, string key)
    {
        if (string.IsNullOrWhiteSpace(hex))
        {
            return string.Empty;
        }

        var chars = new List<char>();
        // Two hex digits are consumed per character. An odd-length string throws before the lone
        // last digit is parsed, and a non-hex pair makes Convert.ToInt32 throw.
        for (var index = 0; index < hex.Length; index += 2)
        {
            if (index + 1 >= hex.Length)
            {
                throw new InvalidOperationException("Ungültiges Passwortformat in der INI-Datei.");
            }

            chars.Add((char)Convert.ToInt32(hex.Substring(index, 2), 16));
        }

        return Xor(new string(chars.ToArray()), key);
    }

    public static string ProtectForCurrentUser(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        var plainBytes = Encoding.UTF8.GetBytes(text);
        var protectedBytes = ProtectedData.Protect(plainBytes, null, DataProtectionScope.CurrentUser);
        return DpapiUserPrefix + Convert.ToBase64String(protectedBytes);
    }

    public static string ProtectForLocalMachine(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        var plainBytes = Encoding.UTF8.GetBytes(text);
        var protectedBytes = ProtectedData.Protect(plainBytes, null, DataProtectionScope.LocalMachine);
        return DpapiMachinePrefix + Convert.ToBase64String(protectedBytes);
    }

    public static string UnprotectWithLegacyFallback(string value, string legacyKey)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return string.Empty;
        }

        // Prefix matching ignores case. None of the three prefixes starts with another, so the
        // order of these checks does not change which branch runs.
        if (value.StartsWith(DpapiMachinePrefix, StringComparison.OrdinalIgnoreCase))
        {
            var machineValue = value.Substring(DpapiMachinePrefix.Length);
            return UnprotectDpapiValue(machineValue, DataProtectionScope.LocalMachine, isUserBound: false);
        }

        if (value.StartsWith(DpapiUserPrefix, StringComparison.OrdinalIgnoreCase))
        {
            var userValue = value.Substring(DpapiUserPrefix.Length);
            return UnprotectDpapiValue(userValue, DataProtectionScope.CurrentUser, isUserBound: true);
        }

        // The bare prefix is read with the current-user scope, exactly like the user prefix.
        if (value.StartsWith(DpapiLegacyPrefix, StringComparison.OrdinalIgnoreCase))
        {
            var blob = value.Substring(DpapiLegacyPrefix.Length);
            return UnprotectDpapiValue(blob, DataProtectionScope.CurrentUser, isUserBound: true);
        }

        // Any value without a known prefix falls through to the hex decoder with the caller's key.
        return DecodeHexString(value, legacyKey);
    }

    private static string UnprotectDpapiValue(string protectedValue, DataProtectionScope scope, bool isUserBound)
    {
        try
        {
            var protectedBytes = Convert.FromBase64String(protectedValue);
            var plainBytes = ProtectedData.Unprotect(protectedBytes, null, scope);
            return Encoding.UTF8.GetString(plainBytes);
        }
        catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
        {
            if (isUserBound)
            {
                throw new InvalidOperationException(
                    "Das gespeicherte Passwort ist noch benutzergebunden verschluesselt und kann unter diesem Windows-Benutzerkonto nicht gelesen werden. Bitte Passwort in der Konfiguration neu speichern.",
                    ex);
            }

            throw new InvalidOperationException(
                "Das gespeicherte Passwort kann auf diesem Rechner nicht entschluesselt werden. Bitte Passwort in der Konfiguration neu speichern.",
                ex);
        }
    }

    private static string Xor(string text, string key)
    {
        // The key must be at least as long as the text. Extra key characters are ignored, so a
        // 10-character key works for any text of up to 10 characters.
        if (text.Length > key.Length)
        {
            throw new InvalidOperationException("Schlüssel ist zu kurz.");
        }

        var result = new char[text.Length];
        for (var i = 0; i < text.Length; i++)
        {
            result[i] = (char)(text[i] ^ key[i]);
        }

        return new string(result);
    }
}
