// Stand-in for the home-server console SDK's controls (namespace Microsoft.HomeServer.Controls): the
// console-styled tool bar and its button, as plain ToolStrip/ToolStripButton. Not the SDK.
using System.Windows.Forms;

namespace Microsoft.HomeServer.Controls
{
    public class ConsoleToolBar : ToolStrip
    {
        public ConsoleToolBar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }
    }

    public class ConsoleToolBarButton : ToolStripButton
    {
        public ConsoleToolBarButton()
        {
        }

        public ConsoleToolBarButton(string text)
            : base(text)
        {
        }
    }
}
