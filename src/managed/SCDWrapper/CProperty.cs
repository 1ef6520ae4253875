namespace SCDVisualization.SCDModel
{
  using System;
  using System.Windows.Forms;

	/// <summary>
  /// A Structure for holding microcut properties.
  /// </summary>
	public class CProperty
    : CSCDBase
    {
		// Constant blending rules
		private const int PropertyBlendRule_DoNotBlend = 0;
		/// <summary>
		/// Rules 0 to 5 have fixed names. Values 6 to 104 are the numbered rules T01 to T99, and
		/// anything else is reported as unknown.
		/// </summary>
		private const int PropertyBlendRule_Weight     = 1;
		private const int PropertyBlendRule_Volume     = 2;
		private const int PropertyBlendRule_Index      = 3;
		private const int PropertyBlendRule_Special    = 4;
		private const int PropertyBlendRule_Inverse    = 5;
		/// <summary>
		/// T01 must stay one above Inverse, because the label number is derived as BlendRule minus
		/// Inverse.
		/// </summary>
		private const int PropertyBlendRule_T01        = 6;
		private const int PropertyBlendRule_T02        = 7;
		private const int PropertyBlendRule_T03        = 8;
		private const int PropertyBlendRule_T04        = 9;
		private const int PropertyBlendRule_T05        = 10;
		private const int PropertyBlendRule_T06        = 11;
		private const int PropertyBlendRule_T07        = 12;
		private const int PropertyBlendRule_T08        = 13;
		private const int PropertyBlendRule_T09        = 14;
		private const int PropertyBlendRule_T10        = 15;
		private const int PropertyBlendRule_T11        = 16;
		private const int PropertyBlendRule_T12        = 17;
		private const int PropertyBlendRule_T13        = 18;
		private const int PropertyBlendRule_T14        = 19;
		private const int PropertyBlendRule_T15        = 20;
		private const int PropertyBlendRule_T16        = 21;
		private const int PropertyBlendRule_T17        = 22;
		private const int PropertyBlendRule_T18        = 23;
		private const int PropertyBlendRule_T19        = 24;
		private const int PropertyBlendRule_T20        = 25;
		private const int PropertyBlendRule_T21        = 26;
		private const int PropertyBlendRule_T22        = 27;
		private const int PropertyBlendRule_T23        = 28;
		private const int PropertyBlendRule_T24        = 29;
		private const int PropertyBlendRule_T25        = 30;
		private const int PropertyBlendRule_T26        = 31;
		private const int PropertyBlendRule_T27        = 32;
		private const int PropertyBlendRule_T28        = 33;
		private const int PropertyBlendRule_T29        = 34;
		private const int PropertyBlendRule_T30        = 35;
		private const int PropertyBlendRule_T31        = 36;
		private const int PropertyBlendRule_T32        = 37;
		private const int PropertyBlendRule_T33        = 38;
		private const int PropertyBlendRule_T34        = 39;
		private const int PropertyBlendRule_T35        = 40;
		private const int PropertyBlendRule_T36        = 41;
		private const int PropertyBlendRule_T37        = 42;
		private const int PropertyBlendRule_T38        = 43;
		private const int PropertyBlendRule_T39        = 44;
		private const int PropertyBlendRule_T40        = 45;
		private const int PropertyBlendRule_T41        = 46;
		private const int PropertyBlendRule_T42        = 47;
		private const int PropertyBlendRule_T43        = 48;
		private const int PropertyBlendRule_T44        = 49;
		private const int PropertyBlendRule_T45        = 50;
		private const int PropertyBlendRule_T46        = 51;
		private const int PropertyBlendRule_T47        = 52;
		private const int PropertyBlendRule_T48        = 53;
		private const int PropertyBlendRule_T49        = 54;
		private const int PropertyBlendRule_T50        = 55;
		private const int PropertyBlendRule_T51        = 56;
		private const int PropertyBlendRule_T52        = 57;
		private const int PropertyBlendRule_T53        = 58;
		private const int PropertyBlendRule_T54        = 59;
		private const int PropertyBlendRule_T55        = 60;
		private const int PropertyBlendRule_T56        = 61;
		private const int PropertyBlendRule_T57        = 62;
		private const int PropertyBlendRule_T58        = 63;
		private const int PropertyBlendRule_T59        = 64;
		private const int PropertyBlendRule_T60        = 65;
		private const int PropertyBlendRule_T61        = 66;
		private const int PropertyBlendRule_T62        = 67;
		private const int PropertyBlendRule_T63        = 68;
		private const int PropertyBlendRule_T64        = 69;
		private const int PropertyBlendRule_T65        = 70;
		private const int PropertyBlendRule_T66        = 71;
		private const int PropertyBlendRule_T67        = 72;
		private const int PropertyBlendRule_T68        = 73;
		private const int PropertyBlendRule_T69        = 74;
		private const int PropertyBlendRule_T70        = 75;
		private const int PropertyBlendRule_T71        = 76;
		private const int PropertyBlendRule_T72        = 77;
		private const int PropertyBlendRule_T73        = 78;
		private const int PropertyBlendRule_T74        = 79;
		private const int PropertyBlendRule_T75        = 80;
		private const int PropertyBlendRule_T76        = 81;
		private const int PropertyBlendRule_T77        = 82;
		private const int PropertyBlendRule_T78        = 83;
		private const int PropertyBlendRule_T79        = 84;
		private const int PropertyBlendRule_T80        = 85;
		private const int PropertyBlendRule_T81        = 86;
		private const int PropertyBlendRule_T82        = 87;
		private const int PropertyBlendRule_T83        = 88;
		private const int PropertyBlendRule_T84        = 89;
		private const int PropertyBlendRule_T85        = 90;
		private const int PropertyBlendRule_T86        = 91;
		private const int PropertyBlendRule_T87        = 92;
		private const int PropertyBlendRule_T88        = 93;
		private const int PropertyBlendRule_T89        = 94;
		private const int PropertyBlendRule_T90        = 95;
		private const int PropertyBlendRule_T91        = 96;
		private const int PropertyBlendRule_T92        = 97;
		private const int PropertyBlendRule_T93        = 98;
		private const int PropertyBlendRule_T94        = 99;
		private const int PropertyBlendRule_T95        = 100;
		private const int PropertyBlendRule_T96        = 101;
		private const int PropertyBlendRule_T97        = 102;
		private const int PropertyBlendRule_T98        = 103;
		private const int PropertyBlendRule_T99        = 104;

		// Known property names to the SCD model.
		private const int PropertyID_WeightPct = 201;
		/// <summary>
		/// Only these IDs have display names. Any other PropID is shown as "Unknown Type".
		/// </summary>
		private const int PropertyID_VolumePct = 202;
		private const int PropertyID_SPGR      = 203;
		private const int PropertyID_SulwPct   = 204;
		private const int PropertyID_SpVol     = 205;
		private const int PropertyID_Viscosity = 206;

		// Constant tree labels for the property data class.
		private const string PropertyIDTreeLabel     = "Property ID";
		private const string MinimumValueTreeLabel   = "Minimum Value";
		private const string MaximumValueTreeLabel   = "Maximum Value";
		private const string BlendRuleTreeLabel      = "BlendRule/Index";
		private const string AnalysisTypeTreeLabel   = "Analysis Type";

		// Constant tree label ordering for the property data class.
		private const int LabelOrderMinimumValue  = 0;
		/// <summary>
		/// These values are also used as child indices in UpdateTreeNode. The switch in
		/// CreateTreeNode builds the children in this order, so the two must stay in step.
		/// </summary>
		private const int LabelOrderMaximumValue  = 1;
		private const int LabelOrderBlendRule     = 2;
		private const int LabelOrderAnalysisType  = 3;
		/// <summary>
		/// Bounds both CreateTreeNode and UpdateTreeNode. Every value below it needs a case in both
		/// methods.
		/// </summary>
		private const int NumTreeLabels           = 4;

	  // Internal properties.
	  private string propIDString;
	  /// <summary>
	  /// Holds the last string built by BlendRuleString. The getter rewrites it on every read, so
	  /// it is not a stored setting.
	  /// </summary>
	  private string blendRuleString;
	  private int    propID;          // Property ID
	  private int    blendRule;		    // Blend rule ID
	  private double minVal;		      // Minimum value of property.
	  private double maxVal;		      // Maximum value of property.
	  /// <summary>
	  /// Kept for callers only; it is not shown in the tree.
	  /// </summary>
	  private bool   canBeNeg;		    // Whether property can be negative.
	  private bool   isAnalysisType;  // Whether property is an analysis type.

		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public CProperty()
		{
			propIDString    = null;
			blendRuleString = null;
			propID          = 0;
			blendRule       = 0;
			minVal          = 0.0;
			maxVal          = 0.0;
			canBeNeg        = false;
			isAnalysisType  = false;
		} // End of CProperty()

    #region Properties

    /// <summary>
		/// Blend rule ID of this property.
		/// </summary>
		public int BlendRule
		{
			get { return blendRule; }
			set { blendRule = value; }
		} // End of BlendRule

		/// <summary>
		/// The Property ID.
		/// </summary>
		public int PropID
		{
			get { return propID; }
			set { propID = value; }
		} // End of PropID

		/// <summary>
		/// Minimum value of property.
		/// </summary>
		public double MinVal
		{
			get { return minVal; }
			set { minVal = value; }
		} // End of MinVal

		/// <summary>
		/// Maximum value of property.
		/// </summary>
		public double MaxVal
		{
			get { return maxVal; }
			set { maxVal = value; }
		} // End of MaxVal

		/// <summary>
		/// Whether property can be negative.
		/// </summary>
		public bool CanBeNeg
		{
			get { return canBeNeg; }
			set { canBeNeg = value; }
		} // End of CanBeNeg

		/// <summary>
		/// Whether property is an analysis type.
		/// </summary>
		public bool IsAnalysisType
		{
			get { return isAnalysisType; }
			set { isAnalysisType = value; }
		} // End of IsAnalysisType

		/// <summary>
		/// Return the Property ID as a string.
		/// </summary>
		public string PropIDString
		{
			get
			{
				// Recomputed on each read from PropID, overwriting the field.
				switch (PropID)
				{
					case PropertyID_WeightPct:
						propIDString = "Weight Percentage";
						break;

					case PropertyID_VolumePct:
						propIDString = "Volume Percentage";
						break;

					case PropertyID_SPGR:
						propIDString = "Specific Gravity";
						break;

					case PropertyID_SulwPct:
						propIDString = "SULW Percentage";
						break;

					case PropertyID_SpVol:
						propIDString = "Specific Volume";
						break;

					case PropertyID_Viscosity:
						propIDString = "Viscosity";
						break;

					default:
						propIDString = "Unknown Type";
						break;
				} // End of switch ( PropID );

				return propIDString;
			} // End of get {}
		} // End of PropIDString

		/// <summary>
		/// Return the Blend Rule ID as a string.
    /// </summary>
		public string BlendRuleString
		{
			get
			{
				switch (BlendRule)
				{
					case PropertyBlendRule_DoNotBlend:
						blendRuleString = "Do Not Blend";
						break;

					case PropertyBlendRule_Weight:
						blendRuleString = "Weight";
						break;

					case PropertyBlendRule_Volume:
						blendRuleString = "Volume";
						break;

					case PropertyBlendRule_Index:
						blendRuleString = "Index";
						break;

					case PropertyBlendRule_Special:
						blendRuleString = "Special";
						break;

					case PropertyBlendRule_Inverse:
						blendRuleString = "Inverse";
						break;

					default:
						// Accepts 6 to 104 inclusive. Values above 104 or below 0 fall through to
						// "Unknown Rule".
						if ((BlendRule >= PropertyBlendRule_T01) && (BlendRule <= PropertyBlendRule_T99))
						{
							// For example, 6 gives index 1 and "T01", 15 gives 10 and "T10", and
							// 104 gives 99 and "T99".
							int index = BlendRule - PropertyBlendRule_Inverse;

							// Pads single digits so that every numbered rule has two digits, from
							// T01 to T09.
							if (index < 10)
							{
								blendRuleString = "T0" + index;
							} // End of if (index < 10);
              else
              {
                blendRuleString = "T" + index;
              } // End of else
            } // End of if (BlendRule >= PropertyBlendRule_T01 && BlendRule <= PropertyBlendRule_T99);
            else
            {
              blendRuleString = "Unknown Rule";
            } // End of else
            
						break;

				} // End of switch ( BlendRule );

				return blendRuleString;
			} // End of get {}
		} // End of BlendRuleString

		/// <summary>
		/// Return the maximum value for blend rule ID.
		/// </summary>
		public int BlendRuleMaxID
		{
			// The highest accepted rule ID, 104 (T99). BlendRuleString treats larger values as
			// unknown.
			get { return PropertyBlendRule_T99; }
		} // End of BlendRuleMaxID

    #endregion

    /// <summary>
    /// Return a Tree Node representing this property data with label names and values at one level below. 
		/// This class has no child nodes.
		/// Override implementation.
		/// </summary>
		/// <returns> A Tree Node. </returns>
		public override TreeNode CreateTreeNode()
		{
			int labelOrder;
			TreeNode tnProperty = new TreeNode(this.Name);

			// Set the tag.
			tnProperty.Tag = this;

			// Loop over the number of tree labels at the first level
			for ( labelOrder = 0; labelOrder < NumTreeLabels; labelOrder++ )
			{
				TreeNode childNode = null;
				TreeNode valueNode = null;

				// Every order from 0 to 3 has a case, so childNode is always set. The add after
				// the switch relies on this and has no null check.
				switch ( labelOrder )
				{
					case LabelOrderMinimumValue:
						// Create a node with the label and the value.
						childNode = new TreeNode(MinimumValueTreeLabel);

						// Create the value node with a label and a value.
						childNode.Tag = this.MinVal.ToString();

						// Create a copy leaf node with the label order.
						valueNode = new TreeNode(childNode.Tag.ToString());

						break;

					case LabelOrderMaximumValue:
						// Create a node with the label and the value.
						childNode = new TreeNode(MaximumValueTreeLabel);

						// Create the value node with a label and a value.
						childNode.Tag = this.MaxVal.ToString();

						// Create a copy leaf node with the label order.
						valueNode = new TreeNode(childNode.Tag.ToString());

						break;

					case LabelOrderBlendRule:
						// Create a node with a label and a value.
						childNode = new TreeNode(BlendRuleTreeLabel);

						// Create the value node with a a label and a value.
						childNode.Tag = this.BlendRuleString;

						// Create a copy leaf node with the label order.
						valueNode = new TreeNode(childNode.Tag.ToString());

						break;

					case LabelOrderAnalysisType:
						// Create a node with the label and the value.
						childNode = new TreeNode(AnalysisTypeTreeLabel);

						// Create the value node with a label and a value.
						childNode.Tag = this.IsAnalysisType.ToString();

						// Create a copy leaf node with the label order.
						valueNode = new TreeNode(childNode.Tag.ToString());

						break;

				} // End of switch ( labelOrder );

				// Add the lead node to the leaf node.
				if ( valueNode != null )
				{
					childNode.Nodes.Add(valueNode);
				} // End of if ( childNode != null );

				// Add the node for this label to the node for the entire structure.
				tnProperty.Nodes.Add(childNode);
			} // End of for ( labelOrder );

			return tnProperty;
		} // End of CreateTreeNode

    /// <summary>
		/// Modify a display tree node.  Assume that all the nodes exist.
		/// </summary>
		/// <param name="tnProperty"> A master tree node. </param>
		public void UpdateTreeNode(ref TreeNode tnProperty)
		{
			// Requires a node built by CreateTreeNode: four children in label order, each with a
			// leaf at index 0. Otherwise the indexers throw ArgumentOutOfRangeException.
			int labelOrder;

			// Only the tags and leaf texts are refreshed. The node's own Text keeps the Name it
			// was created with.
			tnProperty.Tag = this;

			// Loop over the number of tree labels at the first level
			for ( labelOrder = 0; labelOrder < NumTreeLabels; labelOrder++ )
			{
				TreeNode childNode = null;

				switch ( labelOrder )
				{
					// Updates the leaf in place rather than replacing it, so expansion and
					// selection of existing nodes are kept.
					case LabelOrderMinimumValue:
						// Get a reference for the node for this list of labels.
						childNode = tnProperty.Nodes[LabelOrderMinimumValue];
						
						// Create the value node with a label and a value.
						childNode.Tag = this.minVal.ToString();

						// Modify the string in this node.
						childNode.Nodes[0].Text = childNode.Tag.ToString();

						break;

					case LabelOrderMaximumValue:
						// Get a reference for the node for this list of labels.
						childNode = tnProperty.Nodes[LabelOrderMaximumValue];

						// Create the value node with a label and a value.
						childNode.Tag = this.MaxVal.ToString();

						// Modify the string in this node.
						childNode.Nodes[0].Text = childNode.Tag.ToString();
						
						break;

					case LabelOrderBlendRule:
						// Get a reference for the node for this list of labels.
						childNode = tnProperty.Nodes[LabelOrderBlendRule];

						// Create the value node with a label and a value.
						childNode.Tag = this.BlendRuleString;

						// Modify the string in this node.
						childNode.Nodes[0].Text = childNode.Tag.ToString();
						
						break;

					case LabelOrderAnalysisType:
						// Get a reference for the node for this list of labels.
						childNode = tnProperty.Nodes[LabelOrderAnalysisType];

						// Create the value node with a label and a value.
						childNode.Tag = this.IsAnalysisType.ToString();

						// Modify the string in this node.
						childNode.Nodes[0].Text = childNode.Tag.ToString();

						break;

				} // End of switch ( labelOrder );
      } // End of for (labelOrder);
    } // End of UpdateTreeNode
  }
}
