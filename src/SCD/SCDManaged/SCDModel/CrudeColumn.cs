using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the CrudeColumn object for the Plant unit within the SCD model.
	/// </summary>
	public class CCrudeColumn : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string TagTreeLabel = "Tag";
		private const string PhysicalTowerTreeLabel = "Physical Tower ID";
		private const string FeedSourceTreeLabel = "Feed Source";
		private const string PureCompsTreeLabel = "Pure Components";
		private const string ProductCutsTreeLabel = "Product Cuts";

		
		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderTag = 0;
		private const int LabelOrderPhysicalTower = 1;
		private const int LabelOrderFeedSource = 2;
		private const int LabelOrderPureComps = 3;
		private const int LabelOrderProductCuts = 4;

		/// <summary>
		/// Must equal the number of LabelOrder constants, numbered 0 to NumTreeLabels-1. Each loop
		/// index needs a case, because the child node is added without a null check.
		/// </summary>
		private const int NumTreeLabels = 5;


		// attributes only present for column nodes
		private string crudeColumnDesc;
		private int physicalTowerID;
		//All except CHARGE requires to input the number of draws. 
		private int numProdDraw;
		//Only needed for the CHARGE. 
		private int numPureComp;
		private bool hasTopProductStream;

		// These are used in 'Virgin Stock Fractionation' mode
		private ArrayList crudeFeeds;
		private ArrayList productCuts;
		
		// These are used in 'Pure Component Recovery' mode
		private ArrayList pureProducts;

		// construction/desctruction
		public CCrudeColumn() : base()
		{
			// init class attributes ...
			
			// ... for the tower description
			crudeColumnDesc = null;
			physicalTowerID = 0;
			numProdDraw = 0;
			numPureComp = 0;
			hasTopProductStream = false;

			// ... for the CCrudeFeed list
			crudeFeeds = new ArrayList();

			// ... for the CProductCut list
			productCuts = new ArrayList();

			// ... for the CPureProduct list
			pureProducts = new ArrayList();
			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		public string CrudeColumnDesc
		{
			get {return crudeColumnDesc;}
			set {crudeColumnDesc = value;}
		}

		public int PhysicalTowerID
		{
			get {return physicalTowerID;}
			set {physicalTowerID = value;}
		}
		public int NumProdDraw
		{
			get {return numProdDraw;}
			set {numProdDraw = value;}
		}

		public int NumPureComp
		{
			get {return numPureComp;}
			set {numPureComp = value;}
		}

		public bool HasTopProductStream
		{
			get {return hasTopProductStream;}
			set {hasTopProductStream = value;}
		}

		/// <summary>
		/// No setter. The list created in the constructor is the one the tree view tags, so callers
		/// fill it in place.
		/// </summary>
		public ArrayList CrudeFeeds
		{
			get {return crudeFeeds;}
		}

		public ArrayList ProductCuts
		{
			get {return productCuts;}
		}

		public ArrayList PureProducts
		{
			get {return pureProducts;}
		}
		// This function creates a TreeNode object based on the specific data in this CrudeColumn object
		public override TreeNode CreateTreeNode()
		{
			TreeNode tnCrudeColumn = new TreeNode(Name);
			tnCrudeColumn.Tag = this;

			if (ConfigState == SCDConfigExcluded)
			{
				tnCrudeColumn.ImageIndex = IconExclude;
				tnCrudeColumn.SelectedImageIndex = IconExclude;
			}

			// add a node for each supported column attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderTag:
						// ...for the column's tag
						childNode = new TreeNode(TagTreeLabel);
						// The column's Tag must be non-null here, since ToString is called on it.
						childNode.Tag = this.Tag;
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderPhysicalTower:
						// ...for the Physical Tower ID
						childNode = new TreeNode(PhysicalTowerTreeLabel);
						childNode.Tag = PhysicalTowerID.ToString();
						valueNode = new TreeNode(childNode.Tag.ToString());
						break;

					case LabelOrderFeedSource:
						// The Feed Source contains 1 CrudeFeed object, if the column has one
						childNode = new TreeNode(FeedSourceTreeLabel);
						// Only the first entry in CrudeFeeds is shown, and it must be a
						// CCrudeFeed; later entries are ignored. With an empty list, the "Feed
						// Source" node has no tag and no children.
						if (CrudeFeeds.Count > 0)
						{
							childNode.Tag = CrudeFeeds[0];
							// Uses the crude-feed layout, which lists mixer feeds for a Crude Mix
							// source, rather than the four-node CFeed.CreateTreeNode.
							childNode.Nodes.Add(((CCrudeFeed)CrudeFeeds[0]).CreateCrudeFeedTreeNode());
						}
						break;

					case LabelOrderPureComps:
						// ...for the number of pure components
						childNode = new TreeNode("Pure Components (" + PureProducts.Count.ToString() + ")");
						
						// The pure-component and product-cut nodes are both always added,
						// whichever mode the column is in, so an unused list shows as "(0)".
						childNode.Tag = PureProducts;

						// Elements must be CPureProduct, or the foreach cast throws
						// InvalidCastException. ProductCuts must likewise hold only CProductCut.
						foreach (CPureProduct pp in PureProducts)
						{
							childNode.Nodes.Add(pp.CreateTreeNode());
						}

						break;

					case LabelOrderProductCuts:
						// ...for the number of product cuts
						childNode = new TreeNode("Product Cuts (" + ProductCuts.Count.ToString() + ")");
						
						childNode.Tag = ProductCuts;

						foreach (CProductCut pc in ProductCuts)
						{
							childNode.Nodes.Add(pc.CreateTreeNode());
						}

						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this column's top node
				tnCrudeColumn.Nodes.Add(childNode);
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CCrudeColumn]
			// Code generation end

			return tnCrudeColumn;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code
		#region Model Verification - Determines if all required data has been set for the model (used for validation)
		// Code generation begin: [additional_ModelVerification_CrudeColumn]	
		// Code generation end
		#endregion
	}
}
