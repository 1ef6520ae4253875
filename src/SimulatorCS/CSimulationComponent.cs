/*
 * Keeps a simulated crude column in memory and moves numbers between it and named arrays of
 * doubles. CSimulationComponent wraps one CSimulationCrudeColumn and a table of
 * CSimulationVariableSet objects keyed by name. Its Update...FromVariableSet methods copy a set's
 * values onto the column's pure products, product cuts and feeds by position, and its
 * UpdateVariableSetFrom... and UpdateProduct... methods copy single edited values back. The
 * mapping depends on list order: pure products come before product cuts, and ECP and SI sets line
 * up with the end of the product cut list. CSimulationData and CSimulationDataCollection expose
 * feeds as property descriptors so a property grid shows one row per feed, and CSplitter and
 * CVariable build Windows Forms tree nodes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SCDVisualization;

namespace SCDVisualization.SCDModel
{
    /// <summary>
    /// Pairs one crude column with the named variable sets that carry its numbers. CrudeColumn must
    /// be assigned before Name or any Update method is used, because each of them reads through it.
    /// </summary>
    public class CSimulationComponent
    {
        private String _name;
        /// <summary>
        /// Set only through the CrudeColumn setter and null until then.
        /// </summary>
        private CSimulationCrudeColumn _crudeColumn;
        /// <summary>
        /// Property names as strings, kept free of duplicates by AddProperty.
        /// </summary>
        private ArrayList _properties;
        /// <summary>
        /// Maps a set name to its CSimulationVariableSet. The UpdateProduct... methods look sets up
        /// here by names built from the column name plus "ECP" or "SI".
        /// </summary>
        private Hashtable _variableSets;
        /// <summary>
        /// A separate SI array owned by this component. Its SetValues stay null until
        /// CreateSIFactors runs, and that null check decides where SI edits are written back.
        /// </summary>
        private CSimulationVariableSet _siFactors;
        private Boolean _hasFirstPass;

        /// <summary>
        /// Starts with no column. SiFactors exists but holds no values, so UpdateSIFactorData does
        /// nothing until CreateSIFactors has run.
        /// </summary>
        public CSimulationComponent()
        {
            _name = null;
            _crudeColumn = null;
            _properties = new ArrayList();
            _variableSets = new Hashtable();
            _siFactors = new CSimulationVariableSet();
            _hasFirstPass = false;
        }

        /// <summary>
        /// Reads the column's current name rather than the copy kept in _name, so a later rename of
        /// the column shows here. It throws if no column has been assigned.
        /// </summary>
        public String Name
        {
            get { return _crudeColumn.Name; }
        }

        public CSimulationCrudeColumn CrudeColumn
        {
            get { return _crudeColumn; }
            // The setter reads value.Name, so assigning null throws NullReferenceException.
            set { _crudeColumn = value; _name = value.Name; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so items added through it skip the duplicate check in
        /// AddProperty.
        /// </summary>
        public ArrayList Properties
        {
            get { return _properties; }
        }

        public Hashtable VariableSets
        {
            get { return _variableSets; }
        }

        public CSimulationVariableSet SiFactors
        {
            get { return _siFactors; }
        }

        public Boolean HasFirstPass
        {
            get { return _hasFirstPass; }
            set { _hasFirstPass = value; }
        }

        public void ClearProperties()
        {
            if (_properties != null)
                _properties.Clear();
        }

        /// <summary>
        /// Duplicates are ignored, because ArrayList.Contains compares strings by value.
        /// </summary>
        public void AddProperty(String propertyName)
        {
            if (!_properties.Contains(propertyName))
                _properties.Add(propertyName);
        }

        public void RemoveProperty(String propertyName)
        {
            if (_properties.Contains(propertyName))
                _properties.Remove(propertyName);
        }

        /// <summary>
        /// Returns null, not an empty array, when there are no properties. Each element is cast to
        /// String, so a non-string item added through Properties throws InvalidCastException here.
        /// </summary>
        public String[] GetPropertyNames()
        {
            String[] propertyNames = null;

            if (_properties.Count > 0)
            {
                propertyNames = new String[_properties.Count];
                for (int i = 0; i < _properties.Count; i++)
                    propertyNames[i] = (String)_properties[i];
            }

            return propertyNames;
        }

        /// <summary>
        /// Registers an empty set (size 0, null values) under the name unless that name already
        /// exists. The Update...FromVariableSet methods skip such a set until its values are
        /// filled.
        /// </summary>
        public void AddVariableSet(String variableSetName)
        {
            if (!_variableSets.Contains(variableSetName))
            {
                CSimulationVariableSet variableSet = new CSimulationVariableSet(variableSetName);
                _variableSets.Add(variableSetName, variableSet);
            }
        }

        /// <summary>
        /// Keyed by the set's own Name, so a second set with the same name is dropped rather than
        /// replacing the first. A null Name makes Hashtable.Contains throw ArgumentNullException.
        /// </summary>
        public void AddVariableSet(CSimulationVariableSet variableSet)
        {
            if (!_variableSets.Contains(variableSet.Name))
                _variableSets.Add(variableSet.Name, variableSet);
        }

        public void RemoveVariableSet(String variableSetName)
        {
            if (_variableSets.Contains(variableSetName))
                _variableSets.Remove(variableSetName);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public CSimulationVariableSet GetVariableSet(String variableSetName)
        {
            CSimulationVariableSet vSet = null;

            if (_variableSets.Contains(variableSetName))
                vSet = (CSimulationVariableSet)_variableSets[variableSetName];

            return vSet;
        }

        /// <summary>
        /// Turns a set of raw amounts into fractions of its first value. Element 0 is the divisor,
        /// and elements 1 onward go to pure products and then to product cuts, in list order. The
        /// set must hold exactly NumProdCuts + NumPureProds + 1 values, or nothing changes.
        /// Example: values {200, 50, 30, 120} with one pure product and two cuts give yields 0.25,
        /// then 0.15 and 0.6.
        /// </summary>
        public void UpdateYieldDataFromVariableSet(String variableSetName)
        {
            CSimulationVariableSet vSet = null;

            // The Hashtable indexer returns null for a missing key, so an unknown set name makes
            // this method do nothing.
            vSet = (CSimulationVariableSet)_variableSets[variableSetName];
            if (vSet != null)
            {
                int index = 1;
                // The size check uses the NumProdCuts and NumPureProds counters, while the loops
                // walk the PureProducts and ProductCuts lists. The counters must match the list
                // lengths for every value to land on the intended product.
                if (vSet.SetValues != null && ((_crudeColumn.NumProdCuts + _crudeColumn.NumPureProds) == (vSet.SetSize - 1)))
                {
                    foreach (CSimulationPureProduct prod in _crudeColumn.PureProducts)
                    {
                        // A zero divisor sets each yield to NaN instead of dividing.
                        if (vSet.SetValues[0] == 0)
                            prod.YieldValue = Double.NaN;
                        else
                            prod.YieldValue = vSet.SetValues[index++] / vSet.SetValues[0];
                    }

                    foreach (CSimulationProductCut prod in _crudeColumn.ProductCuts)
                    {
                        if (vSet.SetValues[0] == 0)
                            prod.YieldValue = Double.NaN;
                        else
                            prod.YieldValue = vSet.SetValues[index++] / vSet.SetValues[0];
                    }
                }
            }
        }

        /// <summary>
        /// Copies ECP values onto product cuts, lined up with the end of the cut list: the set's
        /// last value goes to the last cut, and both are walked backward. Example: 4 cuts and
        /// SetSize 3 put values 0, 1 and 2 on cuts 1, 2 and 3 and leave cut 0 unchanged. SetSize
        /// must not exceed the cut count.
        /// </summary>
        public void UpdateECPDataFromVariableSet(String variableSetName)
        {
            CSimulationVariableSet vSet = null;
            ArrayList productCuts = _crudeColumn.ProductCuts;
            CSimulationProductCut prodCut = null;

            vSet = (CSimulationVariableSet)_variableSets[variableSetName];
            if (vSet != null && vSet.SetValues != null && _crudeColumn.ProductCuts.Count > 0)
            {
                int index = _crudeColumn.ProductCuts.Count - 1;
                for (int nCounter = vSet.SetSize; nCounter > 0; nCounter--)
                {
                    prodCut = (CSimulationProductCut)productCuts[index--];
                    prodCut.EcpValue = vSet.SetValues[nCounter - 1];
                }
            }
        }

        /// <summary>
        /// Requires exactly one value per feed, and value i goes to the i-th entry of Feeds. Each
        /// feed object is also held in MixerFeeds, so the new values show there as well.
        /// </summary>
        public void UpdateFeedFlowDataFromVariableSet(String variableSetName)
        {
            CSimulationVariableSet vSet = null;

            vSet = (CSimulationVariableSet)_variableSets[variableSetName];
            if (vSet != null && vSet.SetValues != null && _crudeColumn.GetFeedCount() == vSet.SetSize)
            {
                int i = 0;
                foreach (CSimulationData feedData in _crudeColumn.Feeds)
                {
                    feedData.DataValue = vSet.SetValues[i++];
                }
            }
        }

        /// <summary>
        /// Specific gravities: the first PureProducts.Count values go to pure products and the rest
        /// go to product cuts. The set size must equal the two counts added together, and unlike
        /// the yield set there is no leading divisor.
        /// </summary>
        public void UpdateSPGDataFromVariableSet(String variableSetName)
        {
            CSimulationVariableSet vSet = null;

            vSet = (CSimulationVariableSet)_variableSets[variableSetName];
            if (vSet != null && vSet.SetValues != null && ((_crudeColumn.ProductCuts.Count + _crudeColumn.PureProducts.Count) == vSet.SetSize))
            {
                int i = 0;
                foreach (CSimulationPureProduct product in _crudeColumn.PureProducts)
                {
                    product.SpgValue = vSet.SetValues[i++];
                }

                foreach (CSimulationProductCut product in _crudeColumn.ProductCuts)
                {
                    product.SpgValue = vSet.SetValues[i++];
                }
            }
        }

        /// <summary>
        /// Looks up the set named by the column name followed by the property name; for example,
        /// column "C1" and property "P" give "C1P". Values follow the same order as SPG, pure
        /// products first and then cuts. Each product's entry is updated if it exists and added if
        /// not, because UpdatePropertyValue alone ignores names that are missing.
        /// </summary>
        public void UpdatePropertyDataFromVariableSet(String propertyName)
        {
            CSimulationVariableSet vSet = null;
            String variableSetName = _crudeColumn.Name + propertyName;

            vSet = GetVariableSet(variableSetName);
            if (vSet != null)
            {
                int index = 0;
                if (vSet.SetValues != null && ((_crudeColumn.ProductCuts.Count + _crudeColumn.PureProducts.Count) == vSet.SetSize))
                {
                    foreach (CSimulationPureProduct prod in _crudeColumn.PureProducts)
                    {
                        if (prod.GetProperty(propertyName) != null)
                            prod.UpdatePropertyValue(propertyName, vSet.SetValues[index++]);
                        else
                            prod.AddPropertyValue(propertyName, vSet.SetValues[index++]);
                    }

                    foreach (CSimulationProductCut prod in _crudeColumn.ProductCuts)
                    {
                        if (prod.GetProperty(propertyName) != null)
                            prod.UpdatePropertyValue(propertyName, vSet.SetValues[index++]);
                        else
                            prod.AddPropertyValue(propertyName, vSet.SetValues[index++]);
                    }
                }               
            }
        }

        /// <summary>
        /// Reads SI data as triples lined up with the end of the cut list. In each triple the first
        /// value is SITOP, the second SIBOT and the third ECP offset. Example: SetSize 6 with 3
        /// cuts gives cut 2 the values 3, 4 and 5 and cut 1 the values 0, 1 and 2, while cut 0
        /// keeps its old data. The loop assumes SetSize is a multiple of three and no more than
        /// three times the cut count.
        /// </summary>
        public void UpdateSIDataFromVariableSet(String variableSetName)
        {
            CSimulationVariableSet vSet = null;
            ArrayList productCuts = _crudeColumn.ProductCuts;
            CSimulationProductCut prodCut = null;

            vSet = (CSimulationVariableSet)_variableSets[variableSetName];
            if (vSet != null && vSet.SetValues != null && productCuts.Count > 0)
            {
                int index = _crudeColumn.ProductCuts.Count - 1;
                for (int nCounter = vSet.SetSize; nCounter > 0; nCounter -= 3)
                {
                    prodCut = (CSimulationProductCut)productCuts[index];
                    prodCut.EcpOffsetValue = vSet.SetValues[nCounter - 1];
                    prodCut.SibotValue = vSet.SetValues[nCounter - 2];
                    prodCut.SitopValue = vSet.SetValues[nCounter - 3];
                    index--;
                }
            }
        }

        /// <summary>
        /// Sizes the SI array at three slots per product cut, with one cut fewer when the column
        /// has no pure products. Example: 4 cuts and NumPureProds 0 give 3 * 3 = 9 slots, which
        /// UpdateSIFactorData fills from the last three cuts. The slots start at zero until
        /// UpdateSIFactorData copies the cut values in.
        /// </summary>
        public void CreateSIFactors()
        {
            int arraySize;

            arraySize = _crudeColumn.ProductCuts.Count;
            if (_crudeColumn.NumPureProds == 0)
                arraySize--;

            _siFactors.SetSize = arraySize * 3;
            _siFactors.SetValues = new double[_siFactors.SetSize];
        }

        /// <summary>
        /// The reverse of UpdateSIDataFromVariableSet: writes each cut's SITOP, SIBOT and ECP
        /// offset into SiFactors, using the same end-aligned triple layout. It does nothing before
        /// CreateSIFactors has allocated SetValues.
        /// </summary>
        public void UpdateSIFactorData()
        {
            ArrayList productCuts = _crudeColumn.ProductCuts;
            CSimulationProductCut prodCut = null;

            if (_siFactors.SetValues != null && productCuts.Count > 0)
            {
                int index = _crudeColumn.ProductCuts.Count - 1;
                for (int nCounter = _siFactors.SetSize; nCounter > 0; nCounter -= 3)
                {
                    prodCut = (CSimulationProductCut)productCuts[index];
                    _siFactors.SetValues[nCounter - 1] = prodCut.EcpOffsetValue;
                    _siFactors.SetValues[nCounter - 2] = prodCut.SibotValue;
                    _siFactors.SetValues[nCounter - 3] = prodCut.SitopValue;
                    index--;
                }
            }
        }

        /// <summary>
        /// Writes one cut's ECP back into the named set, at the slot UpdateECPDataFromVariableSet
        /// reads from. The scan starts at the last cut and covers at most SetSize cuts, so a cut
        /// outside that end-aligned window is not written.
        /// </summary>
        public void UpdateVariableSetFromECPData(String productCutName, String variableSetName)
        {
            CSimulationVariableSet vSet = null;
            ArrayList productCuts = null;
            CSimulationProductCut prodCut = null;

            if (_crudeColumn.ProductCuts != null && _crudeColumn.ProductCuts.Count > 0)
            {
                productCuts = _crudeColumn.ProductCuts;
                vSet = (CSimulationVariableSet)_variableSets[variableSetName];
                if (vSet != null)
                {
                    int index = productCuts.Count - 1;
                    for (int nCounter = vSet.SetSize; nCounter > 0; nCounter--)
                    {
                        prodCut = (CSimulationProductCut)productCuts[index--];
                        if (prodCut.Name.Equals(productCutName))
                        {
                            vSet.SetValues[nCounter - 1] = prodCut.EcpValue;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the feed's position in Feeds and writes its value at the same index of the set,
        /// matching the layout UpdateFeedFlowDataFromVariableSet reads. An unknown feed name
        /// changes nothing.
        /// </summary>
        public void UpdateVariableSetFromFeedFlowData(String feedName, String variableSetName)
        {
            CSimulationVariableSet vSet = null;

            vSet = (CSimulationVariableSet)_variableSets[variableSetName];
            if (vSet != null)
            {
                int index = 0;
                foreach (CSimulationData feedData in _crudeColumn.Feeds)
                {
                    if (feedData.Name.Equals(feedName))
                    {
                        vSet.SetValues[index] = feedData.DataValue;
                        break;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Uses the same end-aligned search as UpdateVariableSetFromECPData but steps by three,
        /// writing the matched cut's SITOP, SIBOT and ECP offset into its triple.
        /// </summary>
        public void UpdateVariableSetFromSIData(String productCutName, String variableSetName)
        {
            CSimulationVariableSet vSet = null;
            ArrayList productCuts = null;
            CSimulationProductCut prodCut = null;

            if (_crudeColumn.ProductCuts != null && _crudeColumn.ProductCuts.Count > 0)
            {
                productCuts = _crudeColumn.ProductCuts;
                vSet = (CSimulationVariableSet)_variableSets[variableSetName];
                if (vSet != null)
                {
                    int index = productCuts.Count - 1;
                    for (int nCounter = vSet.SetSize; nCounter > 0;  nCounter -= 3)
                    {
                        prodCut = (CSimulationProductCut)productCuts[index--];
                        if (prodCut.Name.Equals(productCutName))
                        {
                            vSet.SetValues[nCounter - 1] = prodCut.EcpOffsetValue;
                            vSet.SetValues[nCounter - 2] = prodCut.SibotValue;
                            vSet.SetValues[nCounter - 3] = prodCut.SitopValue;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a cut's ECP and copies it into the set named by the column name plus "ECP". An
        /// unknown cut name does nothing.
        /// </summary>
        public void UpdateProductECPValue(String productCutName, double productCutValue)
        {
            CSimulationProductCut prodCut = null;

            prodCut = _crudeColumn.GetProductCut(productCutName);
            if (prodCut != null)
            {
                prodCut.EcpValue = productCutValue;
                UpdateVariableSetFromECPData(productCutName, _crudeColumn.Name + "ECP");
            }
        }

        /// <summary>
        /// After the change, SI values go to the set named by the column name plus "SI" until
        /// CreateSIFactors has run. From then on the whole SiFactors array is rebuilt instead, and
        /// the named set is left as it was.
        /// </summary>
        public void UpdateProductECPOFFSETValue(String productCutName, double productCutValue)
        {
            CSimulationProductCut prodCut = null;

            prodCut = _crudeColumn.GetProductCut(productCutName);
            if (prodCut != null)
            {
                prodCut.EcpOffsetValue = productCutValue;
                if (_siFactors.SetValues == null)
                    UpdateVariableSetFromSIData(productCutName, _crudeColumn.Name + "SI");
                else
                    UpdateSIFactorData();
            }
        }

        /// <summary>
        /// Same write-back rule as UpdateProductECPOFFSETValue, applied to the SITOP value.
        /// </summary>
        public void UpdateProductSITOPValue(String productCutName, double productCutValue)
        {
            CSimulationProductCut prodCut = null;

            prodCut = _crudeColumn.GetProductCut(productCutName);
            if (prodCut != null)
            {
                prodCut.SitopValue = productCutValue;
                if (_siFactors.SetValues == null)
                    UpdateVariableSetFromSIData(productCutName, _crudeColumn.Name + "SI");
                else
                    UpdateSIFactorData();
            }
        }

        /// <summary>
        /// Same write-back rule as UpdateProductECPOFFSETValue, applied to the SIBOT value.
        /// </summary>
        public void UpdateProductSIBOTValue(String productCutName, double productCutValue)
        {
            CSimulationProductCut prodCut = null;

            prodCut = _crudeColumn.GetProductCut(productCutName);
            if (prodCut != null)
            {
                prodCut.SibotValue = productCutValue;
                if (_siFactors.SetValues == null)
                    UpdateVariableSetFromSIData(productCutName, _crudeColumn.Name + "SI");
                else
                    UpdateSIFactorData();
            }
        }
    }

    /// <summary>
    /// Holds a column's feeds, product cuts and pure products. Lookups are by name with
    /// String.Equals, which is case-sensitive, and return the first match.
    /// </summary>
    public class CSimulationCrudeColumn : ISimulationCrudeColumn
    {
        private String _name;
        private String _feedSource;
        /// <summary>
        /// Holds the same CSimulationData objects as _feeds so a property grid can list them.
        /// AddFeed and RemoveFeed keep the two lists in step.
        /// </summary>
        private CSimulationDataCollection _mixerFeeds;
        private ArrayList _feeds;
        private ArrayList _productCuts;
        private ArrayList _pureProducts;
        /// <summary>
        /// NumPureProds and NumProdCuts are stored counts, not derived from the lists.
        /// UpdateYieldDataFromVariableSet reads both, and CreateSIFactors reads NumPureProds.
        /// </summary>
        private int _numPureProds;
        private int _numProdCuts;

        public CSimulationCrudeColumn()
        {
            _name = null;
            _feeds = new ArrayList();
            _productCuts = new ArrayList();
            _pureProducts = new ArrayList();
            _mixerFeeds = new CSimulationDataCollection();
        }

        public CSimulationCrudeColumn(String name)
        {
            _name = name;
            _feeds = new ArrayList();
            _productCuts = new ArrayList();
            _pureProducts = new ArrayList();
            _mixerFeeds = new CSimulationDataCollection();
        }

		/// <summary>
		/// ReadOnly and Category only affect how a property grid shows the value; code can still
		/// assign Name.
		/// </summary>
		[DescriptionAttribute("Name of the crude column.")]
		[CategoryAttribute("Crude Column")]
		[ReadOnly(true)]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

		[DescriptionAttribute("Name of the feed source.")]
		[CategoryAttribute("Feed Info")]
		[ReadOnly(true)]
        public String FeedSource
        {
            get { return _feedSource; }
            set { _feedSource = value; }
        }

		/// <summary>
		/// Assigning a new list replaces _feeds only; MixerFeeds keeps its previous entries.
		/// </summary>
		[Browsable(false)]
        public ArrayList Feeds
        {
            get { return _feeds; }
            set { _feeds = value; }
        }

		/// <summary>
		/// Has no setter, so the collection object lasts as long as the column. AddFeed and
		/// RemoveFeed change its contents.
		/// </summary>
		[DescriptionAttribute("List of feeds that compose the feed source.")]
		[CategoryAttribute("Feed Info")]
		public CSimulationDataCollection MixerFeeds
		{
		    get { return _mixerFeeds; }
		}

		/// <summary>
		/// Order matters here: the component maps variable-set positions onto this list, with ECP
		/// and SI data lined up with its end.
		/// </summary>
		[Browsable(false)]
        public ArrayList ProductCuts
        {
            get { return _productCuts; }
            set { _productCuts = value; }
        }

		/// <summary>
		/// In the component's yield, SPG and property sets, pure products come first, in this
		/// list's order.
		/// </summary>
		[Browsable(false)]
        public ArrayList PureProducts
        {
            get { return _pureProducts; }
            set { _pureProducts = value; }
        }

		[Browsable(false)]
        public int NumPureProds
        {
            get { return _numPureProds; }
            set { _numPureProds = value; }
        }

		[Browsable(false)]
        public int NumProdCuts
        {
            get { return _numProdCuts; }
            set { _numProdCuts = value; }
        }

        /// <summary>
        /// Returns 0 rather than throwing when Feeds has been set to null.
        /// </summary>
        public int GetFeedCount()
        {
            int feedCount = 0;
            
            if (_feeds != null)
                feedCount = _feeds.Count;
            
            return feedCount;
        }

        /// <summary>
        /// Returns null, not an empty array, when there are no feeds.
        /// </summary>
        public String[] GetFeedNames()
        {
            String[] feedNames = null;

            if (_feeds.Count > 0)
            {
                feedNames = new String[_feeds.Count];
                int i = 0;
                foreach (CSimulationData feedData in _feeds)
                    feedNames[i++] = feedData.Name;
            }

            return feedNames;
        }

        /// <summary>
        /// A duplicate name is ignored. A new feed starts at 0.0, and the same object goes into
        /// both feed lists.
        /// </summary>
        public void AddFeed(String feedName)
        {
            if (GetFeed(feedName) == null)
            {
                CSimulationData feedData = new CSimulationData(feedName, 0.0);
                _feeds.Add(feedData);
				_mixerFeeds.Add(feedData);
            }
        }

        /// <summary>
        /// Only the name is checked for duplicates, so a different object with an existing name is
        /// dropped.
        /// </summary>
        public void AddFeed(CSimulationData feedData)
        {
            if (GetFeed(feedData.Name) == null)
            {
				_feeds.Add(feedData);
				_mixerFeeds.Add(feedData);
            }
        }

        public void RemoveFeed(String feedName)
        {
            CSimulationData feedData = GetFeed(feedName);
            if (feedData != null)
            {
                _feeds.Remove(feedData);
                _mixerFeeds.Remove(feedData);
            }
        }

        /// <summary>
        /// Updates the first feed with that name; the GetFeed check only decides whether the loop
        /// runs.
        /// </summary>
        public void UpdateFeedValue(String feedName, double feedValue)
        {
            if (GetFeed(feedName) != null)
            {
                foreach (CSimulationData feedData in _feeds)
                {
                    if (feedData.Name.Equals(feedName))
                    {
                        feedData.DataValue = feedValue;
                        break;
                    }
                }
            }
        }

        private CSimulationData GetFeed(String feedName)
        {
            CSimulationData feedData = null;

            foreach (CSimulationData data in _feeds)
            {
                if (data.Name.Equals(feedName))
                {
                    feedData = data;
                    break;
                }
            }

            return feedData;
        }

        /// <summary>
        /// Returns NaN for an unknown name, so callers must test the result with Double.IsNaN
        /// rather than ==.
        /// </summary>
        public double GetFeedValue(String feedName)
        {
            double feedValue = Double.NaN;

            foreach (CSimulationData data in _feeds)
            {
                if (data.Name.Equals(feedName))
                {
                    feedValue = data.DataValue;
                    break;
                }
            }

            return feedValue;
        }

        /// <summary>
        /// Duplicates are checked by name, and a new cut starts with every value at 0.0.
        /// </summary>
        public void AddProductCut(String productCutName)
        {
            if (GetProductCut(productCutName) == null)
            {
                CSimulationProductCut prodCutData = new CSimulationProductCut(productCutName);
                _productCuts.Add(prodCutData);
            }
        }

        /// <summary>
        /// ArrayList.Contains uses Equals, which this class does not override, so this checks for
        /// the same object rather than the same name.
        /// </summary>
        public void AddProductCut(CSimulationProductCut productCutData)
        {
            if (!_productCuts.Contains(productCutData))
				_productCuts.Add(productCutData);
        }

        /// <summary>
        /// Removes only the first match. The break right after Remove leaves the loop before the
        /// enumerator advances, which would otherwise throw because the list has changed.
        /// </summary>
        public void RemoveProductCut(String productCutName)
        {
            foreach (CSimulationProductCut prodCutData in _productCuts)
            {
                if (prodCutData.Name.Equals(productCutName))
                {
                    _productCuts.Remove(prodCutData);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown name, and the component's UpdateProduct... methods rely on
        /// that to ignore names they cannot find.
        /// </summary>
        public CSimulationProductCut GetProductCut(String productCutName)
        {
            CSimulationProductCut prodCutData = null;

            foreach (CSimulationProductCut prod in _productCuts)
            {
                if (prod.Name.Equals(productCutName))
                {
                    prodCutData = prod;
                    break;
                }
            }

            return prodCutData;
        }

        public void AddPureProduct(String pureProductName)
        {
            if (GetPureProduct(pureProductName) == null)
            {
                CSimulationPureProduct pureProdData = new CSimulationPureProduct(pureProductName);
                _pureProducts.Add(pureProdData);
            }
        }

        /// <summary>
        /// Checks for the same object, like the matching AddProductCut overload.
        /// </summary>
        public void AddPureProduct(CSimulationPureProduct pureProductData)
        {
            if (!_pureProducts.Contains(pureProductData))
                _pureProducts.Add(pureProductData);
        }

        /// <summary>
        /// Removes the first match and breaks at once, like RemoveProductCut.
        /// </summary>
        public void RemovePureProduct(String pureProductName)
        {
            foreach (CSimulationPureProduct pureProdData in _pureProducts)
            {
                if (pureProdData.Name.Equals(pureProductName))
                {
                    _pureProducts.Remove(pureProdData);
                    break;
                }
            }
        }

        public CSimulationPureProduct GetPureProduct(String pureProductName)
        {
            CSimulationPureProduct pureProdData = null;

            foreach (CSimulationPureProduct prod in _pureProducts)
            {
                if (prod.Name.Equals(pureProductName))
                {
                    pureProdData = prod;
                    break;
                }
            }

            return pureProdData;
        }
    }

	/// <summary>
	/// A named double that is also a PropertyDescriptor, so a collection of these can show each
	/// value as its own property-grid row. The base constructor receives the name and no
	/// attributes.
	/// </summary>
	[TypeConverter(typeof(CSimulationDataConverter))]
    public class CSimulationData : PropertyDescriptor, ISimulationData
    {
        private String _name;
        private double _dataValue;

        public CSimulationData(String name) : base(name, null)
        {
            _name = name;
            _dataValue = 0.0;
        }

        public CSimulationData(String name, double dataValue) : base(name, null)
        {
            _name = name;
            _dataValue = dataValue;
        }
        
		/// <summary>
		/// Browsable(false) hides Name and DataValue when this object itself is shown in a grid.
		/// </summary>
		[Browsable(false)]	
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

		[Browsable(false)]	
        public double DataValue
        {
            get { return _dataValue; }
            set { _dataValue = value; }
        }

		/// <summary>
		/// The row label in the grid, taken from _name.
		/// </summary>
		public override string DisplayName
		{
			get { return this.Name; }
		}

		public override string Description
		{
		    // Name and value joined by a comma, with the value in "N4" format: name "F1" with
		    // value 12.5 gives "F1,12.5000" under a culture that uses a dot as the decimal
		    // separator.
		    get { return this.Name + "," + this.DataValue.ToString("N4"); }
		}

		public override bool CanResetValue(object component)
		{
		    return true;
		}

		public override Type ComponentType
		{
		    // ComponentType and PropertyType both report this class itself.
		    get { return this.GetType(); }
		}

		/// <summary>
		/// Returns the descriptor itself rather than a number, so the row's value is this object,
		/// and the converter named in its TypeConverter attribute decides how it is shown.
		/// </summary>
		public override object GetValue(object component)
		{
		    return this;
		}

		public override bool IsReadOnly
		{
		    get { return false; }
		}

		public override Type PropertyType
		{
		    get { return this.GetType(); }
		}

		public override void ResetValue(object component)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
		    return true;
		}

		/// <summary>
		/// Unboxes with a direct cast, so value must be a boxed double; an int or a string throws
		/// InvalidCastException.
		/// </summary>
		public override void SetValue(object component, object value)
		{
		    this.DataValue = (double)value;
		}
	}

	/// <summary>
	/// A typed list of CSimulationData that describes itself through ICustomTypeDescriptor, so a
	/// property grid shows its items as properties instead of the collection's own members.
	/// </summary>
	[TypeConverter(typeof(CSimulationDataCollectionConverter))]
	public class CSimulationDataCollection : CollectionBase, ICustomTypeDescriptor
    {

		/// <summary>
		/// No duplicate check here; CSimulationCrudeColumn.AddFeed does that before calling.
		/// </summary>
		public void Add(CSimulationData simData)
		{
			List.Add(simData);
		}

		public void Remove(CSimulationData simData)
		{
			List.Remove(simData);
		}

		public CSimulationData this[int index] 
		{
			get  
			{
				return((CSimulationData) List[index]);
			} 
		}
	
		/// <summary>
		/// These members pass true for noCustomTypeDesc, so TypeDescriptor answers from the type's
		/// metadata instead of calling back into this ICustomTypeDescriptor, which would recurse.
		/// </summary>
		public String GetClassName()
		{
		    return TypeDescriptor.GetClassName(this, true);
		}

		public AttributeCollection GetAttributes()
		{
		    return TypeDescriptor.GetAttributes(this, true);
		}

		public String GetComponentName()
		{
		    return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
		    return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
		    return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
		    return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
		    return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
		    return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
		    return TypeDescriptor.GetEvents(this, true);
		}

		/// <summary>
		/// Every descriptor returned by GetProperties belongs to this collection, so the grid
		/// passes this object back into GetValue and SetValue.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
		    return this;
		}

		/// <summary>
		/// The attribute filter is ignored, and every item is returned.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
		    return this.GetProperties();
		}

		/// <summary>
		/// Builds a new descriptor collection from the items on each call, one row per item in list
		/// order; an empty collection gives no rows.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
		    PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

		    foreach(PropertyDescriptor pd in this.List) 
		    {
		        pdc.Add(pd);
		    }

		    return pdc;
		}
	}

    /// <summary>
    /// Per-cut values that CSimulationComponent writes: yield, SPG, ECP, SI top and bottom, ECP
    /// offset and named property values. Every number starts at 0.0.
    /// </summary>
    public class CSimulationProductCut : ISimulationProductCut
    {
        private String _name;
        private double _yieldValue;
        private double _spgValue;
        private double _ecpValue;
        private double _ecpValueLo;
        private double _ecpValueUp;
        private double _sitopValue;
        private double _sibotValue;
        private double _ecpOffsetValue;
        private double _ecpOffsetValueLo;
        private double _ecpOffsetValueUp;
        /// <summary>
        /// Maps a property name to its CSimulationData, one entry per name.
        /// </summary>
        private Hashtable _propertyValues;

        public CSimulationProductCut()
        {
            _name = null;
            _propertyValues = new Hashtable();
            _yieldValue = 0.0;
            _spgValue = 0.0;
            _ecpValue = 0.0;
            _ecpValueLo = 0.0;
            _ecpValueUp = 0.0;
            _sitopValue = 0.0;
            _sibotValue = 0.0;
            _ecpOffsetValue = 0.0;
            _ecpOffsetValueLo = 0.0;
            _ecpOffsetValueUp = 0.0;
        }

        public CSimulationProductCut(String name)
        {
            _name = name;
            _propertyValues = new Hashtable();
            _yieldValue = 0.0;
            _spgValue = 0.0;
            _ecpValue = 0.0;
            _ecpValueLo = 0.0;
            _ecpValueUp = 0.0;
            _sitopValue = 0.0;
            _sibotValue = 0.0;
            _ecpOffsetValue = 0.0;
            _ecpOffsetValueLo = 0.0;
            _ecpOffsetValueUp = 0.0;
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public double YieldValue
        {
            get { return _yieldValue; }
            set { _yieldValue = value; }
        }

        public double SpgValue
        {
            get { return _spgValue; }
            set { _spgValue = value; }
        }

        public double EcpValue
        {
            get { return _ecpValue; }
            set { _ecpValue = value; }
        }

        public double EcpValueLo
        {
            get { return _ecpValueLo; }
            set { _ecpValueLo = value; }
        }

        public double EcpValueUp
        {
            get { return _ecpValueUp; }
            set { _ecpValueUp = value; }
        }

        public double SitopValue
        {
            get { return _sitopValue; }
            set { _sitopValue = value; }
        }

        public double SibotValue
        {
            get { return _sibotValue; }
            set { _sibotValue = value; }
        }

        public double EcpOffsetValue
        {
            get { return _ecpOffsetValue; }
            set { _ecpOffsetValue = value; }
        }

        public double EcpOffsetValueLo
        {
            get { return _ecpOffsetValueLo; }
            set { _ecpOffsetValueLo = value; }
        }

        public double EcpOffsetValueUp
        {
            get { return _ecpOffsetValueUp; }
            set { _ecpOffsetValueUp = value; }
        }

        public Hashtable PropertyValues
        {
            get { return _propertyValues; }
        }

        /// <summary>
        /// Ignores a name that is already present and keeps the old value; UpdatePropertyValue
        /// changes it.
        /// </summary>
        public void AddPropertyValue(String propertyName, double propertyValue)
        {
            CSimulationData propertyData = null;

            if (!_propertyValues.Contains(propertyName))
            {
                propertyData = new CSimulationData(propertyName, propertyValue);
                _propertyValues.Add(propertyName, propertyData);
            }
        }

        public void RemovePropertyValue(String propertyName)
        {
            if (_propertyValues.Contains(propertyName))
                _propertyValues.Remove(propertyName);
        }

        /// <summary>
        /// Ignores a name that is not yet present, which is why the component checks GetProperty
        /// first and falls back to AddPropertyValue.
        /// </summary>
        public void UpdatePropertyValue(String propertyName, double propertyValue)
        {
            if (_propertyValues.Contains(propertyName))
            {
                CSimulationData propertyData = (CSimulationData)_propertyValues[propertyName];
                propertyData.DataValue = propertyValue;
            }
        }

        /// <summary>
        /// Returns NaN when the name is absent, so callers test with Double.IsNaN.
        /// </summary>
        public double GetPropertyValue(String propertyName)
        {
            double value = Double.NaN;

            if (_propertyValues.Contains(propertyName))
            {
                CSimulationData propertyData = (CSimulationData)_propertyValues[propertyName];
                value = propertyData.DataValue;
            }

            return value;
        }

        /// <summary>
        /// Returns the stored CSimulationData itself, so changing its DataValue changes this cut's
        /// value.
        /// </summary>
        public CSimulationData GetProperty(String propertyName)
        {
            CSimulationData propertyData = null;

            if (_propertyValues.Contains(propertyName))
                propertyData = (CSimulationData)_propertyValues[propertyName];

            return propertyData;
        }
    }

    /// <summary>
    /// Like CSimulationProductCut but with only yield, SPG and named property values; the same add,
    /// update and lookup rules apply.
    /// </summary>
    public class CSimulationPureProduct : ISimulationPureProduct
    {
        private String _name;
        private double _yieldValue;
        private double _spgValue;
        private Hashtable _propertyValues;

        public CSimulationPureProduct()
        {
            _name = null;
            _propertyValues = new Hashtable();
            _yieldValue = 0.0;
            _spgValue = 0.0;
        }

        public CSimulationPureProduct(String name)
        {
            _name = name;
            _propertyValues = new Hashtable();
            _yieldValue = 0.0;
            _spgValue = 0.0;
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public double YieldValue
        {
            get { return _yieldValue; }
            set { _yieldValue = value; }
        }

        public double SpgValue
        {
            get { return _spgValue; }
            set { _spgValue = value; }
        }

        public Hashtable PropertyValues
        {
            get { return _propertyValues; }
        }

        /// <summary>
        /// Keeps the first value when the name already exists.
        /// </summary>
        public void AddPropertyValue(String propertyName, double propertyValue)
        {
            CSimulationData propertyData = null;

            if (!_propertyValues.Contains(propertyName))
            {
                propertyData = new CSimulationData(propertyName, propertyValue);
                _propertyValues.Add(propertyName, propertyData);
            }
        }

        public void RemovePropertyValue(String propertyName)
        {
            if (_propertyValues.Contains(propertyName))
                _propertyValues.Remove(propertyName);
        }

        /// <summary>
        /// Does nothing when the name is missing.
        /// </summary>
        public void UpdatePropertyValue(String propertyName, double propertyValue)
        {
            if (_propertyValues.Contains(propertyName))
            {
                CSimulationData propertyData = (CSimulationData)_propertyValues[propertyName];
                propertyData.DataValue = propertyValue;
            }
        }

        /// <summary>
        /// Returns NaN when the name is absent.
        /// </summary>
        public double GetPropertyValue(String propertyName)
        {
            double value = Double.NaN;

            if (_propertyValues.Contains(propertyName))
            {
                CSimulationData propertyData = (CSimulationData)_propertyValues[propertyName];
                value = propertyData.DataValue;
            }

            return value;
        }

        public CSimulationData GetProperty(String propertyName)
        {
            CSimulationData propertyData = null;

            if (_propertyValues.Contains(propertyName))
                propertyData = (CSimulationData)_propertyValues[propertyName];

            return propertyData;
        }
    }

    /// <summary>
    /// A named array of doubles plus an integer handle. SetSize and SetValues are separate fields,
    /// and the component's loops use SetSize as the count, so when both are assigned through
    /// properties SetSize must not exceed SetValues.Length.
    /// </summary>
    public class CSimulationVariableSet
    {
        private String _name;
        private int _setHandle;
        private int _setSize;
        private double[] _setValues;

        public CSimulationVariableSet()
        {
            _name = null;
            _setHandle = 0;
            _setSize = 0;
            _setValues = null;
        }

        /// <summary>
        /// The only constructor that allocates the array; its values start at zero.
        /// </summary>
        public CSimulationVariableSet(String name, int setHandle, int setSize)
        {
            _name = name;
            _setHandle = setHandle;
            _setSize = setSize;
            _setValues = new double[setSize];
        }

        /// <summary>
        /// Leaves SetValues null, so the Update...FromVariableSet methods skip this set until
        /// values are assigned.
        /// </summary>
        public CSimulationVariableSet(String name)
        {
            _name = name;
            _setHandle = 0;
            _setSize = 0;
            _setValues = null;
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int SetHandle
        {
            get { return _setHandle; }
            set { _setHandle = value; }
        }

        public int SetSize
        {
            get { return _setSize; }
            set { _setSize = value; }
        }

        public double[] SetValues
        {
            get { return _setValues; }
            set { _setValues = value; }
        }
    }

    /// <summary>
    /// A splitter unit with one feed and a list of product streams, shown as a tree.
    /// </summary>
    public class CSplitter : CSCDBase
    {
        private const String FeedSourceTreeLabel = "Feed Source";
        private const String ProductStreamsTreeLabel = "Product Streams";
        private const int LabelOrderFeedSource = 0;
        private const int LabelOrderProductStream = 1;
        private const int NumTreeLabels = 2;

        private CFeed feed;
        private ArrayList productStreams;
        private bool bExternal;

        public CSplitter()
        {
            this.feed = new CFeed();
            this.productStreams = new ArrayList();
            this.bExternal = false;
        }

        public CFeed Feed
        {
            get { return this.feed; }
            set { this.feed = value; }
        }

        public ArrayList ProductStreams
        {
            get { return this.productStreams; }
        }

        public bool ExternalProd
        {
            get { return this.bExternal; }
            set { this.bExternal = value; }
        }

        /// <summary>
        /// Builds a node labelled with Name and tagged with this splitter, then adds one child per
        /// label order: the feed-source branch first, then the product-stream branch. Each node's
        /// Tag holds the model object behind it.
        /// </summary>
        public override TreeNode CreateTreeNode()
        {
            TreeNode splitterNode = new TreeNode(this.Name);
            splitterNode.Tag = this;

            // An excluded splitter gets the exclude icon for both normal and selected states;
            // otherwise the tree's default image is used.
            if (ConfigState == SCDConfigExcluded)
            {
                splitterNode.ImageIndex = IconExclude;
                splitterNode.SelectedImageIndex = IconExclude;
            }

            // The loop index picks each branch through the LabelOrder constants, so the values of
            // those constants set the order of the children.
            for (int i = 0; i < NumTreeLabels; i++)
            {
                TreeNode treeNode = null;
                TreeNode productNode = null;

                switch (i)
                {
                    case LabelOrderFeedSource:
                        treeNode = new TreeNode(FeedSourceTreeLabel);
                        treeNode.Tag = this.Feed;
                        treeNode.Nodes.Add(this.Feed.CreateFeedTreeNode(1));
                        break;
                    case LabelOrderProductStream:
                        // The label carries the count, so three streams give "Product Streams
                        // (3)", and each stream adds its own subtree.
                        treeNode = new TreeNode("Product Streams (" + ProductStreams.Count.ToString() + ")");
                        treeNode.Tag = this.ProductStreams;

                        foreach (CProductStream productStream in this.ProductStreams)
                        {
                            treeNode.Nodes.Add(productStream.CreateTreeNode());
                        }
                        break;
                }

                if (productNode != null) treeNode.Nodes.Add(productNode);
                if (treeNode != null) splitterNode.Nodes.Add(treeNode);
            }

            return splitterNode;
        }
    }

    /// <summary>
    /// A named double shown as a tree node.
    /// </summary>
    public class CVariable : CSCDBase
    {
        private double varValue;

        public CVariable()
        {
        }

        public double VarValue
        {
            get { return this.varValue; }
            set { this.varValue = value; }
        }

        /// <summary>
        /// The node's text is the name and its Tag is a text form of the value, with a single child
        /// node showing the value.
        /// </summary>
        public TreeNode CreateVariableTreeNode()
        {
            TreeNode variableNode = new TreeNode(this.Name);

            // Double.Equals treats NaN as equal to NaN, unlike ==, so this branch does catch a
            // value that is NaN.
            if (this.VarValue.Equals(Double.NaN))
                variableNode.Tag = "No value defined";
            else
                variableNode.Tag = this.VarValue.ToString();

            // The child node always shows the raw value, printing "NaN" when no value is defined.
            TreeNode dataNode = new TreeNode(this.VarValue.ToString());
            variableNode.Nodes.Add(dataNode);

            return variableNode;
        }
    }
}
