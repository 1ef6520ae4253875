using System;
using System.Windows.Forms;

namespace SCDVisualization.SCDModel
{
	/// <summary>
  /// Pure product of a crude distillation column.
	/// </summary>
	public class CPureProduct : CSCDBase
  {
    // Constant tree labels for the distillation column data class.
    private const string TagTreeLabel = "Tag";
    private const string CompStreamTreeLabel = "Component Stream";

    // Constant tree label ordering for the pure product data class.
    private const int LabelOrderTag = 0;
    private const int LabelOrderCompStream = 1;
    /// <summary>
    /// Bounds the loop; both labels below must have a case.
    /// </summary>
    private const int NumTreeLabels = 2;

    private string compStreamName;

    /// <summary>
		/// Constructor with default values for each parameter.
    /// </summary>
		public CPureProduct()
		{
      compStreamName = null;
    } // End of CPureProduct

    #region Properties

    /// <summary>
    /// Name of the corresponding component stream for this pure product.
		/// </summary>
		public string CompStreamName
    {
      get { return compStreamName; }
      set { compStreamName = value; }
    } // End of CompStreamName

    #endregion

    #region Class Methods

    /// <summary>
    /// Return a Tree Node representing this distillation data with label names and values at one level below.
		/// This class also has some child nodes.
		/// Override implementation.
		/// </summary>
		/// <returns> A Tree Node. </returns>
    public override TreeNode CreateTreeNode()
    {
			int labelOrder;
			TreeNode tnPureProduct = new TreeNode(this.Name);

			// Set the tag.
			tnPureProduct.Tag = this;

			// Excluded products show the exclude icon; other states keep the default image.
			if ( this.ConfigState == SCDConfigExcluded )
			{
				// Prototype product is not included: Set the icon to exclude.
				tnPureProduct.ImageIndex         = IconExclude;
				tnPureProduct.SelectedImageIndex = IconExclude;
			} // End of if ( this.ConfigState == SCDConfigExcluded );
			// Loop over the number of tree labels at the fist level.
			for ( labelOrder = 0; labelOrder < NumTreeLabels; labelOrder++ )
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch ( labelOrder )
				{
					// Convert.ToString turns a null Tag or CompStreamName into an empty string, so
					// the leaf is always created.
					case LabelOrderTag:
						// Create a node with the label and the tag.
						childNode = new TreeNode(TagTreeLabel);
						childNode.Tag = this.Tag;

						// Create a copy leaf node with the label order.
						valueNode = new TreeNode(Convert.ToString(childNode.Tag));

						break;

					case LabelOrderCompStream:
						// Create a node with the label and the tag.
						childNode = new TreeNode(CompStreamTreeLabel);
						childNode.Tag = this.CompStreamName;

						// Create a copy leaf node with the label order.
						valueNode = new TreeNode(Convert.ToString(childNode.Tag));

						break;

				} // End of switch ( labelOrder );
				// Add the lead node to the leaf node.
				if ( valueNode != null )
				{
					childNode.Nodes.Add(valueNode);
				} // End of if ( childNode != null );

				// Add the node for this label to the node for the entire structure.
				if ( childNode != null )
				{
					tnPureProduct.Nodes.Add(childNode);
				} // End of if ( childNode != null );
			} // End of for ( labelOrder );

			return tnPureProduct;
		} //End of CreateTreeNode
    #endregion
  }
}
