using System.Windows.Forms;

namespace TELTATEC.Mail;

/// <summary>
/// A text box with the classic sunken 3D border.
/// </summary>
internal sealed class SunkenTextBox : TextBox
{
    public SunkenTextBox()
    {
        BorderStyle = BorderStyle.Fixed3D;
    }
}
