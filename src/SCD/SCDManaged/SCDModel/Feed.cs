using System;

using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the Feed object for the Plant unit within the SCD model.
	/// </summary>
	public class CFeed : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// constants for feed source type
		public const int ColumnFeedSourceType_Unknown			= -1; // "Unknown Type"
		/// <summary>
		/// IDs run from 0 to FeedTypeMaxID with no gaps, and -1 means unknown. A new type must also
		/// be added to both the getter and the setter of FeedTypeID2String. If it becomes the
		/// highest ID, FeedTypeMaxID must change too.
		/// </summary>
		public const int ColumnFeedSourceType_CrudeMix			=  0; // "Crude Mix"
		public const int ColumnFeedSourceType_ColumnCut			=  1; // "Column Cut"
		public const int ColumnFeedSourceType_CrudeFeed			=  2; // "Crude Feed"
		public const int ColumnFeedSourceType_CrudeSplit        =  3; // "Crude Splitter"

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string SourceTypeTreeLabel = "Feed Source Type";
		private const string EstFlowTreeLabel = "Estimated Flow";
		private const string MinimumValueTreeLabel = "Minimum Value";		
		private const string MaximumValueTreeLabel = "Maximum Value";
		
		// tree node order - these numbers specify the order of the label, specified above, in the SS UI's tree view
		private const int LabelOrderType = 0;
		private const int LabelOrderEstFlow = 1;
		private const int LabelOrderMinimumValue = 2;
		private const int LabelOrderMaximumValue = 3;

		private const int NumTreeLabels = 4;

		// attributes
		private string feedType;
        private int feedTypeID;
        private double estFeedFlow;
	    private double feedLowerBound;
		private double feedUpperBound;

		// construction/desctruction
		public CFeed() : base()
		{
			// init class attributes ...
			feedType = null;
			// The default ID 0 is Crude Mix, not Unknown, so a new feed reports "Crude Mix" until
			// the ID is set.
			feedTypeID = 0;
			estFeedFlow = 0.0;
			feedLowerBound = 0.0;
			feedUpperBound = 0.0;

			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		public string FeedType
		{
			get {return feedType;}
			set {feedType = value;}
		}

		public int FeedTypeID
		{
			get {return feedTypeID;}
			set {feedTypeID = value;}
		}

		public double EstFeedFlow
		{
			get {return estFeedFlow;}
			set {estFeedFlow = value;}
		}

		public double FeedLowerBound
		{
			get {return feedLowerBound;}
			set {feedLowerBound = value;}
		}

		public double FeedUpperBound
		{
			get {return feedUpperBound;}
			set {feedUpperBound = value;}
		}
		public string FeedTypeID2String
		{
			get 
			{
				// Any ID without a case, such as 7 or -2, reads as "Unknown Type", the same text
				// as -1.
				string feedTypeString;
				switch(feedTypeID){
					case ColumnFeedSourceType_Unknown:
						feedTypeString = "Unknown Type";
						break;
					case ColumnFeedSourceType_CrudeMix:
						feedTypeString = "Crude Mix";
						break;
					case ColumnFeedSourceType_ColumnCut:
						feedTypeString = "Column Cut";
						break;
					case ColumnFeedSourceType_CrudeFeed:
						feedTypeString = "Crude Feed";
						break;
					case ColumnFeedSourceType_CrudeSplit:
						feedTypeString = "Crude Splitter";
						break;
					default:
						feedTypeString = "Unknown Type";
						break;
				}
				return feedTypeString;
			}
			set 
			{
				//Set FeedTypeID based on the String
				if (value.Equals("Unknown Type"))
				{
					FeedTypeID = ColumnFeedSourceType_Unknown;
				}
				else if(value.Equals("Crude Mix"))
				{
					FeedTypeID = ColumnFeedSourceType_CrudeMix;
				}
				else if(value.Equals("Column Cut"))
				{
					FeedTypeID = ColumnFeedSourceType_ColumnCut;
				}
				else if(value.Equals("Crude Feed"))
				{
					FeedTypeID = ColumnFeedSourceType_CrudeFeed;
				}
				else if(value.Equals("Crude Splitter"))
				{
					FeedTypeID = ColumnFeedSourceType_CrudeSplit;
				}
				else
				{
					FeedTypeID = ColumnFeedSourceType_Unknown;
				}	
			}
		}
		public int FeedTypeMaxID
		{
			get
			{
				// The highest valid type ID; it must track the last ColumnFeedSourceType constant.
				return ColumnFeedSourceType_CrudeSplit;
			}
		}
		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this Feed object
		public override TreeNode CreateTreeNode()
		{
			// G6 keeps at most six significant digits: 0.000123456789 shows as "0.000123457" and
			// 1234567 as "1.23457E+06".
			string format = "G6";
			TreeNode tnFeed = new TreeNode(Name);
			tnFeed.Tag = this;

			if (ConfigState == SCDConfigExcluded)
			{
				tnFeed.ImageIndex = IconExclude;
				tnFeed.SelectedImageIndex = IconExclude;
			}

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
						childNode.Tag = this.FeedTypeID2String;
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderEstFlow:
						// ...for the estimated flow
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
				// valueNode is set only in cases that set childNode first, so childNode is
				// non-null whenever this branch runs.
				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this Feed's top node
				if (childNode != null)
				{
					tnFeed.Nodes.Add(childNode);
				}
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CFeed]
			// Code generation end

			return tnFeed;
		}

		// This function creates a TreeNode object based on the specific data in this Feed object
		public TreeNode CreateFeedTreeNode(int numChildren)
		{
            //by default, the charge feeds will have 1 child node
			int numFeedChildren = 1; //for charge feed
			string format = "G6";
			// Only a numChildren above NumTreeLabels widens the output, and then to all four
			// nodes. Values 0 through 4 keep the single Feed Source Type node, and a negative
			// value gives a bare node with no children. For example, 2 gives one child and 9 gives
			// four.
			if (numChildren > NumTreeLabels)
			{
				// modify this now since we are creating the column cut
				numFeedChildren = NumTreeLabels;
			}
			else if (numChildren < 0)
			{
				numFeedChildren = 0;
			}
			
			// Unlike CreateTreeNode, this method does not apply the excluded icon to the node.
			TreeNode tnFeed = new TreeNode(Name);
			tnFeed.Tag = this;

			// add a node for each supported Feed attribute
			for (int labelCount = 0; labelCount<  numFeedChildren; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderType:
						// ...for the Feed Source Type
						childNode = new TreeNode(SourceTypeTreeLabel);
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

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this Feed's top node
				if (childNode != null)
				{
					tnFeed.Nodes.Add(childNode);
				}
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CFeedW]
			// Code generation end

			return tnFeed;
		}
		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_Feed]	
		// Code generation end
		#endregion
	}
}
