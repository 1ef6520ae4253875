namespace SCDVisualization.SCDModel
{
  using System;
  using System.Windows.Forms;

	/// <summary>
	/// Cut-based product of a crude distillation column.
	/// </summary>
	public class CProductCut : CProduct
	{
		// Constant tree labels for the distillation column data class.
		private const string TagTreeLabel             = "Tag";
		/// <summary>
		/// Labels for the first tree level. The three nested labels that follow sit one level
		/// lower, under "Cut Parameters".
		/// </summary>
		private const string CutParametersTreeLabel   = "Cut Parameters";
		private const string PropertiesTreeLabel      = "Properties";
    private const string ECPTreeLabel             = "Effective Cut Point";
    private const string TopSepIndexTreeLabel     = "Top Separation Index";
    private const string BottomSepIndexTreeLabel  = "Bottom Separation Index";
    private const string ECPOffsetTreeLabel       = "ECP Offset";

		// Constant tree label ordering for the distillation column data class.
		private const int LabelOrderTag              = 0;
		/// <summary>
		/// Order of the first-level children under the product node. NumTreeLabels bounds the loop,
		/// so a new label needs a case here and a higher count.
		/// </summary>
		private const int LabelOrderCutParameters    = 1;
		private const int LabelOrderProperties       = 2;
		private const int NumTreeLabels              = 3;
    /// <summary>
    /// Second-level order inside "Cut Parameters". These reuse the values 0 to 3 but only drive the
    /// inner loop, so they never clash with the first-level order.
    /// </summary>
    private const int LabelOrderECP              = 0;
    private const int LabelOrderTopSepIndex      = 1;
    private const int LabelOrderBottomSepIndex   = 2;
    private const int LabelOrderECPOffset        = 3;
    /// <summary>
    /// Bounds the inner loop. Every value below it must have a case, or valueNode stays null and
    /// the code after the switch throws.
    /// </summary>
    private const int NumTreeLabels2             = 4;

		private int    numProdQualities;
    private bool   isTopProduct;
		private double ecpValue;
		private double ecpValueLo;
		private double ecpValueUp;
		private double ecpOffset;
		private double ecpOffsetLo;
		private double ecpOffsetUp;
		private double siTop;
		private double siTopLo;
		private double siTopUp;
		private double siBottom;
		private double siBottomLo;
		private double siBottomUp;

		/// <summary>
		/// Constructor with default values for each parameter.
		/// </summary>
		public CProductCut()
		{
			numProdQualities = 0;
      isTopProduct     = false;
			ecpValue         = 0.0;
			ecpValueLo       = 0.0;
			ecpValueUp       = 0.0;
			ecpOffset        = 0.0;
			ecpOffsetLo      = 0.0;
			ecpOffsetUp      = 0.0;
			siTop            = 0.0;
			siTopLo          = 0.0;
			siTopUp          = 0.0;
			siBottom         = 0.0;
      siBottomLo       = 0.0;
      siBottomUp       = 0.0;
    } // End of CProductCut

		#region Properties

		/// <summary>
		/// Shown in the "Properties (n)" label. It is set independently of the Properties list, so
		/// the count shown can differ from the child nodes listed.
		/// </summary>
		public int NumProdQualities
		{
			get { return numProdQualities; }
			set { numProdQualities = value; }
		} // End of NumProdQualities

    /// <summary>
    /// True of this product is the topmost product, false otherwise
    /// </summary>
    public bool IsTopProduct
    {
      get { return isTopProduct; }
      set { isTopProduct = value; }
    } // End of IsTopProduct

		/// <summary>
		/// Effective 50 percent cut point
		/// </summary>
		public double EcpValue
		{
			get { return ecpValue; }
			set { ecpValue = value; }
		} //End of EcpValue

		/// <summary>
		/// Lower bound of the effective 50 percent cut point
		/// </summary>
		public double EcpValueLo
		{
			get { return ecpValueLo; }
			set { ecpValueLo = value; }
		} //End of EcpValueLo

		/// <summary>
		/// Higher bound of the effective 50 percent cut point
		/// </summary>
		public double EcpValueUp
		{
			get { return ecpValueUp; }
			set { ecpValueUp = value; }
		} //End of EcpValueUp

		/// <summary>
		/// Offset to the effective 50 percent cut point
		/// </summary>
		public double EcpOffset
		{
			get { return ecpOffset; }
			set { ecpOffset = value; }
		} //End of EcpOffset

		/// <summary>
		/// Lower bound for the offset to the effective 50 percent cut point
		/// </summary>
		public double EcpOffsetLo
		{
			get { return ecpOffsetLo; }
			set { ecpOffsetLo = value; }
		} // End of EcpOffsetLo

		/// <summary>
		/// Upper bound for the offset to the effective 50 percent cut point
		/// </summary>
		public double EcpOffsetUp
		{
			get { return ecpOffsetUp; }
			set { ecpOffsetUp = value; }
		} // End of EcpOffsetUp

		/// <summary>
		/// Top boundary of the separation range
		/// </summary>
		public double SiTop
		{
			get { return siTop; }
			set { siTop = value; }
		} //End of SiTop

		/// <summary>
		/// Lower bound of the top boundary of the separation range
		/// </summary>
		public double SiTopLo
		{
			get { return siTopLo; }
			set { siTopLo = value; }
		} //End of SiTopLo

		/// <summary>
		/// Upper bound of the top boundary of the separation range
		/// </summary>
		public double SiTopUp
		{
			get { return siTopUp; }
			set { siTopUp = value; }
		} // End of SiTopUp

		/// <summary>
		/// Bottom boundary of the separation range
		/// </summary>
		public double SiBottom
		{
			get { return siBottom; }
			set { siBottom = value; }
		} // End of SiBottom

		/// <summary>
		/// Lower bound for the bottom boundary of the separation range
		/// </summary>
		public double SiBottomLo
		{
			get { return siBottomLo; }
			set { siBottomLo = value; }
		} // End of SiBottomLo

		/// <summary>
		/// Upper bound for the bottom boundary of the separation range
		/// </summary>
		public double SiBottomUp
		{
			get { return siBottomUp; }
			set { siBottomUp = value; }
		} // End of SiBottomUp

		#endregion

		#region Class Methods

		/// <summary>
		/// Return a Tree Node representing this distillation data with label names and values at one level below. 
		/// This class also has some child nodes.
		/// Override implementation.
    /// </summary>
    /// @return A Tree Node.
		public override TreeNode CreateTreeNode()
		{
			int labelOrder;
			TreeNode tnProductCut = new TreeNode(this.Name);

			// Set the tag.
			tnProductCut.Tag = this;

			// Only the excluded state changes the icon. Any other state keeps the tree view's
			// default image.
			if ( this.ConfigState == SCDConfigExcluded )
			{
				// Prototype product is not included: Set the icon to exclude.
				tnProductCut.ImageIndex         = IconExclude;
				tnProductCut.SelectedImageIndex = IconExclude;
			} // End of if ()

			// Loop over the number of tree labels at the first level
			for (labelOrder = 0; labelOrder < NumTreeLabels; labelOrder++)
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;
				TreeNode parameterValueNode = null;

				switch(labelOrder)
				{
					// Tag must be non-null before this is called, since ToString is called on it
					// directly.
					case LabelOrderTag:
						// Create a node with the label and the tag
						childNode = new TreeNode(TagTreeLabel);
						childNode.Tag = this.Tag;

						// Create a copy leaf node with the label order 
						valueNode = new TreeNode(childNode.Tag.ToString());

						break;

					case LabelOrderCutParameters:
						// Create a node with the label and the tag
						childNode = new TreeNode(CutParametersTreeLabel);

            // Add the child nodes
            for (int labelOrder2 = 0; labelOrder2 < NumTreeLabels2; labelOrder2++)
            {
              switch (labelOrder2)
              {
                case LabelOrderECP:
                  // Create a node with the label and the tag
                  valueNode = new TreeNode(ECPTreeLabel);
                  // The leaf text is "(value, lower, upper)", for example "(350, 340, 360)". Each
                  // double is formatted with the current culture.
                  valueNode.Tag = "(" + this.EcpValue + ", " + this.EcpValueLo + ", " + this.EcpValueUp + ")";

                  break;

                case LabelOrderTopSepIndex:
                  // Create a node with the label and the tag
                  valueNode = new TreeNode(TopSepIndexTreeLabel);
                  valueNode.Tag = "(" + this.SiTop + ", " + this.SiTopLo + ", " + this.SiTopUp + ")";

                  break;

                case LabelOrderBottomSepIndex:
                  // Create a node with the label and the tag
                  valueNode = new TreeNode(BottomSepIndexTreeLabel);
                  valueNode.Tag = "(" + this.SiBottom + ", " + this.SiBottomLo + ", " + this.SiBottomUp + ")";

                  break;

                case LabelOrderECPOffset:
                  // Create a node with the label and the tag
                  valueNode = new TreeNode(ECPOffsetTreeLabel);
                  valueNode.Tag = "(" + this.EcpOffset + ", " + this.EcpOffsetLo + ", " + this.EcpOffsetUp + ")";

                  break;
              } // End of switch(labelOrder2);

              // Create a copy leaf node with the label order 
              parameterValueNode = new TreeNode(valueNode.Tag.ToString());

              // Add the lead node to the leaf node
              valueNode.Nodes.Add(parameterValueNode);

              // Add the node for this label to the node for the entire structure.
              childNode.Nodes.Add(valueNode);
            } // End of for (labelOrder2);

            // Reset after creating the internal tree node structure
            valueNode = null;

						// valueNode was cleared after the inner loop so the shared step below does
						// not attach the last parameter node a second time under "Cut Parameters".
						break;

					case LabelOrderProperties:
						// Create a node with the label and the tag.
						childNode = new TreeNode(PropertiesTreeLabel + " (" + this.NumProdQualities +")");
						// Every element must be a CMicroCutProperty; the foreach cast throws
						// InvalidCastException otherwise. With an empty list the node gets no
						// children.
						childNode.Tag = this.Properties;

						// Add the child nodes in the association
						foreach(CMicroCutProperty property in this.Properties)
						{
							childNode.Nodes.Add(property.CreateTreeNode());
						} // End of foreach(property);

						break;

				} // End of switch (labelOrder);

				// Add the lead node to the leaf node.
				if ( valueNode != null )
				{
					childNode.Nodes.Add(valueNode);
				} // End of if ( childNode );

				// Add the node for this label to the node for the entire structure.
				if ( childNode != null )
				{
					tnProductCut.Nodes.Add(childNode);
				} // End of if ( childNode );
			} // End of for ( labelOrder  );

			return tnProductCut;
		} //End of CreateTreeNode

      #endregion
    }
}
