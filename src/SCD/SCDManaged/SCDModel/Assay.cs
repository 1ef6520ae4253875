using System;

using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the Assay object for the Plant unit within the SCD model.
	/// </summary>
	public class CAssay : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string MicroCutSlateNameTreeLabel = "MicroCut Slate Name";
		private const string MicroCutSlateIDTreeLabel = "MicroCut Slate ID";
		private const string PropertiesTreeLabel = "Properties";
		
		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderMicroCutSlateName = 0;
		private const int LabelOrderMicroCutSlateID = 1;
		private const int LabelOrderProperties = 2;

		/// <summary>
		/// Must equal the number of LabelOrder constants, and those must run from 0 to
		/// NumTreeLabels-1 with no gaps. Every loop index needs a matching case, because the child
		/// node is added without a null check.
		/// </summary>
		private const int NumTreeLabels = 3;


		// attributes
    
		private string microCutSlateName;
		private int microCutSlateID;

		/// <summary>
		/// Stored separately from Properties.Count, and nothing in this class keeps the two equal.
		/// </summary>
		private int numProperties;

		private ArrayList properties;

		// construction/desctruction
		public CAssay() : base()
		{
			// A null slate name leaves the "MicroCut Slate Name" node with no tag and no value
			// child.
			microCutSlateName = null;
			microCutSlateID = 0;
			numProperties = 0;

			properties = new ArrayList();

			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		
		public string MicroCutSlateName
		{
			get {return microCutSlateName;}
			set {microCutSlateName = value;}
		}
    
		public int NumProperties
		{
			get {return numProperties;}
			set {numProperties = value;}
		}

		public int MicroCutSlateID
		{
			get {return microCutSlateID;}
			set {microCutSlateID = value;}
		}

		/// <summary>
		/// The setter can replace the list. CreateTreeNode reads its Count and casts every element
		/// to CMicroCutProperty, so the list must be non-null and hold only that type.
		/// </summary>
		public ArrayList Properties
		{
			get {return properties;}
			set {properties = value;}
		}

		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this Assay object
		public override TreeNode CreateTreeNode()
		{
			TreeNode tnAssay = new TreeNode(Name);
			tnAssay.Tag = this;

			if (ConfigState == SCDConfigExcluded)
			{
				tnAssay.ImageIndex = IconExclude;
				tnAssay.SelectedImageIndex = IconExclude;
			}

			// add a node for each supported Assay attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderMicroCutSlateName:
						// ...for the MicroCut Slate name
						childNode = new TreeNode(MicroCutSlateNameTreeLabel);
						if(this.MicroCutSlateName != null)
						{
							childNode.Tag = this.MicroCutSlateName;
							valueNode = new TreeNode(childNode.Tag.ToString());
						}
						break;

					case LabelOrderMicroCutSlateID:
						// ...for the MicroCut Slate ID
						childNode = new TreeNode(MicroCutSlateIDTreeLabel);
						// The tag holds the ID's text rather than the int, as with the other
						// scalar attributes.
						childNode.Tag = this.MicroCutSlateID.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderProperties:
						// ...for the number of properties
						childNode = new TreeNode("Properties (" + Properties.Count.ToString() + ")");
						
						// The tag is the live list, but the "(n)" in the label is fixed when the
						// node is built. Adding properties later does not change the label until
						// the node is rebuilt.
						childNode.Tag = Properties;

						foreach (CMicroCutProperty p in Properties)
						{
							childNode.Nodes.Add(p.CreateTreeNode());
						}

						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this Assay's top node
				tnAssay.Nodes.Add(childNode);
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CAssay]
			// Code generation end

			return tnAssay;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code

		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_Assay]	
		// Code generation end
		#endregion
	}
}
