using System;

using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the CrudeFeed object for the Plant unit within the SCD model.
	/// </summary>
	public class CCrudeFeed : CFeed
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string SourceTypeTreeLabel = "Feed Source Type";
		private const string EstFlowTreeLabel = "Estimated Flow";
		private const string MinimumValueTreeLabel = "Minimum Value";		
		private const string MaximumValueTreeLabel = "Maximum Value";
		private const string MixersTreeLabel = "Mixer Feeds";
		
		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderType = 0;
		private const int LabelOrderEstFlow = 1;
		private const int LabelOrderMinimumValue = 2;
		private const int LabelOrderMaximumValue = 3;
		private const int LabelOrderMixers = 4;

		/// <summary>
		/// The fifth label, Mixer Feeds, is produced only for a Crude Mix source. For other types
		/// that case leaves childNode null, and the null check below skips it.
		/// </summary>
		private const int NumTreeLabels = 5;

		// attributes
		// ...for the mixers
		private ArrayList mixerFeeds;

		// construction/desctruction
		public CCrudeFeed() : base()
		{
			// init class attributes ...

			// ... for the mixer feeds (stream cuts, if Column Cut type, onlu valid from assay for Crude Mix)
			mixerFeeds = new ArrayList();
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		public ArrayList MixerFeeds
		{
			// No setter; callers add mixer sources to this list in place.
			get {return mixerFeeds;}
		}
		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this CrudeFeed object
		public TreeNode CreateCrudeFeedTreeNode()
		{
			// Separate from the inherited CreateTreeNode, which still gives the four-node CFeed
			// layout without mixers. No excluded icon is applied here.
			string format = "G6";
			TreeNode tnFeedSource = new TreeNode(Name);
			tnFeedSource.Tag = this;

			// add a node for each supported Feed attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderType:
						// ...for the Feed Source Type
						childNode = new TreeNode(SourceTypeTreeLabel);
						// Shows the type decoded from FeedTypeID, so an ID outside -1 to 3 appears
						// as "Unknown Type".
						childNode.Tag = this.FeedTypeID2String;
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

					case LabelOrderMixers:
						
						//mixer should be under crude mix
						if(FeedTypeID == ColumnFeedSourceType_CrudeMix)
						{
							// ...for the mixer source names (crude feeds or column cuts)
							childNode = new TreeNode("Mixer Feeds (" + MixerFeeds.Count.ToString() + ")");
						
							childNode.Tag = MixerFeeds;

							// Each mixer entry shows only the feed's Name, not its own subtree,
							// and carries no tag. Elements must be CFeed or a subclass.
							foreach (Object o in MixerFeeds)
							{
								TreeNode childNode1 = new TreeNode(((CFeed)o).Name);

								childNode.Nodes.Add(childNode1);
							}
						}
						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this CrudeFeed's top node
				if (childNode != null)
				{
					tnFeedSource.Nodes.Add(childNode);
				}
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CCrudeFeed]
			// Code generation end

			return tnFeedSource;
		}
		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_CrudeFeed]	
		// Code generation end
		#endregion
	}
}
