/*
 * Looks up strings by key in the Strings resource, returning the key itself when missing, and
 * formats them with arguments.
 */
using System.Resources;

namespace TELTATEC.Mail;

internal static class Texts
{
    private static readonly ResourceManager Manager = new("TELTATEC.Mail.Strings", typeof(Texts).Assembly);

    public static string Get(string key)
    {
        return Manager.GetString(key) ?? key;
    }

    public static string Format(string key, params object[] args)
    {
        return string.Format(Get(key), args);
    }
}
