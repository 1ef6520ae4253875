using System.Windows.Forms;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// CSCDBase - Base Class for the SCD objects
	/// </summary>
	public class CSCDBase
        : ISCDBase
    {
		/// <summary>
		/// Only Excluded changes the icon in the CreateTreeNode overrides. Unknown and Remove are
		/// displayed like Included.
		/// </summary>
		public const int SCDConfigUnknown  = -1;
		public const int SCDConfigExcluded = 0;
		public const int SCDConfigIncluded = 1;
		public const int SCDConfigRemove   = 2;

		// Image indices for the column dialog box.
		public const int IconExclude = 1;

        private string name;
		private string tag;
		private int    configState;

		/// <summary>
		/// Constructor
		/// </summary>
		public CSCDBase()
		{
            this.name     = null;
			this.tag	  = null;
			// New objects start as included, so they show the default icon until the state is
			// changed.
			configState   = SCDConfigIncluded;
        } // End of CSCDBase

        #region Properties

        /// <summary>
        /// Property set and get operator for the name of the object
        /// </summary>
        public string Name
        {
            set { this.name = value; }
            get { return this.name; }
        } // End of Name


        /// <summary>
		/// Property set and get operator for the tag of the object
		/// </summary>
        public string Tag
        {
            set { this.tag = value; }
            get { return this.tag; }
        } // End of Tag


		/// <summary>
		/// Configuration state of the object.
		/// </summary>
		public int ConfigState
		{
			set { this.configState = value; }
			get { return this.configState; }
		} // End of ConfigState

        #endregion

        #region Class Methods

        /// <summary>
		/// Return as TreeNode of this class. Called as a generic base class.
		/// </summary>
		/// <returns>A TreeNode</returns>
        public virtual TreeNode CreateTreeNode()
        {
            // Subclasses override this to add their label and value children. The base node has a
            // name only and no children.
            TreeNode tn = new TreeNode(Name);

            // The node's Tag holds the object itself, while the object's own string Tag property
            // is separate. A null Name gives a node with no text.
            tn.Tag = this;

            return tn;
		} //End of CreateTreeNode

        #endregion
    }
}
