/*
 * Opens a file in Notepad, quoting the path so spaces don't split it into several arguments.
 */
using System.Diagnostics;

namespace HDB_Check.Infrastructure.Shell;

public sealed class NotepadLauncher : HDB_Check.Core.IEditorLauncher
{
    public void Open(string path)
    {
        Process.Start(new ProcessStartInfo
        {
            FileName = "notepad.exe",
            Arguments = $"\"{path}\"",
            UseShellExecute = true
        });
    }
}
