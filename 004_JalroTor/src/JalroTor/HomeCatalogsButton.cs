using JalroTor;

namespace JalroTor
{
    /// <summary>
    /// SkinButton inherited class for Catalogs Panel within Home
    /// </summary>
    public class HomeCatalogsButton: SkinButton
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent SkinPanel where button should be put(SkinPanelHome)</param>
        /// <param name="buttonId">ButtonId enum for the button</param>
        public HomeCatalogsButton(SkinPanel parent, ButtonId buttonId)
            : base(parent, buttonId)
        {
            // Assigned after the base constructor has run, so these values hold from here on
            // whatever the base stored.
            m_parent = parent;
            m_buttonId = buttonId;

            return;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent SkinPanel where button should be put(SkinPanelHome)</param>
        /// <param name="text">Text to include</param>
        /// <param name="x">Initial x</param>
        /// <param name="y">Initial y</param>
        /// <param name="width">Initial width</param>
        /// <param name="height">Initial height</param>
        /// <param name="buttonId">ButtonId enum for the button</param>
        /// <param name="dataKey">Data for button(command)</param>
        public HomeCatalogsButton(
            SkinPanel parent,
            string text, int x, int y,
            int width, int height,
            ButtonId buttonId, string dataKey)
            : base(parent, text, x, y, width, height, buttonId, dataKey)
        {
            m_parent = parent;
            m_buttonId = buttonId;
            // Set last so the button carries the given text once construction ends, even if the
            // base assigned another.
            this.Text = text;
        }
    }
}
