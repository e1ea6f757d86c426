/*
 * Holds a public warning icon button field and a component container that the constructor creates
 * through InitializeComponent.
 */
using System.Windows.Forms;

namespace JalroTor
{
    public class SkinWarningIcon
    {
        // Picture box for warning icon
        private System.ComponentModel.IContainer components;
        public SkinIconButton m_warningIcon;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public SkinWarningIcon()
        {
            InitializeComponent();
        }
    }
}
