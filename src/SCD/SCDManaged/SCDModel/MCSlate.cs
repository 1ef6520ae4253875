using System;

using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the MicroCut Slate object for the Plant unit within the SCD model.
	/// </summary>
	public class CMCSlate : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		public const string OpenDefsTreeLabel = "Open Definition";
		/// <summary>
		/// Public const values are copied into the code that references them, so changing a label
		/// means rebuilding that code as well.
		/// </summary>
		public const string MicroCutsTreeLabel = "MicroCuts";

		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderOpenDefs = 0;
		private const int LabelOrderMicroCuts = 1;

		/// <summary>
		/// Must match the LabelOrder constants 0 and 1. Every loop index needs a case, because the
		/// child node is added without a null check.
		/// </summary>
		private const int NumTreeLabels = 2;

		// attributes
    
		private bool openDefinition;
		/// <summary>
		/// Not shown in the tree view.
		/// </summary>
		private int mcSlateID;

		private ArrayList microCuts;
		

		// construction/desctruction
		public CMCSlate() : base()
		{
			openDefinition = false;
			mcSlateID = 0;
			microCuts = new ArrayList();
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		
		public bool OpenDefinition
		{
			get {return openDefinition;}
			set {openDefinition = value;}
		}
    
		public int McSlateID
		{
			get {return mcSlateID;}
			set {mcSlateID = value;}
		}

		public ArrayList MicroCuts
		{
			get {return microCuts;}
		}

		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this MCSlate object
		public override TreeNode CreateTreeNode()
		{
			TreeNode tnMCSlate = new TreeNode(Name);
			tnMCSlate.Tag = this;

			// add a node for each supported MCSlate attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderOpenDefs:
						// ...for open definition for the slate
						childNode = new TreeNode(OpenDefsTreeLabel);
						// The tag is the bool itself, and its ToString gives "True" or "False" as
						// the value text.
						childNode.Tag = this.OpenDefinition;
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderMicroCuts:
						// ...for the number of microcuts
						childNode = new TreeNode("MicroCuts (" + MicroCuts.Count.ToString() + ")");
						
						childNode.Tag = MicroCuts;

						// Elements must be CMicroCut, and each adds its own three-attribute
						// subtree.
						foreach (CMicroCut mc in MicroCuts)
						{
							childNode.Nodes.Add(mc.CreateTreeNode());
						}

						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this MCSlate's top node
				tnMCSlate.Nodes.Add(childNode);
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CMCSlate]
			// Code generation end

			return tnMCSlate;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code
		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_Assay]	
		// Code generation end
		#endregion
	}
}
