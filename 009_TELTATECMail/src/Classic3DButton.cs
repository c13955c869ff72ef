using System.Windows.Forms;

namespace TELTATEC.Mail;

/// <summary>
/// A raised 3D button that shows its BackColor instead of the visual style.
/// </summary>
internal sealed class Classic3DButton : Button
{
    public Classic3DButton()
    {
        FlatStyle = FlatStyle.Standard;
        UseVisualStyleBackColor = false;
    }
}
