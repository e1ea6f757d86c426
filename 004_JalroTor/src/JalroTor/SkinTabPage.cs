namespace JalroTor
{
	using System.Windows.Forms;
	using Aldavo.Common;
	/// <summary>
	/// All tab pages inside our skinned tabcontrol must be derived from this class.
	/// Derived class must call parent constructor.
	/// </summary>
	public abstract class SkinTabPage : System.Windows.Forms.TabPage
	{
		public SkinTabControl m_parent;
		/// <summary>
		/// Holds only the skinning mode; until SetSkinningMode is called it is the zero value of
		/// SKINNINGMODE.
		/// </summary>
		protected SKINNINGMODE m_skinOptions;
		
		

		public SkinTabPage(SkinTabControl parent, int tabIndex)
		{
			m_parent=parent;
			TabIndex=tabIndex;
			UseVisualStyleBackColor=true;

			Text = "TESTLABEL";
		
			// The name comes from the index, so index 3 gives "TabPage3" and two pages with the
			// same index get the same name.
			this.Name = "TabPage" + tabIndex.ToString();
			
		}

		public abstract AldavoError Initialize();

		public abstract AldavoError Recalculate();

		/// <summary>
		/// Used to inform us that the custom button were hit.
		/// The ButtonId enum is defined in SkinTabControl and is updated from 
		/// SkinTabControl when a button is clicked.
		/// </summary>
		/// <param name="buttonId">Id of the button clicked.</param>
		/// <returns>NCDERR_GENERAL if this class ignores the click</returns>
		public virtual AldavoError ButtonClicked(ButtonId buttonId) 
		{
			return AldavoError.NCDERR_GENERAL;
		}

		public virtual void SetSkinningMode(SKINNINGMODE skinningMode)
		{
			m_skinOptions=skinningMode;
		}
		public virtual SKINNINGMODE GetSkinningMode()
		{
			return m_skinOptions;
		}
	
	}
}
