namespace JalroTor
{
    /// <summary>
    /// The skinned application instance the skin objects draw for: the main form.
    /// </summary>
    public class SkinInstance
    {
        private MainForm m_mainForm;

        private SkinInstance(MainForm mainForm)
        {
            m_mainForm = mainForm;
        }

        public static implicit operator SkinInstance(MainForm mainForm)
        {
            return new SkinInstance(mainForm);
        }
    }
}
