using System;

using System.Collections;
using System.Windows.Forms;

// Code generation begin: [additional_using]
// Code generation end

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// This class defines the Blender object for the Plant unit within the SCD model.
	/// </summary>
	public class CBlender : CSCDBase
	{
		// Code generation begin: [additional_member_variables]
		// Code generation end

		// tree node labels - these labels appear as parent nodes for specified instance attributes
		private const string FeedsTreeLabel = "Feeds";
		private const string ProductLabel = "Product";

		// tree node order - these numbers specify the order of the label, specified above, in the SCD UI's tree view
		private const int LabelOrderFeeds = 0;
		private const int LabelOrderProduct = 1;

		/// <summary>
		/// Feeds and Product each get one node, in LabelOrder order. The count in the "Feeds (n)"
		/// label is taken once, at creation.
		/// </summary>
		private const int NumTreeLabels = 2;

		// attributes
		private ArrayList feeds;
		private CProduct product;

		// construction/desctruction
		public CBlender() : base()
		{
			// init class attributes ...
			
			// ... for the feed list
			feeds = new ArrayList();

			// ... for the CProduct
			product = new CProduct();

			// Code generation begin: [constructor_body]
			// Code generation end
		}

		// attribute access
		
		public ArrayList Feeds
		{
			get {return feeds;}
		}

		/// <summary>
		/// Set once in the constructor and has no setter, so CreateTreeNode can call
		/// Product.CreateTreeNode without a null check.
		/// </summary>
		public CProduct Product
		{
			get {return product ;}
		}
		// Special, generated Attribute access functions
		// Code generation begin: [additional_attribute_access_functions]
		// Code generation end

		// This function creates a TreeNode object based on the specific data in this Blender object
		public override TreeNode CreateTreeNode()
		{
			TreeNode tnBlender = new TreeNode(Name);
			tnBlender.Tag = this;

			if (ConfigState == SCDConfigExcluded)
			{
				tnBlender.ImageIndex = IconExclude;
				tnBlender.SelectedImageIndex = IconExclude;
			}

			// add a node for each supported Blender attribute
			for (int labelCount = 0; labelCount<  NumTreeLabels; labelCount++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch(labelCount)
				{
					case LabelOrderFeeds:
						// ...for the feeds
						childNode = new TreeNode("Feeds (" + feeds.Count.ToString() + ")");
						
						childNode.Tag = Feeds;

						// Elements must be CFeed or a subclass. CreateTreeNode is virtual, so a
						// CChargeFeed in the list adds its own crude-type layout.
						foreach (CFeed o in Feeds)
						{
							childNode.Nodes.Add(o.CreateTreeNode());
						}

						break;

					case LabelOrderProduct:
						// ...for Products
						childNode = new TreeNode(ProductLabel);
						
						// The "Product" label node wraps the product's full subtree, whose root is
						// titled with the product's Name.
						childNode.Tag = Product;

					childNode.Nodes.Add(Product.CreateTreeNode());

						break;

					//Code generation begin: [populate_custom_nodes]
					//Code generation end
				}

				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				}

				// add the new child node to this Blender's top node
				if (childNode != null)
				{
					tnBlender.Nodes.Add(childNode);
				}
			}

			// Code generation begin: [additional_ui_tree_node_creation_code_CBlender]
			// Code generation end

			return tnBlender;
		}
		#region SCD UI Tree View Code

		#endregion SCD UI Tree View Code


	}
}
