using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// A multi-line text box the user can read, select and copy from but not edit (exception
    /// details, diagnostic information); it keeps the colours of an editable box.
    /// </summary>
    public class TextBoxReadOnly : TextBox
    {
        public TextBoxReadOnly()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
            BackColor = SystemColors.Window;
        }
    }
}
