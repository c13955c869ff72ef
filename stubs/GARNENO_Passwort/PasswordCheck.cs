// Stand-in for the host program's password check: a plain prompt whose entry must equal the password
// the environment variable GARNENO_PASSWORT holds. No password is built in: without the setting every
// check fails.
using System;
using System.Windows;
using System.Windows.Controls;
using SWCOM;

namespace GARNENO_Passwort
{
    public static class PasswordCheck
    {
        public const string Einstellung = "GARNENO_PASSWORT";

        /// <summary>
        /// Asks for the password (title and hint shown) and returns true only for the set password.
        /// SWC, GR, the flag and the two levels are the host's; the stand-in asks every time.
        /// </summary>
        public static bool CheckPasswort(string Titel, string Hinweis, SWCOM_Base SWC, Gerät GR, bool Option,
            int Ebene1 = 0, int Ebene2 = 0)
        {
            PasswordBox eingabe = new PasswordBox { Margin = new Thickness(5) };
            Button ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(5), Width = 80 };
            StackPanel inhalt = new StackPanel();
            if (!String.IsNullOrEmpty(Hinweis)) inhalt.Children.Add(new TextBlock { Text = Hinweis, Margin = new Thickness(5) });
            inhalt.Children.Add(eingabe);
            inhalt.Children.Add(ok);
            Window w = new Window
            {
                Title = Titel,
                Content = inhalt,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = 250,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize
            };
            ok.Click += (s, e) => w.DialogResult = true;
            eingabe.Focus();
            if (w.ShowDialog() != true) return false;
            string passwort = Environment.GetEnvironmentVariable(Einstellung);
            if (!String.IsNullOrEmpty(passwort) && eingabe.Password == passwort) return true;
            MessageBox.Show("Das Passwort ist falsch.", Titel, MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }
    }
}
