using System;

using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the MicroCut Property object for the Plant unit within the SCD model.
	/// </summary>
	public class CMicroCutProperty : CProperty
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// attributes
		private ArrayList propValues;

		// construction/desctruction
		public CMicroCutProperty() : base()
		{
			// init class attributes ...
			
			// ... for the property value list
			propValues = new ArrayList();
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		public ArrayList PropValues
		{
			get {return propValues;}
		}
		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this MicroCutProperty object
		public override TreeNode CreateTreeNode()
		{
			// Each microcut becomes a child titled with its Name, with its PropValue under it to
			// six significant digits; for example, 0.000123456789 shows as "0.000123457".
			string format = "G6";
			TreeNode tnProperty = new TreeNode(Name);
			tnProperty.Tag = this;

			if (ConfigState == SCDConfigExcluded)
			{
				tnProperty.ImageIndex = IconExclude;
				tnProperty.SelectedImageIndex = IconExclude;
			}

			// Elements must be CMicroCut. An empty list leaves the property node with no children.
			foreach (CMicroCut mc in PropValues)
			{
				TreeNode childNode = new TreeNode(mc.Name);
				childNode.Tag = mc.PropValue.ToString(format);

				TreeNode valueNode = new TreeNode(childNode.Tag.ToString());
				
				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				tnProperty.Nodes.Add(childNode);
			}

			return tnProperty;
		}
		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_MicroCutProperty]	
		// Code generation end
		#endregion
	}
}
