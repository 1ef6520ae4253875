/*
 * Builds crude-column simulation items from a component description and then runs them through a
 * wrapper that owns the model: each pass creates named variable sets, synchronizes them, pushes
 * input values, solves, reads outputs back and copies the results into the item. LoadSCDSimulation
 * reads two component options into instance state (the specific-gravity property name and the SI
 * exposure flag), and every later pass reads that state, so it should run before the passes for
 * the options to take effect. Variable set names are the column name followed by a suffix, and
 * each creation step does nothing when the item already holds a set of that name. Every step
 * returns an integer where zero means success; the passes stop at the first nonzero code and
 * return it, skipping all later steps. Progress is reported as status strings through a status
 * object whose event passes the string as the sender.
 */
using System;
using System.Collections;
using SCDVisualization.SCDModel;

namespace SCDVisualization.SCDAccess
{
    /// <summary>
    /// Holds one wrapper and one status object for its whole life, plus the two option values read
    /// by LoadSCDSimulation; the passes take a CSimulationComponent per call, so one instance can
    /// run several items that share the same option values.
    /// </summary>
    public class CSCDSimulationProcess
    {
        /// <summary>
        /// Set name suffixes appended to the column name, for example column "CDU" with "ECP" gives
        /// the set name "CDUECP", which is the key used with GetVariableSet.
        /// </summary>
        public const string VariableSetName_Yield = "Yield";
        public const string VariableSetName_ProdCutStreams = "ProdCutStreams";
        /// <summary>
        /// Option names are compared with Equals, so the match is exact and case sensitive.
        /// </summary>
        private const string SPGROptionName = "SPGRPROPID";
        public const string VariableSetName_ECP = "ECP";
        private const string EXPOSESIOptionName = "EXPOSESEPINDXPARAMS";
        public const string VariableSetName_FeedFlows = "FeedFlows";
        public const string VariableSetName_ChargeStream = "ChargeStream";
        public const string VariableSetName_SI = "SI";
        /// <summary>
        /// Half-width added to and subtracted from the rounded ECP value to give the lower and
        /// upper ECP limits of a product cut.
        /// </summary>
        private const int EcpValueRange = 200;
        /// <summary>
        /// ECP values are rounded to the nearest multiple of this before the range is applied.
        /// </summary>
        private const double EcpValueRound = 100.0;
        /// <summary>
        /// Becomes true only when the exposure option reads "YES" in any letter case; nothing in
        /// this class sets it back to false, so once set it stays set for this instance.
        /// </summary>
        private bool _isSIExposed;
        private CSCDWrapper _scdAccess;
        private CSCDStatus _scdStatus;
        /// <summary>
        /// Used as both a property name and a set name suffix; keeps this value when the component
        /// has no SPGR option.
        /// </summary>
        private string _spgPropertyName = "SPGR";

        #region Constructors
        //Constructor
        public CSCDSimulationProcess(CSCDWrapper scdAccess)
        {
            // The wrapper is kept as given and used by every model call below.
            _scdAccess = scdAccess;
            // A fresh status object per process, so listeners must subscribe through ScdStatus on
            // this instance to see its messages.
            _scdStatus = new CSCDStatus();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method loads the SCD simulation component data from teh SCD particular component selected by the user.
        /// </summary>
        /// <param name="scdComponent">particular SCD component selected by the user </param>
        /// <returns> a list of simulation object components</returns>
        public System.Collections.ArrayList LoadSCDSimulation(CSCDComponent scdComponent)
        {
            ArrayList simulationList = null;
            _scdStatus.UpdateStatus(CSCDStatus.Status_LoadSimulationData);
            // Counts matched options so the loop can stop once both have been found; a duplicated
            // option also counts, which can end the loop before the other option is seen.
            int optionsFound = 0;
            if (scdComponent != null)
            {
                // The option scan runs before the null check below, so a null component leaves
                // both option fields unchanged.
                foreach (COption tempOption in scdComponent.Options)
                {
                    if (tempOption.Name.Equals(SPGROptionName))
                    {
                        _spgPropertyName = tempOption.OptionValue;
                        optionsFound++;
                        // Stops scanning once two matches are counted, otherwise moves on without
                        // testing this option against the second name.
                        if (optionsFound == 2)
                            break;
                        continue;
                    }
                    if (tempOption.Name.Equals(EXPOSESIOptionName))
                    {
                        // ToUpper makes the test case insensitive, so "yes" and "Yes" both turn SI
                        // exposure on; any other value leaves the flag as it was.
                        if (tempOption.OptionValue.ToUpper().Equals("YES")) _isSIExposed = true;
                        optionsFound++;
                        if (optionsFound == 2) break;
                    }
                }
            }

            // A null component yields a null list, not an empty one, after resetting the status to
            // Ready.
            if (scdComponent == null)
            {
                _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);
                return simulationList;
            }
            // One simulation component is added to this list per crude column, in the order the
            // columns appear in the component.
            simulationList = new ArrayList();
            CSimulationCrudeColumn newCrudeColumnItem = null;
            CSimulationData newFeedItem = null;
            CSimulationProductCut newProdCutItem = null;
            CSimulationPureProduct newPureProdItem = null;
            
            //Populate the simulation with the crude columns
            foreach (CCrudeColumn tempCrudeColumn in scdComponent.CrudeColumns)
            {
                // Fresh column object per crude column; feeds, cuts and pure products are added to
                // it below and it is then wrapped in a CSimulationComponent.
                newCrudeColumnItem = new CSimulationCrudeColumn(tempCrudeColumn.Name);
                newCrudeColumnItem.NumPureProds = tempCrudeColumn.NumPureComp;
                newCrudeColumnItem.NumProdCuts = tempCrudeColumn.NumProdDraw;
                //Populate the crude column with the crude charge feeds
                foreach (CCrudeFeed tempCrudeFeed in tempCrudeColumn.CrudeFeeds)
                {
                    // Overwritten on every crude feed, so a column with several crude feeds keeps
                    // the name of the last one as its feed source; CreateFeedFlowVariableSet later
                    // uses this name.
                    newCrudeColumnItem.FeedSource = tempCrudeFeed.Name;
                    // A crude feed with no mixer feeds becomes a single feed carrying its own
                    // estimated flow; otherwise each mixer feed is added separately.
                    if (tempCrudeFeed.MixerFeeds == null || tempCrudeFeed.MixerFeeds.Count == 0)
                    {
                        newFeedItem = new CSimulationData(tempCrudeFeed.Name, tempCrudeFeed.EstFeedFlow);
                        if(newFeedItem != null)
                            newCrudeColumnItem.AddFeed(newFeedItem);
                    }
                    else
                    {
                        foreach(CFeed  tempFeed in tempCrudeFeed.MixerFeeds)
                        {
                            // Mixer feeds are created by name only; the flow is filled in from the
                            // matching charge feed below.
                            newFeedItem = new CSimulationData(tempFeed.Name);
                            // Linear search by exact name; the first matching charge feed gives
                            // the flow, and if none matches the feed keeps the value set by the
                            // one-argument constructor.
                            foreach(CChargeFeed chargeFeed in scdComponent.Feeds)
                            {
                                if(chargeFeed.Name.Equals(newFeedItem.Name))
                                {
                                    newFeedItem.DataValue = chargeFeed.EstFeedFlow;
                                    break;
                                }
                            }
                            if (newFeedItem != null)
                                newCrudeColumnItem.AddFeed(newFeedItem);
                        }
                    }
                }
                
                //Populate the crude column with the product cuts
                foreach (CProductCut tempProdCutItem in tempCrudeColumn.ProductCuts)
                {
                    newProdCutItem = new CSimulationProductCut();
                    newProdCutItem.Name = tempProdCutItem.Name;
                    newProdCutItem.EcpValue = tempProdCutItem.EcpValue;
                    // Limits come from the rounded ECP, e.g. 365 gives Math.Round(3.65)=4, so
                    // 400-200=200 and 400+200=600; Math.Round rounds halves to even, so 250 gives
                    // 2 and limits 0 and 400.
                    newProdCutItem.EcpValueLo = GetEcpLowerLimit(tempProdCutItem.EcpValue);
                    newProdCutItem.EcpValueUp = GetEcpUpperLimit(tempProdCutItem.EcpValue);
                    // SI top and bottom and the ECP offset with its limits are copied unchanged
                    // from the component's product cut.
                    newProdCutItem.SitopValue = tempProdCutItem.SiTop;
                    newProdCutItem.SibotValue = tempProdCutItem.SiBottom;
                    newProdCutItem.EcpOffsetValue = tempProdCutItem.EcpOffset;
                    newProdCutItem.EcpOffsetValueLo = tempProdCutItem.EcpOffsetLo;
                    newProdCutItem.EcpOffsetValueUp = tempProdCutItem.EcpOffsetUp;
                    if (newProdCutItem != null)
                        newCrudeColumnItem.AddProductCut(newProdCutItem);
                }

                //Populate the crude column with the pure products
                foreach(CPureProduct tempPureProdItem in tempCrudeColumn.PureProducts)
                {
                    newPureProdItem = new CSimulationPureProduct();
                    newPureProdItem.Name = tempPureProdItem.Name;
                    if (newPureProdItem != null)
                        newCrudeColumnItem.AddPureProduct(newPureProdItem);
                }

                if (newCrudeColumnItem != null)
                {
                    // The column is wrapped so variable sets can be attached to it; the wrapper is
                    // what the passes receive.
                    CSimulationComponent simulationItem = new CSimulationComponent();
                    simulationItem.CrudeColumn = newCrudeColumnItem;
                    //Populate the simulation component with the variable sets
                    LoadVariableSets(scdComponent, simulationItem);
                    simulationList.Add(simulationItem);
                }
            }
            _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);
            return simulationList;
        }

        /// <summary>
        /// Attaches copies of the component's input sets first and then its output sets, taking any
        /// set whose name begins with the column name, for example "CDUECP" for column "CDU".
        /// </summary>
        private void LoadVariableSets(CSCDComponent scdComponent, CSimulationComponent simulationItem)
        {
            foreach(CVariableSet scdVariableSet in scdComponent.InputSets)
            {
                // Prefix match with StartsWith, which is case sensitive under the current culture;
                // a set named after another column that begins with the same text is also
                // attached.
                if(scdVariableSet.Name.StartsWith(simulationItem.CrudeColumn.Name))
                {
                    simulationItem.AddVariableSet(CreateVariableSet(scdVariableSet));
                }
            }
            foreach(CVariableSet scdVariableSet in scdComponent.OutputSets)
            {
                if (scdVariableSet.Name.StartsWith(simulationItem.CrudeColumn.Name))
                {
                    simulationItem.AddVariableSet(CreateVariableSet(scdVariableSet));
                }
            }
        }

        /// <summary>
        /// Copies name, handle and size only; values are filled later by the retrieve steps.
        /// </summary>
        private CSimulationVariableSet CreateVariableSet(CVariableSet currentVariableSet)
        {
            return new CSimulationVariableSet
                       {Name = currentVariableSet.Name, SetHandle = currentVariableSet.SetHandle, SetSize = currentVariableSet.SetSize};
        }

        /// <summary>
        /// Rounds the ECP to the nearest hundred and subtracts the range; the int cast is applied
        /// to the rounded quotient before multiplying by 100.
        /// </summary>
        private int GetEcpLowerLimit(double ecpValue)
        {
            return (int)Math.Round(ecpValue/EcpValueRound)*100 - EcpValueRange;
        }

        /// <summary>
        /// Same rounding as the lower limit with the range added, so the two limits are always 400
        /// apart.
        /// </summary>
        private int GetEcpUpperLimit(double ecpValue)
        {
            return (int)Math.Round(ecpValue/EcpValueRound)*100 + EcpValueRange;
        }


        /// <summary>
        /// This method creates all the variable sets of a crude column
        /// </summary>
        /// <param name="scdSimulationItem">particular simulation object component selected by the user </param>
        /// <returns></returns>
        public int FirstPass(CSimulationComponent scdSimulationItem)
        {
            // Full first run: create every set the column needs, synchronize, read current input
            // values from the model, push them, solve, read outputs and copy them into the item;
            // SubsequentPass and EOPass assume the sets created here already exist.
            try
            {
                int errorCode = 0;
                //Create variable sets
                errorCode = CreateFeedFlowVariableSet(scdSimulationItem);
                if (errorCode != 0)
                    return errorCode;

                errorCode = CreateYieldVariableSet(scdSimulationItem);
                if (errorCode != 0)
                    return errorCode;

                errorCode = CreateECPVariableSet(scdSimulationItem);
                if (errorCode != 0)
                    return errorCode;

                // With SI exposed, SI factors travel as a variable set; otherwise the item builds
                // its own SI factor data, which is sent later through UpdateSIFactors.
                if (_isSIExposed)
                {
                    errorCode = CreateSIVariableSet(scdSimulationItem);
                    if (errorCode != 0)
                        return errorCode;
                }
                else
                {
                    scdSimulationItem.CreateSIFactors();
                }

                errorCode = CreateChargeStreamVariableSet(scdSimulationItem);
                if (errorCode != 0)
                    return errorCode;

                // The specific-gravity set is created first; if the property list also contains
                // this name, the loop below finds the set already present and returns zero.
                errorCode = CreatePropertyVariableSet(_spgPropertyName, scdSimulationItem);
                if (errorCode != 0)
                    return errorCode;

                // Every listed property gets an output set holding one value per pure product and
                // product cut of the column.
                if(scdSimulationItem.Properties.Count > 0)
                {
                    foreach (string propertyName in scdSimulationItem.Properties)
                    {
                        errorCode = CreatePropertyVariableSet(propertyName, scdSimulationItem);
                        if (errorCode != 0)
                            return errorCode;
                    }
                }

                // One output set per product cut, named column name plus cut name.
                if (scdSimulationItem.CrudeColumn.ProductCuts.Count > 0)
                {
                    foreach (CSimulationProductCut tempProductCut in scdSimulationItem.CrudeColumn.ProductCuts)
                    {
                        errorCode = CreateProdCutStreamVariableSet(scdSimulationItem, tempProductCut);
                        if (errorCode != 0)
                            return errorCode;
                    }
                }

                //Synchronize Variable Sets
                errorCode = SynchronizeVariables();
                // Synchronization runs after all sets are created and before any values are read
                // or pushed, so the model knows every set before values move.
                if (errorCode != 0)
                    return errorCode;
                
                //Retrieve input variable sets
                errorCode = RetrieveInputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP));
                if (errorCode != 0)
                    return errorCode;

                // Input sets are read from the model before being pushed, so on this first pass
                // the item holds the model's current values and the push below sends those back.
                errorCode = RetrieveInputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows));
                if (errorCode != 0)
                    return errorCode;

                if (_isSIExposed)
                {
                    // The SI set is only read when it was created above; otherwise GetVariableSet
                    // is not asked for it.
                    errorCode = RetrieveInputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI));
                    if (errorCode != 0)
                        return errorCode;
                }

                //Push variable sets
                errorCode = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP));
                if (errorCode != 0)
                    return errorCode;

                // Pushes use the set handle and the values held in SetValues; a set missing from
                // the item comes back null and its push is skipped with a zero result.
                errorCode = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows));
                if (errorCode != 0)
                    return errorCode;

                if (_isSIExposed)
                {
                    errorCode = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI));
                    if (errorCode != 0)
                        return errorCode;
                }
                else
                {
                    // Without an SI set the item refreshes its SI factor data and the factors are
                    // written straight to the column, still before solving.
                    scdSimulationItem.UpdateSIFactorData();
                    errorCode = UpdateSIFactors(scdSimulationItem);
                    if (errorCode != 0)
                        return errorCode;
                }

                //Solve
                errorCode = Solve();
                if (errorCode != 0)
                    return errorCode;

                //Retrieve output variable sets
                errorCode = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield));
                if (errorCode != 0)
                    return errorCode;

                errorCode = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ChargeStream));
                if (errorCode != 0)
                    return errorCode;

                errorCode = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + _spgPropertyName));
                if (errorCode != 0)
                    return errorCode;

                if (scdSimulationItem.Properties.Count > 0)
                {
                    foreach (string propertyName in scdSimulationItem.Properties)
                    {
                        errorCode = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + propertyName));
                        if (errorCode != 0)
                            return errorCode;
                        // Property data is copied into the item right after its set is read, so a
                        // failure on a later property leaves earlier ones updated.
                        scdSimulationItem.UpdatePropertyDataFromVariableSet(propertyName);
                    }
                }

                if (scdSimulationItem.CrudeColumn.ProductCuts.Count > 0)
                {
                    foreach (CSimulationProductCut tempProductCut in scdSimulationItem.CrudeColumn.ProductCuts)
                    {
                        errorCode = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + tempProductCut.Name));
                        if (errorCode != 0)
                            return errorCode;
                    }
                }

                #region Update Data
                // Copies the retrieved set values into the item's ECP, feed, yield and
                // specific-gravity data, and SI data only when SI is exposed; product cut and
                // charge stream sets are read above but not copied here.
                _scdStatus.UpdateStatus(CSCDStatus.Status_UpdateSimulationData);
                scdSimulationItem.UpdateECPDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP);
                scdSimulationItem.UpdateFeedFlowDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows);
                scdSimulationItem.UpdateYieldDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield);
                scdSimulationItem.UpdateSPGDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + _spgPropertyName);
                if (_isSIExposed)
                {
                    scdSimulationItem.UpdateSIDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI);
                }
                #endregion
                _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);
                
                // Reaching this line means every step returned zero, so the pass returns zero.
                return errorCode;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Re-run after the first pass: only property sets are created, because the property list
        /// may have grown, then the existing sets are synchronized, pushed with whatever SetValues
        /// they hold, solved directly and read back; input sets are not retrieved from the model
        /// first.
        /// </summary>
        public int SubsequentPass(CSimulationComponent scdSimulationItem)
        {
            try
            {
                // Properties already holding a set are skipped, so only newly added properties get
                // a new output set.
                if (scdSimulationItem.Properties.Count > 0)
                {
                    foreach (string propertyName in scdSimulationItem.Properties)
                    {
                        int errorCode = CreatePropertyVariableSet(propertyName, scdSimulationItem);
                        if (errorCode != 0)
                            return errorCode;
                    }
                }
                
                //Synchronize Variable Sets
                int error = SynchronizeVariables();
                if (error != 0)
                    return error;

                //Push variable sets
                error = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP));
                if (error != 0)
                    return error;

                // Sets missing from the item, for example when FirstPass has not run, make
                // GetVariableSet return null and the push is skipped with a zero result.
                error = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows));
                if (error != 0)
                    return error;

                if (_isSIExposed)
                {
                    error = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI));
                    if (error != 0)
                        return error;
                }
                else
                {
                    // Same SI handling as in FirstPass: factor data is refreshed and written to
                    // the column when SI is not exposed as a set.
                    scdSimulationItem.UpdateSIFactorData();
                    error = UpdateSIFactors(scdSimulationItem);
                    if (error != 0)
                        return error;
                }

                //Solve
                error = Solve();
                if (error != 0)
                    return error;

                //Retrieve output variable sets
                error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield));
                if (error != 0)
                    return error;

                // Output sets are read in the same order as in FirstPass; a missing set is skipped
                // and counts as success.
                error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ChargeStream));
                if (error != 0)
                    return error;

                error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + _spgPropertyName));
                if (error != 0)
                    return error;

                if (scdSimulationItem.Properties.Count > 0)
                {
                    foreach (string propertyName in scdSimulationItem.Properties)
                    {
                        error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + propertyName));
                        if (error != 0)
                            return error;
                        scdSimulationItem.UpdatePropertyDataFromVariableSet(propertyName);
                    }
                }

                if (scdSimulationItem.CrudeColumn.ProductCuts.Count > 0)
                {
                    foreach (CSimulationProductCut tempProductCut in scdSimulationItem.CrudeColumn.ProductCuts)
                    {
                        error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + tempProductCut.Name));
                        if (error != 0)
                            return error;
                    }
                }

                #region Update Data
                // The same result copy as in FirstPass; it runs only when every earlier step
                // returned zero.
                _scdStatus.UpdateStatus(CSCDStatus.Status_UpdateSimulationData);
                scdSimulationItem.UpdateECPDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP);
                scdSimulationItem.UpdateFeedFlowDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows);
                scdSimulationItem.UpdateYieldDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield);
                scdSimulationItem.UpdateSPGDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + _spgPropertyName);
                if (_isSIExposed)
                {
                    scdSimulationItem.UpdateSIDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI);
                }
                #endregion
                _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);

                // Zero here, since every earlier nonzero code has already been returned.
                return error;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same sequence as SubsequentPass except that the model is solved with the open-equation
        /// call in EOSolve instead of the direct solve.
        /// </summary>
        public int EOPass(CSimulationComponent scdSimulationItem)
        {
            try
            {
                if (scdSimulationItem.Properties.Count > 0)
                {
                    foreach (string propertyName in scdSimulationItem.Properties)
                    {
                        int errorCode = CreatePropertyVariableSet(propertyName, scdSimulationItem);
                        if (errorCode != 0)
                            return errorCode;
                    }
                }

                //Synchronize Variable Sets
                int error = SynchronizeVariables();
                if (error != 0)
                    return error;

                //Push variable sets
                error = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP));
                if (error != 0)
                    return error;

                error = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows));
                if (error != 0)
                    return error;

                // SI values go either as a set or as factors written to the column, as in the
                // other passes.
                if (_isSIExposed)
                {
                    error = PushVariableSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI));
                    if (error != 0)
                        return error;
                }
                else
                {
                    scdSimulationItem.UpdateSIFactorData();
                    error = UpdateSIFactors(scdSimulationItem);
                    if (error != 0)
                        return error;
                }

                //Solve
                error = EOSolve();
                // A nonzero result from the open-equation solve ends the pass before any output is
                // read or copied.
                if (error != 0)
                    return error;

                //Retrieve output variable sets
                error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield));
                // After the solve the outputs are read and copied exactly as in SubsequentPass.
                if (error != 0)
                    return error;

                error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ChargeStream));
                if (error != 0)
                    return error;

                error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + _spgPropertyName));
                if (error != 0)
                    return error;

                if (scdSimulationItem.Properties.Count > 0)
                {
                    foreach (string propertyName in scdSimulationItem.Properties)
                    {
                        error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + propertyName));
                        if (error != 0)
                            return error;
                        scdSimulationItem.UpdatePropertyDataFromVariableSet(propertyName);
                    }
                }

                if (scdSimulationItem.CrudeColumn.ProductCuts.Count > 0)
                {
                    foreach (CSimulationProductCut tempProductCut in scdSimulationItem.CrudeColumn.ProductCuts)
                    {
                        error = RetrieveOutputVarSet(scdSimulationItem.GetVariableSet(scdSimulationItem.CrudeColumn.Name + tempProductCut.Name));
                        if (error != 0)
                            return error;
                    }
                }

                #region Update Data
                // Result copy is the same as in the other passes.
                _scdStatus.UpdateStatus(CSCDStatus.Status_UpdateSimulationData);
                scdSimulationItem.UpdateECPDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP);
                scdSimulationItem.UpdateFeedFlowDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows);
                scdSimulationItem.UpdateYieldDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield);
                scdSimulationItem.UpdateSPGDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + _spgPropertyName);
                if (_isSIExposed)
                {
                    scdSimulationItem.UpdateSIDataFromVariableSet(scdSimulationItem.CrudeColumn.Name + VariableSetName_SI);
                }
                #endregion
                _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);

                return error;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method creates a Feed Flow variable set of a particular crude column
        /// </summary>
        /// <param name="scdSimulationItem">particular crude column for which a feed flow variable set is to be created</param>
        /// <returns></returns>
        private int CreateFeedFlowVariableSet(CSimulationComponent scdSimulationItem)
        {
            // Returns zero when the set already exists or one of the two creation paths succeeds,
            // and 1 when neither path can even start.
            int errorCode = 0;
            int setHandle = 0;
            int setSize = 0;
            string varSetName = null;
            string varName = null;

            _scdStatus.UpdateStatus(CSCDStatus.Status_CreateVariableSetFeedFlows);

            varSetName = scdSimulationItem.CrudeColumn.Name + VariableSetName_FeedFlows;
            // An existing set of this name, for example one attached by LoadVariableSets, is kept
            // and nothing is created.
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                // First path: a set over the mixer feeds of the column's feed source, with handle
                // and size given by the wrapper.
                if (_scdAccess.CreateMixerFeedInputVarSet(varSetName, scdSimulationItem.CrudeColumn.FeedSource,
                                                      out setHandle, out setSize) == 0)
                {
                    CSimulationVariableSet feedFlowSet = new CSimulationVariableSet(varSetName, setHandle, setSize);
                    scdSimulationItem.AddVariableSet(feedFlowSet);
                }
                else if (_scdAccess.GetCrudeColFeedVarName(scdSimulationItem.CrudeColumn.Name, out varName) == 0)
                {
                    // Second path, taken when the mixer set cannot be created and the column has a
                    // single feed variable name: an input set of exactly one variable.
                    string[] setVariableNames = new string[1];
                    setVariableNames[0] = varName;
                    errorCode = _scdAccess.CreateInputVariableSet(varSetName, 1, setVariableNames, ref setHandle);

                    if (errorCode == 0)
                    {
                        // Size is fixed at 1 to match the one-name array passed above; a nonzero
                        // code from CreateInputVariableSet is returned and nothing is added.
                        CSimulationVariableSet feedFlowSet = new CSimulationVariableSet(varSetName, setHandle, 1);
                        scdSimulationItem.AddVariableSet(feedFlowSet);
                    }
                }
                else
                {
                    // Neither the mixer set nor the column feed variable name was available.
                    errorCode = 1;
                }
            }
            return errorCode;
        }


        /// <summary>
        /// This method creates an ECP variable set of the crude column
        /// </summary>
        /// <param name="scdSimulationItem">the crude column for which an ECP variable set is to be created</param>
        /// <returns></returns>
        private int CreateECPVariableSet(CSimulationComponent scdSimulationItem)
        {
            int errorCode = 0;
            int setHandle = 0;
            int setSize = 0;
            string varSetName = null;

            _scdStatus.UpdateStatus(CSCDStatus.Status_CreateVariableSetECP);

            varSetName = scdSimulationItem.CrudeColumn.Name + VariableSetName_ECP;
            // Skips creation when an ECP set for this column already exists, so later calls only
            // return zero.
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                // Handle and size come from the wrapper; the size is whatever it reports for the
                // column's ECP inputs.
                if (_scdAccess.CreateColumnECPInputVarSet(varSetName, scdSimulationItem.CrudeColumn.Name, out setHandle, out setSize) == 0)
                {
                    CSimulationVariableSet ecpSet = new CSimulationVariableSet(varSetName, setHandle, setSize);
                    scdSimulationItem.AddVariableSet(ecpSet);
                }
                else
                {
                    // Any nonzero wrapper code becomes 1, so the caller sees 1 rather than the
                    // wrapper's own code.
                    errorCode = 1;
                }
            }
            return errorCode;
        }

        /// <summary>
        /// This method creates a Yield variable set of the crude column
        /// </summary>
        /// <param name="scdSimulationItem">the crude column for which a Yield variable set is to be created</param>
        /// <returns></returns>
        private int CreateYieldVariableSet(CSimulationComponent scdSimulationItem)
        {
            int errorCode = 0;
            int setHandle = 0;
            int setSize = 0;
            string varSetName = null;

            _scdStatus.UpdateStatus(CSCDStatus.Status_CreateVariableSetYields);

            varSetName = scdSimulationItem.CrudeColumn.Name + VariableSetName_Yield;
            // Yield is an output set; its values are only read after a solve.
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                // The wrapper chooses the set size from the column's flows; a nonzero code is
                // reported as 1.
                if (_scdAccess.CreateColumnFlowsOutputVarSet(varSetName, scdSimulationItem.CrudeColumn.Name, out setHandle, out setSize) == 0)
                {
                    CSimulationVariableSet yieldSet = new CSimulationVariableSet(varSetName, setHandle, setSize);
                    scdSimulationItem.AddVariableSet(yieldSet);
                }
                else
                {
                    errorCode = 1;
                }
            }
            return errorCode;
        }

        /// <summary>
        /// Creates the charge stream output set the same way as the yield set: skip when present,
        /// otherwise create, add, or return 1 on failure.
        /// </summary>
        private int CreateChargeStreamVariableSet(CSimulationComponent scdSimulationItem)
        {
            int errorCode = 0;
            int setHandle = 0;
            int setSize = 0;
            string varSetName = null;

            _scdStatus.UpdateStatus(CSCDStatus.Status_CreateVariableSetYields);

            varSetName = scdSimulationItem.CrudeColumn.Name + VariableSetName_ChargeStream;
            // Name is column name plus "ChargeStream", the same key FirstPass and the other passes
            // use to read it.
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                if (_scdAccess.CreateColumnChargeStreamOutputVarSet(varSetName, scdSimulationItem.CrudeColumn.Name, out setHandle, out setSize) == 0)
                {
                    CSimulationVariableSet yieldSet = new CSimulationVariableSet(varSetName, setHandle, setSize);
                    scdSimulationItem.AddVariableSet(yieldSet);
                }
                else
                {
                    errorCode = 1;
                }
            }
            return errorCode;
        }

        /// <summary>
        /// This method creates an output variable set of the particular product cut of the crude column
        /// </summary>
        /// <param name="scdSimulationItem">the crude column for which a prod cut stream variable set is to be created</param>
        /// <param name="productCut">The product cut for which the output variable set is to be created</param>
        /// <returns></returns>
        private int CreateProdCutStreamVariableSet(CSimulationComponent scdSimulationItem, CSimulationProductCut productCut)
        {
            int errorCode = 0;
            int setHandle = 0;
            int setSize = 0;
            string varSetName = null;

            _scdStatus.UpdateStatus(CSCDStatus.Status_CreateVariableSetOutput);

            // Keyed by column name plus cut name, while the wrapper is given the cut name alone.
            varSetName = scdSimulationItem.CrudeColumn.Name + productCut.Name;
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                // Nonzero wrapper codes are reported as 1 and nothing is added to the item.
                if (_scdAccess.CreateProdCutStreamOutputVarSet(varSetName, productCut.Name, out setHandle, out setSize) == 0)
                {
                    CSimulationVariableSet productCutSet = new CSimulationVariableSet(varSetName, setHandle, setSize);
                    scdSimulationItem.AddVariableSet(productCutSet);
                }
                else
                {
                    errorCode = 1;
                }
            }
            return errorCode;
        }

        /// <summary>
        /// This method creates the variable set of a one of the properties for the Crude Column
        /// </summary>
        /// <param name="propertyName">The name of the properties of the crude column</param>
        /// <param name="scdSimulationItem">The simulation item</param>
        /// <returns></returns>
        private int CreatePropertyVariableSet(string propertyName, CSimulationComponent scdSimulationItem)
        {
            // Starts at 1 but is always overwritten: zero when the set exists, otherwise the
            // wrapper's code from creating the set.
            int errorCode = 1;
            int varCount = 0;
            int setHandle = 0;
            string varSetName = null;
            string varName = null;
            string colName = null;
            string[] varNameArray = null;

            _scdStatus.UpdateStatus("Creating Variable Set - " + propertyName + "...");

            //Set the Column Name
            colName = scdSimulationItem.CrudeColumn.Name;
            //Set the Variable Set name
            varSetName = colName + propertyName;

            //Check if variable set already exists in the simulation item, if so return
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                //Create new variable set first and then add it to the existing variable sets
                //Count of prod cut streams and pure products
                int numVariables = scdSimulationItem.CrudeColumn.ProductCuts.Count + scdSimulationItem.CrudeColumn.PureProducts.Count;
                // One slot per pure product and product cut, e.g. 2 pure products and 3 cuts give
                // 5 names, indices 0-1 for pure products and 2-4 for cuts.
                varNameArray = new string[numVariables];
                // Pure products fill the array first and product cuts follow, so the value order
                // in the set follows that same order.
                foreach (CSimulationPureProduct tempPureProduct in scdSimulationItem.CrudeColumn.PureProducts)
                {
                    // The same lookup serves pure products and cuts: the wrapper's variable name
                    // for this column, stream and property.
                    if (_scdAccess.GetCrudeColProdCutPropVarName(colName, tempPureProduct.Name, propertyName, out varName) == 0)
                    {
                        varNameArray[varCount] = varName;
                    }
                    else
                    {
                        // When the wrapper has no name, the stream name with the property appended
                        // is used, e.g. cut "NAPHTHA" and "SPGR" give "NAPHTHASPGR".
                        varNameArray[varCount] = tempPureProduct.Name + propertyName;
                    }
                    varCount++;
                }

                //Then add prod cut streams
                foreach (CSimulationProductCut tempProdCut in scdSimulationItem.CrudeColumn.ProductCuts)
                {
                    // Cuts use the same lookup and fallback as pure products, continuing from the
                    // index where they stopped.
                    if (_scdAccess.GetCrudeColProdCutPropVarName(colName, tempProdCut.Name, propertyName, out varName) == 0)
                    {
                        varNameArray[varCount] = varName;
                    }
                    else
                    {
                        varNameArray[varCount] = tempProdCut.Name + propertyName;
                    }
                    varCount++;
                }

                // The size passed matches the array length, so every slot is filled by the two
                // loops.
                errorCode = _scdAccess.CreateOutputVariableSet(varSetName, numVariables, varNameArray, ref setHandle);
                if (errorCode == 0)
                {
                    CSimulationVariableSet propertyVarSet = new CSimulationVariableSet(varSetName, setHandle, numVariables);
                    // Clears any entry under this name before adding, so the item holds one set
                    // per name.
                    scdSimulationItem.RemoveVariableSet(varSetName);
                    scdSimulationItem.AddVariableSet(propertyVarSet);
                }
            }
            else
            {
                // An existing set counts as success with no model call.
                errorCode = 0;
            }

            return errorCode;
        }

        /// <summary>
        /// This method creates an SI variable set of the crude column
        /// </summary>
        /// <param name="scdSimulationItem">the crude column for which an SI variable set is to be created</param>
        /// <returns></returns>
        private int CreateSIVariableSet(CSimulationComponent scdSimulationItem)
        {
            int errorCode = 0;
            int setHandle = 0;
            int setSize = 0;
            string varSetName = null;

            _scdStatus.UpdateStatus(CSCDStatus.Status_CreateVariableSetSI);

            varSetName = scdSimulationItem.CrudeColumn.Name + VariableSetName_SI;
            // Only reached when SI is exposed; skips creation when the set is already present.
            if (scdSimulationItem.GetVariableSet(varSetName) == null)
            {
                // The wrapper sizes the set from the column's SI factors; a nonzero code is
                // reported as 1.
                if (_scdAccess.CreateColumnSIFactorInputVarSet(varSetName, scdSimulationItem.CrudeColumn.Name, out setHandle, out setSize) == 0)
                {
                    CSimulationVariableSet siSet = new CSimulationVariableSet(varSetName, setHandle, setSize);
                    scdSimulationItem.AddVariableSet(siSet);
                }
                else
                {
                    errorCode = 1;
                }
            }
            return errorCode;
        }

        /// <summary>
        /// Writes the item's SI factors straight to the column, using the size and values held in
        /// its SiFactors; the passes call it right after UpdateSIFactorData so the values are
        /// current.
        /// </summary>
        private int UpdateSIFactors(CSimulationComponent scdSimulationItem)
        {
            int errorCode = _scdAccess.UpdateColumnSIFactorsSet(scdSimulationItem.CrudeColumn.Name, scdSimulationItem.SiFactors.SetSize,
                                                  scdSimulationItem.SiFactors.SetValues);
            return errorCode;
        }

        /// <summary>
        /// This method synchronizes the variable sets with the model
        /// </summary>
        /// <returns></returns>
        private int SynchronizeVariables()
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_SynchronizeVariableSet);

            // Returns the wrapper's code unchanged; the passes treat any nonzero value as failure.
            errorCode = _scdAccess.SynchronizeVariableSets();

            return errorCode;
        }

        private int Solve()
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_Solve);

            // Direct solve used by FirstPass and SubsequentPass; its code is returned unchanged.
            errorCode = _scdAccess.SolveModelDirect();

            return errorCode;
        }

        private int EOSolve()
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_Solve);

            // Open-equation solve used only by EOPass, with the same status message as the direct
            // solve.
            errorCode = _scdAccess.SolveModelOpenEquation();

            return errorCode;
        }

        /// <summary>
        /// This method is to retrieve the variable set values
        /// </summary>
        /// <param name="variableSet">the variable set to be retrieved</param>
        /// <returns></returns>
        private int RetrieveInputVarSet(CSimulationVariableSet variableSet)
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_RetrieveInputVariableSet);
            // A null set is skipped and counts as success, so a missing input set does not stop a
            // pass.
            if (variableSet != null)
            {
                double[] setValues = null;
                // Lookup is by set name; SetValues is replaced only on success, so a failed read
                // keeps the previous values.
                errorCode = _scdAccess.RetrieveInputVariableSetValues(variableSet.Name, out setValues);
                if (errorCode == 0)
                {
                    variableSet.SetValues = setValues;
                }
            }
            return errorCode;
        }

        private int RetrieveOutputVarSet(CSimulationVariableSet variableSet)
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_RetrieveOutputVariableSet);
            // Same null handling as the input read: a missing output set returns zero.
            if (variableSet != null)
            {
                double[] setValues = null;
                // Reads by name, unlike the push which uses the handle; on failure the earlier
                // SetValues stay in place.
                errorCode = _scdAccess.RetrieveOutputVariableSetValues(variableSet.Name, out setValues);
                if (errorCode == 0)
                {
                    variableSet.SetValues = setValues;
                }
            }
            return errorCode;
        }

        private int PushVariableSet(CSimulationVariableSet variableSet)
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_PushVariableSet);
            // A null set is skipped with a zero result.
            if (variableSet != null)
            {
                // Sends the values currently held in SetValues; whatever has been placed there
                // since the last read is what the model receives.
                errorCode = _scdAccess.PushVariableSetValues(variableSet.SetHandle, variableSet.SetValues);
            }
            return errorCode;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Exposes the property name from the options, or the default when none was given; the
        /// passes use it as the specific-gravity set suffix.
        /// </summary>
        public string SpgPropertyName
        {
            get { return _spgPropertyName; }
        }

        /// <summary>
        /// Status returns to Ready even when matrix generation fails; the wrapper's code is passed
        /// back to the caller.
        /// </summary>
        public int GenerateMatrix()
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_GenerateMatrix);
            int errorCode = _scdAccess.GenerateXLPMatrix();
            _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);
            return errorCode;
        }

        /// <summary>
        /// Asks the wrapper for a temperature curve of one product cut at 100 evenly spaced
        /// fractions; tempData is passed through to the wrapper and not allocated here, so the
        /// caller supplies it.
        /// </summary>
        public int GetTemperatureData(string productCutName, ref double[] tempData)
        {
            // Fixed count of 100 points, the same count passed to the wrapper below.
            double[] ecpData = new double[100];
            _scdStatus.UpdateStatus(CSCDStatus.Status_ChartData);
            for (int dataCount = 0; dataCount < 100; dataCount++)
            {
                // Fractions run from 0.01 at index 0 to 1.00 at index 99 in steps of 0.01.
                ecpData[dataCount] = (dataCount + 1)/100.0;
            }
            // The cut is given by name only, with no column name.
            int errorCode = _scdAccess.GetTempCurveByCutName(productCutName, 100, ecpData, tempData);
            // Ready is set only on success; on failure the status stays at the chart data message.
            if (errorCode == 0)
            {
                _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);
            }
            return errorCode;
        }

        /// <summary>
        /// Forwards to the wrapper and returns its code, with no status updates.
        /// </summary>
        public int SyncSimulationToModel()
        { 
          return _scdAccess.XUpdateConfigInitialData();
        }

        #endregion
        #region Accessors
        /// <summary>
        /// Listeners subscribe to UpdateSCDStatus on this object to receive every status message
        /// raised by this process.
        /// </summary>
        public CSCDStatus ScdStatus
        {
            get { return _scdStatus; }
        }
        #endregion
    }

    /// <summary>
    /// Holds the fixed status messages and raises them through one event; most messages are used by
    /// the process class above, and property set creation builds its message at run time.
    /// </summary>
    public class CSCDStatus
    {
        public const string Status_Ready = "Ready";
        public const string Status_GenerateMatrix = "Generating Matrix...";

        public const string Status_CreateVariableSetFeedFlows = "Creating Variable Set - Feed Flows...";
        public const string Status_CreateVariableSetECP = "Creating Variable Set - ECP...";
        public const string Status_CreateVariableSetYields = "Creating Variable Set - Yields...";
        public const string Status_CreateVariableSetSI = "Creating Variable Set - SI Factors...";
        public const string Status_CreateVariableSetOutput = "Creating Output Variable Set...";
        public const string Status_Solve = "Solving...";
        public const string Status_SynchronizeVariableSet = "Synchronizing Variable Sets...";

        public const string Status_PushVariableSet = "Pushing Input Variable Sets...";
        public const string Status_RetrieveInputVariableSet = "Retrieving Input Variable Set...";
        public const string Status_RetrieveOutputVariableSet = "Retrieving Output Variable Set...";

        public const string Status_LoadSimulationData = "Loading simulation data from SCD component";
        public const string Status_UpdateSimulationData = "Updating data...";

        public const string Status_RestoreSCDFile = "Restoring SCD file...";

        public const string Status_LoadOptions = "Loading Options...";
        public const string Status_LoadProperties = "Loading Properties...";
        public const string Status_LoadMicroCuts = "Loading MicroCuts...";
        public const string Status_LoadAssays = "Loading Assays...";
        public const string Status_LoadChargeFeeds = "Loading Charge Feeds...";
        public const string Status_LoadBlenders = "Loading Blenders...";
        public const string Status_LoadCrudeColumns = "Loading Crude Columns...";
        public const string Status_LoadSplitters = "Loading Splitters...";
        public const string Status_LoadVariableSets = "Loading Variable Sets...";

        public const string Status_SaveConfiguration = "Saving Configuration...";
        public const string Status_SaveMicrocutData = "Saving Microcut Data...";

        public const string Status_Add = "Adding...";
        public const string Status_Edit = "Editing...";

        public const string Status_ChartData = "Getting Chart Data...";

        /// <summary>
        /// Raised with the status string as the sender, so handlers read the message by casting
        /// sender to string.
        /// </summary>
        public event EventHandler UpdateSCDStatus;
        public CSCDStatus()
        {

        }

        /// <summary>
        /// Does nothing when no handler is attached, so the process runs the same with or without
        /// listeners.
        /// </summary>
        public void UpdateStatus(string status)
        {
            if (UpdateSCDStatus != null)
            {
                // EventArgs.Empty carries no data; the message text travels only in the sender
                // argument.
                UpdateSCDStatus(status, EventArgs.Empty);
            }
        }
    }
   
}
