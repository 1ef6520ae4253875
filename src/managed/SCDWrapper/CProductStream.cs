namespace SCDVisualization.SCDModel
{
  using System.Windows.Forms;

	/// <summary>
	/// Stream-based product  of a crude distillation column.
	/// </summary>
	public class CProductStream : CSCDBase
	{
		// Constant tree labels for the product stream data class.
		private const string SplitFracTreeLabel	= "Split Frac";

		// Constant tree label ordering for the product stream data class.
		private const int LabelOrderSplitFrac		= 0;
		/// <summary>
		/// Only the split fraction is put in the tree. Stream number, bounds and Vary are not
		/// shown.
		/// </summary>
		private const int NumTreeLabels				  = 1;

		private int    prodStreamNumber;
		private double splitFrac;
		private double lowerBound;
		private double upperBound;
		private bool   vary;

		/// <summary>
		/// Constructor with default parameters.
		/// </summary>
		public CProductStream()
		{
			prodStreamNumber = 0;
			splitFrac        = 0.0;
			lowerBound       = 0.0;
			upperBound       = 0.0;
			vary             = false;
		} // End of CProductStream

		#region Properties

		/// <summary>
		/// Plain data holders with no range checks; the constructor leaves them all at zero or
		/// false.
		/// </summary>
		public int ProdStreamNumber
		{
			get { return prodStreamNumber; }
			set { prodStreamNumber = value; }
		} // End of ProdStreamNumber

		public double SplitFrac
		{
			get { return splitFrac; }
			set { splitFrac = value; }
		} // End of SplitFrac

		public double LowerBound
		{
			get { return lowerBound; }
			set { lowerBound = value; }
		} // End of LowerBound

		public double UpperBound
		{
			get { return upperBound; }
			set { upperBound = value; }
		} // End of UpperBound

		public bool Vary
		{
			get { return vary; }
			set { vary = value; }
		} // End of Vary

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
			TreeNode tnProductStream = new TreeNode(this.Name);

			// Set the tag
			tnProductStream.Tag = this;

			// Excluded streams show the exclude icon; included or unknown states keep the default
			// image.
			if (this.ConfigState == SCDConfigExcluded)
			{
				// Prototype product is not included: Set the icon to exclude.
				tnProductStream.ImageIndex         = IconExclude;
				tnProductStream.SelectedImageIndex = IconExclude;
			} // End of if ( this.ConfigState == SCDConfigExcluded );

			// Loop over the number of tree labels at the fist level.
			for (labelOrder = 0; labelOrder < NumTreeLabels; labelOrder++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				switch (labelOrder)
				{
          case LabelOrderSplitFrac:
            // Create a node with the label and the value.
            childNode = new TreeNode(SplitFracTreeLabel);

            // Create the value node with a label and a value.
            childNode.Tag = this.SplitFrac.ToString();

            // Create a copy leaf node with the label order.
            valueNode = new TreeNode(childNode.Tag.ToString());

            break;

				} // End of switch ( labelOrder );
				// Add the lead node to the leaf node.
				if (valueNode != null)
				{
					childNode.Nodes.Add(valueNode);
				} // End of if ( childNode != null );

				// Add the node for this label to the node for the entire structure.
				if (childNode != null)
				{
					tnProductStream.Nodes.Add(childNode);
				} // End of if ( childNode != null );
			} // End of for ( labelOrder );

			return tnProductStream;
		} //End of CreateTreeNode
      #endregion
    }
}
