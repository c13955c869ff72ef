using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace TELTATEC_WPF_Tools
{
  // Every Check gives ValidationResult.ValidResult for accepted text, else an invalid result whose
  // ErrorContent is the given error text.

  /// <summary>Accepts any text that is not empty or blank.</summary>
  public class TextValidationRule : ValidationRule
  {
    private readonly string errorText;

    public TextValidationRule(string ErrorText)
    {
      errorText = ErrorText;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      return Check(value as string, errorText);
    }

    public static ValidationResult Check(string Text, string ErrorText)
    {
      return string.IsNullOrWhiteSpace(Text) ? new ValidationResult(false, ErrorText) : ValidationResult.ValidResult;
    }
  }

  /// <summary>Accepts an IPv4 address in dotted decimal form, four numbers 0..255 ("192.168.0.10").</summary>
  public class IPAddrValidationRule : ValidationRule
  {
    private static readonly Regex IPv4 = new Regex(@"^(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])(\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])){3}\z");
    private readonly string errorText;

    public IPAddrValidationRule(string ErrorText)
    {
      errorText = ErrorText;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      return Check(value as string, errorText);
    }

    public static ValidationResult Check(string Text, string ErrorText)
    {
      return Text != null && IPv4.IsMatch(Text) ? ValidationResult.ValidResult : new ValidationResult(false, ErrorText);
    }
  }

  /// <summary>
  /// Accepts a host name: labels of letters, digits and inner hyphens (at most 63 characters each,
  /// 253 in all) joined by dots, the last label not a number ("mail.example.com", "server1").
  /// </summary>
  public static class ServernameValidationRule
  {
    private static readonly Regex Hostname = new Regex(@"^(?=.{1,253}\z)[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*\z");

    public static ValidationResult Check(string Text, string ErrorText)
    {
      bool Valid = Text != null && Hostname.IsMatch(Text) && Regex.IsMatch(Text.Substring(Text.LastIndexOf('.') + 1), "[A-Za-z]");
      return Valid ? ValidationResult.ValidResult : new ValidationResult(false, ErrorText);
    }
  }

  /// <summary>Accepts the name of a computer in the network, by the rule for server names.</summary>
  public static class NameInNetworkValidationRule
  {
    public static ValidationResult Check(string Text, string ErrorText)
    {
      return ServernameValidationRule.Check(Text, ErrorText);
    }
  }

  /// <summary>Accepts an e-mail address: local part, "@", and a domain name with at least one dot.</summary>
  public static class EmailAddrValidationRule
  {
    private static readonly Regex LocalPart = new Regex(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*\z");

    public static ValidationResult Check(string Text, string ErrorText)
    {
      int At = Text == null ? -1 : Text.LastIndexOf('@');
      bool Valid = At > 0 && LocalPart.IsMatch(Text.Substring(0, At)) && Text.IndexOf('.', At) > At
                   && ServernameValidationRule.Check(Text.Substring(At + 1), ErrorText) == ValidationResult.ValidResult;
      return Valid ? ValidationResult.ValidResult : new ValidationResult(false, ErrorText);
    }
  }

  /// <summary>Accepts a phone number for SMS or fax: digits, optionally led by "+" ("+491711234567").</summary>
  public static class SMSValidationRule
  {
    private static readonly Regex PhoneNumber = new Regex(@"^\+?[0-9]+\z");

    public static ValidationResult Check(string Text, string ErrorText)
    {
      return Text != null && PhoneNumber.IsMatch(Text) ? ValidationResult.ValidResult : new ValidationResult(false, ErrorText);
    }
  }

  /// <summary>Accepts a number in the current culture's notation from Min to Max (both included).</summary>
  public static class DoubleValidationRule
  {
    public static ValidationResult Check(string Text, double Min, double Max)
    {
      double Value;
      if (double.TryParse(Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out Value) && Value >= Min && Value <= Max)
        return ValidationResult.ValidResult;
      return new ValidationResult(false, string.Format(CultureInfo.CurrentCulture, "{0} .. {1}", Min, Max));
    }
  }
}
