using System;

using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the MicroCut object for the Plant unit within the SCD model.
	/// </summary>
	public class CMicroCut : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string MidBoilingPointTreeLabel = "Mid-Boiling Point";
		private const string FinalVolumeTempTreeLabel = "Final Volume Temperature";
		private const string PureCompTreeLabel = "Pure Component";
		
		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderMidBoilingPoint = 0;
		private const int LabelOrderFinalVolumeTemp = 1;
		private const int LabelOrderPureComp = 2;

		/// <summary>
		/// Must match the LabelOrder constants 0 to 2. The child node is added without a null
		/// check, so every index needs a case.
		/// </summary>
		private const int NumTreeLabels = 3;

		// attributes
    
		private double midBP;				// MBP
		private double fVT;					// FVT
		/// <summary>
		/// Not shown in this node's tree. CMicroCutProperty displays it, formatted with G6.
		/// </summary>
		private double propValue;			// Associated Value ... External API property value for each microcut
		
		private bool isPureComp;			// flg-pc

		/// <summary>
		/// Left null by the constructor and not shown in the tree.
		/// </summary>
		private string mcSlate;

		// construction/desctruction
		public CMicroCut() : base()
		{
			midBP = 0.0;
			fVT = 0.0;
			propValue = 0.0;

			isPureComp = false;
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		
		public double MidBP
		{
			get {return midBP;}
			set {midBP = value;}
		}
    
		public double FVT
		{
			get {return fVT;}
			set {fVT = value;}
		}

		public double PropValue
		{
			get {return propValue;}
			set {propValue = value;}
		}

		public bool IsPureComp
		{
			get {return isPureComp;}
			set {isPureComp = value;}
		}

		public string MCSlate
		{
			get {return mcSlate;}
			set {mcSlate = value;}
		}
		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this MicroCut object
		public override TreeNode CreateTreeNode()
		{
			TreeNode tnMicroCut = new TreeNode(Name);
			tnMicroCut.Tag = this;

			// add a node for each supported MicroCut attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderMidBoilingPoint:
						// ...for the mid-boiling points
						childNode = new TreeNode(MidBoilingPointTreeLabel);
						// Uses default double formatting, not limited to six digits like the G6
						// feed values. The decimal separator follows the current culture.
						childNode.Tag = this.MidBP.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderFinalVolumeTemp:
						// ...for the final volume temperature
						childNode = new TreeNode(FinalVolumeTempTreeLabel);
						childNode.Tag = this.FVT.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderPureComp:
						// ...for the pure component flag
						childNode = new TreeNode(PureCompTreeLabel);
						// Shows "True" or "False".
						childNode.Tag = this.IsPureComp.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this MicroCut's top node
				tnMicroCut.Nodes.Add(childNode);
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CMicroCut]
			// Code generation end

			return tnMicroCut;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code

		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_MicroCut]	
		// Code generation end
		#endregion
	}
}
