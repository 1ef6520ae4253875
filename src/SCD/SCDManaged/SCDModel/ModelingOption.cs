using System;

using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the Option object for the Plant unit within the SCD model.
	/// </summary>
	public class COption : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		private string optionValue;

		// construction/desctruction
		public COption() : base()
		{
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		public string OptionValue
		{
			get {return optionValue;}
			set {optionValue = value;}
		}

		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this Option object
		public override TreeNode CreateTreeNode()
		{
			TreeNode tnOption = new TreeNode(this.Name);
			tnOption.Tag = this;

			// The value child has no tag and is not refreshed if OptionValue changes later. No
			// excluded icon is applied to this node.
			TreeNode cnValue = new TreeNode(this.OptionValue);
			tnOption.Nodes.Add(cnValue);

			return tnOption;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code
	}
}
