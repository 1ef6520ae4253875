using System;

using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the Product object for the Plant unit within the SCD model.
	/// </summary>
	public class CProduct : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string PublicNameTreeLabel = "Public Name";
		private const string MinimumValueTreeLabel = "Minimum Value";
		private const string MaximumValueTreeLabel = "Maximum Value";
		private const string PropertiesTreeLabel = "Properties";
		
		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderPublicName = 0;
		private const int LabelOrderMinimumValue = 1;
		private const int LabelOrderMaximumValue = 2;
		private const int LabelOrderProperties = 3;

		/// <summary>
		/// Must match the LabelOrder constants 0 to 3. Each index needs a case, since the child
		/// node is added without a null check.
		/// </summary>
		private const int NumTreeLabels = 4;

		// attributes
		private double minVal;
		private double maxVal;

		private ArrayList properties;
		// construction/desctruction
		public CProduct() : base()
		{
			// init class attributes ...
			minVal = 0.0;
			maxVal = 0.0;

			properties = new ArrayList();
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		public double MinVal
		{
			get {return minVal;}
			set {minVal = value;}
		}

		public double MaxVal
		{
			get {return maxVal;}
			set {maxVal = value;}
		}

		/// <summary>
		/// No setter; callers fill this list in place.
		/// </summary>
		public ArrayList Properties
		{
			get {return properties;}
		}
		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this Product object
		public override TreeNode CreateTreeNode()
		{
			// No excluded icon is applied to the product node.
			TreeNode tnProduct = new TreeNode(Name);
			tnProduct.Tag = this;

			// add a node for each supported Product attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderPublicName:
						// ...for public name
						childNode = new TreeNode(PublicNameTreeLabel);
						// The public name is read from the inherited Tag, not from a field of this
						// class. When Tag is null, the "Public Name" node has no value child.
						if(this.Tag != null)
						{
							childNode.Tag = this.Tag;
							valueNode = new TreeNode(childNode.Tag.ToString());
						}
						break;

					case LabelOrderMinimumValue:
						// ...for the minimum value
						childNode = new TreeNode(MinimumValueTreeLabel);
						// Uses default double formatting, not the G6 used for feeds.
						childNode.Tag = this.MinVal.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderMaximumValue:
						// ...for the maximum value
						childNode = new TreeNode(MaximumValueTreeLabel);
						childNode.Tag = this.MaxVal.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderProperties:
						// ...for the properties
						childNode = new TreeNode("Properties (" + Properties.Count.ToString() + ")");
						// Only the count is shown, and no child nodes are created for individual
						// properties, though the tag holds the live list.
						childNode.Tag = Properties;
						
						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this Product's top node
				tnProduct.Nodes.Add(childNode);
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CProduct]
			// Code generation end

			return tnProduct;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code
	}
}
