using System;

using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the ChargeFeed object for the Plant unit within the SCD model.
	/// </summary>
	public class CChargeFeed : CFeed
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string CrudeTypeLabel = "Crude Type";
		private const string EstFlowTreeLabel = "Estimated Flow";
		private const string MinimumValueTreeLabel = "Minimum Value";
		private const string MaximumValueTreeLabel = "Maximum Value";
		
		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderType = 0;
		private const int LabelOrderEstFlow = 1;
		private const int LabelOrderMinimumValue = 2;
		private const int LabelOrderMaximumValue = 3;

		private const int NumTreeLabels = 4;

		// construction/desctruction
		public CChargeFeed() : base()
		{
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this ChargeFeed object
		public override TreeNode CreateTreeNode()
		{
			// G6 keeps up to six significant digits and switches to exponent notation for large
			// magnitudes: 1234.5678 shows as "1234.57" and 1234567 as "1.23457E+06". The decimal
			// separator follows the current culture.
			string format = "G6";
			TreeNode tnChargeFeed = new TreeNode(Name);
			tnChargeFeed.Tag = this;

			if (ConfigState == SCDConfigExcluded)
			{
				tnChargeFeed.ImageIndex = IconExclude;
				tnChargeFeed.SelectedImageIndex = IconExclude;
			}

			// add a node for each supported ChargeFeed attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderType:
						// ...for the Crude Type
						childNode = new TreeNode(CrudeTypeLabel);
						// The crude type shows the FeedType string, not FeedTypeID2String as in
						// CFeed. FeedType must be non-null, since ToString is called on the tag.
						childNode.Tag = FeedType;
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					// ...for the estimated flow
					case LabelOrderEstFlow:
						childNode = new TreeNode(EstFlowTreeLabel);	
						childNode.Tag = EstFeedFlow.ToString(format);
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderMinimumValue:
						// ...for the lower feed bound
						childNode = new TreeNode(MinimumValueTreeLabel);	
						childNode.Tag = FeedLowerBound.ToString(format);
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderMaximumValue:
						// ...for the upper feed bound
						childNode = new TreeNode(MaximumValueTreeLabel);	
						childNode.Tag = FeedUpperBound.ToString(format);
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this ChargeFeed's top node
				if (childNode != null)
				{
					tnChargeFeed.Nodes.Add(childNode);
				}
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CChargeFeed]
			// Code generation end

			return tnChargeFeed;
		}

		/// <summary>
		/// Expects a node built by this class's CreateTreeNode. Its children must sit at the
		/// LabelOrder indexes, and each must have its value node at index 0, or the indexing fails
		/// or overwrites the wrong child.
		/// </summary>
		public void UpdateTreeNode(ref TreeNode tnChargeFeed)
		{
			string format = "G6";
			// Only the tags and value texts are refreshed. The icon, the node name and the number
			// of children are left as they were.
			tnChargeFeed.Tag = this;

			// add a node for each supported ChargeFeed attribute
			for (int labelCount = 0; labelCount< NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;

				switch(labelCount)
				{
					case LabelOrderType:
						// ...for the Crude Type
						childNode = tnChargeFeed.Nodes[LabelOrderType];
						childNode.Tag = FeedType;
						childNode.Nodes[0].Text = childNode.Tag.ToString();
						break;

					// ...for the estimated flow
					case LabelOrderEstFlow:
						childNode = tnChargeFeed.Nodes[LabelOrderEstFlow];
						childNode.Tag = EstFeedFlow.ToString(format);
						childNode.Nodes[0].Text = childNode.Tag.ToString();
						break;

					case LabelOrderMinimumValue:
						// ...for the lower feed bound
						childNode = tnChargeFeed.Nodes[LabelOrderMinimumValue];
						childNode.Tag = FeedLowerBound.ToString(format);
						childNode.Nodes[0].Text = childNode.Tag.ToString();
						break;

					case LabelOrderMaximumValue:
						// ...for the upper feed bound
						childNode = tnChargeFeed.Nodes[LabelOrderMaximumValue];
						childNode.Tag = FeedUpperBound.ToString(format);
						childNode.Nodes[0].Text = childNode.Tag.ToString();
						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}
			}
		}
		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_ChargeFeed]	
		// Code generation end
		#endregion
	}
}
