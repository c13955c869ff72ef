/*
 * Applies the default Windows Forms settings, then runs the HDB Check main window.
 */
namespace HDB_Check.App;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new MainForm());
    }
}
