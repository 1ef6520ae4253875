/*
 * Holds the in-memory model of one SCD file, opened through a CSCDWrapper, and drives two helpers
 * that share that wrapper: a component process that restores, saves and edits the file, and a
 * simulation process that runs the passes and builds the matrix. AddSCDView must come before
 * OpenFile, because OpenFile pushes crude column and property names straight to the view. After a
 * file is open, the Update* and Reset methods change a simulation component and then call Solve,
 * which reruns a pass and refreshes the grid from the columns that UpdateGrid last selected. The
 * chart methods pair the first microcut slate's FVT or MidBP values with variable-set or assay
 * values. Status events from both processes are forwarded through UpdateModelStatus, and Close
 * resets the state so another file can be opened.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using SCDVisualization.SCDAccess;

namespace SCDVisualization.SCDModel {

	public class CSCDModel : ISCDModel {

		/// <summary>
		/// Raised by UpdateStatus whenever either process's ScdStatus fires UpdateSCDStatus,
		/// passing on the original sender and arguments.
		/// </summary>
		public event System.EventHandler UpdateModelStatus;

		private static CSCDModel  _single;
        /// <summary>
        /// Set after the first successful GenerateMatrix so later calls skip the work; only Close
        /// clears it.
        /// </summary>
        private bool _isMatrixGenerated;
        private string _fileName;
        /// <summary>
        /// Becomes true only after RestoreSCDFile succeeds in OpenFile; every save method does
        /// nothing and returns 0 while it is false.
        /// </summary>
        private bool _isFileOpen;
		private string _scdDir;
		private string _scdFile;

        /// <summary>
        /// Both processes are built on this same wrapper in InitializeModel; Close replaces it so
        /// the next open starts from a new wrapper.
        /// </summary>
        protected CSCDWrapper _scdAccess;
		private CSCDComponent _scdComponent;
		private CSCDComponentProcess _scdComponentProcess;
		private CSCDSimulationProcess _scdSimulationProcess;
		/// <summary>
		/// CSimulationComponent objects from LoadSCDSimulation; most methods find one here by
		/// comparing its CrudeColumn.Name with a given name.
		/// </summary>
		private ArrayList _scdSimulationComponents;
		/// <summary>
		/// Crude columns currently shown in the grid, in the order UpdateGrid received their names;
		/// Solve and EOSolve hand the whole list to the view.
		/// </summary>
		private ArrayList _selectedCrudeColumns;

		/// <summary>
		/// Stays null until AddSCDView is called; OpenFile, Solve, EOSolve and UpdateGrid call it
		/// directly, so a view must be attached first.
		/// </summary>
		private ISCDView _scdView;

        public string FileName {
            get {
                return _fileName;
            }
            set {
                _fileName = value;
            }
        }

        public bool IsFileOpen {
            get {
                return _isFileOpen;
            }
        }

		public string ScdDir {
			get {
                return _scdDir;
			}
			set {
				_scdDir = value;
			}
		}

		public string ScdFile {
			get {
                return _scdFile;
			}
			set {
				_scdFile = value;
			}
		}

		public CSCDComponent ScdComponent {
			get {
				return _scdComponent;
			}
			set {
				_scdComponent = value;
			}
		}

		public SCDVisualization.SCDAccess.CSCDWrapper ScdWrapper {
			get {
                return _scdAccess;
			}
		}

		public ArrayList ScdSimulationComponents {
			get {
				return _scdSimulationComponents;
			}
		}


		public CSCDModel() {
			// Each new instance overwrites the static _single reference.
			_single                   = this;

            _fileName                 = null;
            _isFileOpen               = false;
			_scdDir                   = null;
			_scdFile                  = null;
			
            _scdAccess                = new CSCDWrapper();
			_scdComponent             = null;
			_scdComponentProcess      = null;
			_scdSimulationProcess     = null;
			_scdSimulationComponents  = null;
			_selectedCrudeColumns     = null;

			_scdView                  = null;

			UpdateModelStatus         = null;
		}

        /// <summary>
        /// Instantiates all the SCD objects in the SCD Object model.
        /// </summary>
        private int InitializeModel(string scdFile) {

            int retValue = 0;
            _fileName                 = scdFile;

            // get scdDir Path
            int endofDir = scdFile.LastIndexOf(Path.DirectorySeparatorChar, scdFile.Length -1);
            // The directory is everything before the last separator, so "data\crude.scd" gives
            // "data"; a path with no separator makes LastIndexOf return -1 and Substring throws
            // ArgumentOutOfRangeException.
            string scdDirectory = scdFile.Substring(0, endofDir);

            // The directory is passed as both path arguments; a nonzero code returns before any
            // process is created, though _fileName has already been set.
            retValue = _scdAccess.XSCDcreate(0, scdDirectory, scdDirectory, null);
            if (retValue != 0)
				return retValue;

            // Both processes are built on the same wrapper, so they work on one shared SCD
            // session.
            _scdComponentProcess     = new CSCDComponentProcess(_scdAccess);
			_scdSimulationProcess    = new CSCDSimulationProcess(_scdAccess);

			_scdComponent            = new CSCDComponent();
			_scdSimulationComponents = new ArrayList();
			_selectedCrudeColumns    = new ArrayList();

			// Handlers are attached to the new process objects, so status from a reopened file is
			// forwarded again.
			_scdComponentProcess.ScdStatus.UpdateSCDStatus  += new System.EventHandler(UpdateStatus);
			_scdSimulationProcess.ScdStatus.UpdateSCDStatus += new System.EventHandler(UpdateStatus);

            return retValue;
        }

        /// <summary>
        /// Instantiates and restores all the SCD objects in the SCD Object model.
        /// </summary>
        public int OpenFile(string scdFile) {

            int retValue = 0;

            // instanitates all the SCD objects
            retValue = this.InitializeModel(scdFile);
            // A failure in InitializeModel stops the open before anything is restored or shown.
            if (retValue != 0)
                return retValue;

            // get Directory Path
            int endofDir = scdFile.LastIndexOf(Path.DirectorySeparatorChar, scdFile.Length -1);
            // The file name is the text after the last separator, so "data\crude.scd" gives
            // "crude.scd".
            string scdFileName = scdFile.Substring(endofDir+1, scdFile.Length-(endofDir+1));
            string scdDirectory = scdFile.Substring(0, endofDir);

            // The restore runs only while no file is open; if one is already open, InitializeModel
            // has still rebuilt the processes and component, but ScdDir and ScdFile keep their
            // earlier values.
            if (!_isFileOpen) {

				retValue = _scdComponentProcess.RestoreSCDFile(scdFile);
	            if (retValue != 0)
		            return retValue;

				ScdDir      = scdDirectory;
			    ScdFile     = scdFileName;

				// change File Open flag
				_isFileOpen = true;
            }

            // This result becomes the return value, but the simulation load and both view updates
            // run whatever it is.
            retValue = _scdComponentProcess.LoadSCDComponent(_scdComponent);
            
            // Replaces the empty list created in InitializeModel.
            _scdSimulationComponents = _scdSimulationProcess.LoadSCDSimulation(_scdComponent);

			// initialize singular Simulation View
			this.UpdateSimulationView(_scdSimulationComponents, ScdComponent.Properties);

            // initialize singular Assays View
            this.UpdateAssaysView(ScdComponent.Assays, ScdComponent.Properties);

            return retValue;
        }

		/// <summary>
		/// Picks a branch by the runtime type of scdObject, and the first matching test wins. The
		/// in-memory list is extended only when the process returns 0, so memory and file stay in
		/// step. A CMicroCut updates no list, and a type that matches no test returns 0 without any
		/// call.
		/// </summary>
		public int Add(CSCDBase scdObject, CSCDBase scdParent) {
			int retValue = 0;

			if (scdObject is CChargeFeed) {
				retValue = _scdComponentProcess.AddFeed((CChargeFeed) scdObject);
				if (retValue == 0) {
					_scdComponent.Feeds.Add(scdObject);
				}
			}
			else if (scdObject is CProperty) {
				retValue = _scdComponentProcess.AddProperty((CProperty) scdObject);
				if (retValue == 0) {
					_scdComponent.Properties.Add(scdObject);
				}
			}
			else if (scdObject is CMCSlate) {
				retValue = _scdComponentProcess.AddMCSlate((CMCSlate) scdObject);
				if (retValue == 0) {
					_scdComponent.MicroCutSlates.Add(scdObject);
				}
			}
			else if (scdObject is CMicroCut) {
				retValue = _scdComponentProcess.AddMicroCut((CMicroCut) scdObject);
				if (retValue == 0) {
				}
			}
			else if (scdObject is CAssay) {
				retValue = _scdComponentProcess.AddAssay((CAssay) scdObject);
				if (retValue == 0) {
					_scdComponent.Assays.Add(scdObject);
				}
			}
			else if (scdObject is CBlender) {
				retValue = _scdComponentProcess.AddBlender((CBlender) scdObject);
				if (retValue == 0) {
					_scdComponent.Blenders.Add(scdObject);
				}
			}
			else if (scdObject is CCrudeColumn) {
				retValue = _scdComponentProcess.AddCrudeColumn((CCrudeColumn) scdObject);
				if (retValue == 0) {
					_scdComponent.CrudeColumns.Add(scdObject);
				}
			}
			else if (scdObject is CSplitter) {
				retValue = _scdComponentProcess.AddSplitter((CSplitter) scdObject);
				if (retValue == 0) {
					_scdComponent.Splitters.Add(scdObject);
				}
			}
			else if (scdObject is CFeed) {
				// scdParent must be a CBlender, or the cast throws InvalidCastException; no
				// in-memory list is updated here.
				retValue = _scdComponentProcess.AddBlenderFeed((CBlender) scdParent, (CFeed) scdObject);
			}
			return retValue;
		}

		/// <summary>
		/// Only forwards the change to the component process and updates no in-memory list; a
		/// CProductStream needs its parent to be a CSplitter. Other types return 0 without any
		/// call.
		/// </summary>
		public int Edit(CSCDBase scdObject, CSCDBase scdParent) {
			int retValue = 0;

			if (scdObject is CChargeFeed) {
				retValue = _scdComponentProcess.EditFeed((CChargeFeed) scdObject);
			}
			else if (scdObject is CProductCut) {
				retValue = _scdComponentProcess.EditProductCut((CProductCut) scdObject);
			}
			else if (scdObject is CProductStream) {
				retValue = _scdComponentProcess.EditSplitter((CSplitter) scdParent, (CProductStream) scdObject);
			}

			return retValue;
		}

		public int Exclude(CSCDBase scdObject) {

			return 0;

		}

        public int Remove(CSCDBase scdObject) {
            return 0;
        }

		/// <summary>
		/// This method will save the opened File
		/// </summary>
		public int SaveFile() {

			// With no file open this returns 0 and writes nothing.
			int   retVal    = 0;
			if (_isFileOpen) {
				retVal = _scdComponentProcess.SaveSCDFile(_fileName);
			}
			return retVal;
		}

		/// <summary>
		/// This method will save the opened File
		/// </summary>
		public int SaveAsFile(string newFileName) {

			int   retVal    = 0;
			if (_isFileOpen) {
				retVal = _scdComponentProcess.SaveSCDFile(newFileName);

				// A successful save under a new path makes that path the current file, so
				// "data\new.scd" sets ScdDir to "data", ScdFile to "new.scd" and _fileName to the
				// full path, and later SaveFile calls write there.
				if (retVal == 0 && !newFileName.Equals(ScdDir + Path.DirectorySeparatorChar + ScdFile)) {

					int endofDir = newFileName.LastIndexOf(Path.DirectorySeparatorChar, newFileName.Length -1);
					ScdFile = newFileName.Substring(endofDir+1, newFileName.Length-(endofDir+1));
					ScdDir  = newFileName.Substring(0, endofDir);
					_fileName = newFileName;
				}
			}
			return retVal;
		}

		/// <summary>
		/// This method will save the opened File
		/// </summary>
		public int SavePrunedFile(string newFileName) {

			int   retVal    = 0;
			if (_isFileOpen) {
				retVal = _scdComponentProcess.SavePrunedSCDFile(newFileName);

				// ScdDir and ScdFile follow the pruned file, but _fileName keeps the old path, so
				// SaveFile still writes to the file that was opened.
				if (retVal == 0 && !newFileName.Equals(ScdDir + Path.DirectorySeparatorChar + ScdFile)) {
					int endofDir = newFileName.LastIndexOf(Path.DirectorySeparatorChar, newFileName.Length -1);
					ScdFile = newFileName.Substring(endofDir+1, newFileName.Length-(endofDir+1));
					ScdDir  = newFileName.Substring(0, endofDir);
				}
			}
			return retVal;
		}

		/// <summary>
		/// This method will save the CrudeModel to an XLP File
		/// </summary>
		public int SaveXLP(string newFileName) {

			int   retVal    = 0;
			if (_isFileOpen) {
				// Writes the XLP output only; none of the file-name fields change.
				retVal = _scdComponentProcess.SaveXLPFile(newFileName);
			}
			return retVal;
		}

		/// <summary>
		/// This method will save the Microcut Slate File
		/// </summary>
		public int SaveMicrocutFile(string[] crudeColumns) {

			int   retVal    = 0;
			if (_isFileOpen) {
				// The names are passed through to the component process unchanged.
				retVal = _scdComponentProcess.SaveMicrocutFile(crudeColumns);
			}
			return retVal;
		}

		/// <summary>
        /// This method will Close the opened SCD File
        /// </summary>
        public int Close() {

            int retValue    = 0;
            // Fields are reset only when CloseSCDFile returns 0; on failure the model keeps its
            // open state. The attached view and the UpdateModelStatus subscribers are kept either
            // way.
            retValue = _scdComponentProcess.CloseSCDFile();

            // re-initialize all the member fields
            if (retValue == 0) {
				_isMatrixGenerated	      = false;
                _fileName                 = null;
                _isFileOpen               = false;
				_scdDir                   = null;
				_scdFile                  = null;
				
                // A new wrapper means the next OpenFile calls XSCDcreate on a fresh object.
                _scdAccess                = new CSCDWrapper();
				_scdComponent             = null;
				_scdComponentProcess      = null;
				_scdSimulationProcess     = null;
				_scdSimulationComponents  = null;
				_selectedCrudeColumns     = null;
            }

            return retValue;
        }	

		public int SetSCDObjectConfigState(CSCDBase scdObject, string treeNodePath, int configState) {

			// Returns the component process's code unchanged.
			int retValue = _scdComponentProcess.SetConfigState(scdObject, treeNodePath, configState);

			return retValue;
		}


		/// <summary>
		/// A scratch CProperty converts each rule id from 0 to BlendRuleMaxID into its string; a
		/// maximum of 3 gives 4 entries, and a maximum of 0 or less gives null.
		/// </summary>
		public string[] GetBlendRules() {

			string[]   blendRules = null;
			CProperty property = new CProperty();
			int maxIndex       = property.BlendRuleMaxID;
			if (maxIndex > 0) {
				blendRules = new String[maxIndex + 1];
				for (int i=0; i < maxIndex +1; i++) {
					property.BlendRule = i;
					blendRules[i]      = property.BlendRuleString;
				}
			}
            property = null;
			return blendRules;

		}

		/// <summary>
		/// Feed type ids run from -1 to FeedTypeMaxID and are stored one slot higher. With
		/// FeedTypeMaxID = 2, maxIndex is 3, the array has 4 slots, and ids -1, 0, 1, 2 fill slots
		/// 0 to 3.
		/// </summary>
		public string[] GetCrudeTypes() {

			string[]   crudeTypes = null;
			CFeed feed	    = new CFeed();
			int maxIndex    = feed.FeedTypeMaxID + 1;
			if (maxIndex > 0) {
				crudeTypes = new String[maxIndex + 1];
				for (int i=-1; i < maxIndex; i++) {
					feed.FeedTypeID = i;
					crudeTypes[i+1] = feed.FeedTypeID2String;
				}
			}
			feed = null;
			return crudeTypes;

		}

		public int GenerateMatrix() {

			int retValue = 0;
            // Before any file is opened the simulation process is null, so this returns 0 without
            // work; a failed build leaves the flag false, so the next call tries again.
            if (!_isMatrixGenerated && _scdSimulationProcess != null) {
                retValue = _scdSimulationProcess.GenerateMatrix();
                if (retValue != 0)
                    return retValue;
                _isMatrixGenerated = true;
            }
			return retValue;
		}

		/// <summary>
		/// This method will Re-Solve the given Crude SCD
		/// </summary>
		public int Solve(string selectedCrudeColumn) {

			int     retValue    = 0;
			// An unknown column name returns 0 with no pass and no grid refresh.
			CSimulationComponent selectedCrude = this.GetSelectedCrudeColumn(selectedCrudeColumn);
			if (selectedCrude != null) {
				retValue = _scdSimulationProcess.SubsequentPass(selectedCrude);
				if (retValue != 0)
					return retValue;

				/// update the datagrid
				_scdView.UpdateGridData(_selectedCrudeColumns);
			}
			return retValue;
		}

		public int EOSolve(string selectedCrudeColumn) {

			int     retValue    = 0;
			CSimulationComponent selectedCrude = this.GetSelectedCrudeColumn(selectedCrudeColumn);
			if (selectedCrude != null) {
				// Same flow as Solve, but it runs EOPass on the column.
				retValue = _scdSimulationProcess.EOPass(selectedCrude);
				if (retValue != 0)
					return retValue;

				/// update the datagrid
				_scdView.UpdateGridData(_selectedCrudeColumns);
			}
			return retValue;
		}

		/// <summary>
		/// Copies the ECP, ECP offset, SI and feed-flow values of one column from the base model
		/// back into its simulation component, rebuilds the matching variable sets, and then solves
		/// again.
		/// </summary>
		public void ResetValues(string selectedCrudeColumn) {
			CSimulationComponent selectedCrudeObj = null;
			CCrudeColumn baseCrudeColumn         = null;
			// The first simulation component with that name is used.
			foreach (CSimulationComponent scdSimComponent in _scdSimulationComponents) {
				if (scdSimComponent.CrudeColumn.Name.Equals(selectedCrudeColumn)) {
					selectedCrudeObj = scdSimComponent;
					break;
				}
			}

			foreach (CCrudeColumn scdCrudeComponent in _scdComponent.CrudeColumns) {
				if (scdCrudeComponent.Name.Equals(selectedCrudeColumn)) {
					baseCrudeColumn = scdCrudeComponent;
					break;
				}
			}
			/// reset ECP and SI Data from the actual SCD model
			if (baseCrudeColumn != null && selectedCrudeObj != null) {

				// reset eCP value and SI values
				foreach (CSimulationProductCut simProductCut in selectedCrudeObj.CrudeColumn.ProductCuts) {
					// Cuts are matched by name; a cut with no base match keeps its values, but its
					// variable sets are still rebuilt below.
					foreach (CProductCut productCut in baseCrudeColumn.ProductCuts) {
						if (productCut.Name.Equals(simProductCut.Name)) {
							simProductCut.EcpValue       = productCut.EcpValue;
							simProductCut.EcpOffsetValue = productCut.EcpOffset;
							simProductCut.SitopValue     = productCut.SiTop;
							simProductCut.SibotValue     = productCut.SiBottom;
							break;
						}
					}
					// Variable sets are keyed by column name plus a suffix, so column "A1" uses
					// "A1ECP" and "A1SI".
					selectedCrudeObj.UpdateVariableSetFromECPData(simProductCut.Name, baseCrudeColumn.Name + "ECP");
					selectedCrudeObj.UpdateVariableSetFromSIData(simProductCut.Name, baseCrudeColumn.Name + "SI");
				}

				// reset feedflows
				CCrudeFeed baseCrudeFeed = baseCrudeColumn.CrudeFeeds.Count > 0 ? (CCrudeFeed) baseCrudeColumn.CrudeFeeds[0] : null;
				// Flows come from the charge feed with the same name, and only when the column's
				// first crude feed has mixer feeds; otherwise the current value is kept and only
				// the variable set is rebuilt.
				foreach (CSimulationData simFeedData in selectedCrudeObj.CrudeColumn.Feeds) {
					if (baseCrudeFeed.MixerFeeds != null && baseCrudeFeed.MixerFeeds.Count > 0) {
						foreach (CChargeFeed baseFeedData in _scdComponent.Feeds) {
							if (baseFeedData.Name.Equals(simFeedData.Name)) {
								simFeedData.DataValue = baseFeedData.EstFeedFlow;
								break;
							}
						}
					}
					selectedCrudeObj.UpdateVariableSetFromFeedFlowData(simFeedData.Name, baseCrudeColumn.Name + "FeedFlows");
				}

				// reset the selectedObj's CrudeColumn property
				string tempCrudeColumn = selectedCrudeObj.CrudeColumn.Name;
				// The grid entry with the same name is pointed at the component's CrudeColumn so
				// the refresh in Solve shows the reset values.
				for (int i=0; i < _selectedCrudeColumns.Count; i++) {
					if (((CSimulationCrudeColumn) _selectedCrudeColumns[i]).Name.Equals(tempCrudeColumn)) {
						_selectedCrudeColumns[i] = selectedCrudeObj.CrudeColumn;
						break;
					}
				}
			}
			// Solve runs even when either lookup failed; in that case nothing was reset.
			this.Solve(selectedCrudeColumn);

		}


        /// <summary>
        /// Syncs CSimulationComponents to SCD Model
        /// </summary>
        public int SyncSimulationToModel() {

            // Returns the simulation process's code unchanged.
            return _scdSimulationProcess.SyncSimulationToModel();
        }

		/// <summary>
		/// This method will Basic Pass the selectedCrudeColumn
		/// </summary>
		public int FirstPassSolve(CSimulationComponent selectedCrudeColumn) {
			int   retValue = 0;
			// The flag is set before the pass runs, so this method does not retry a failed first
			// pass, and UpdateGrid later runs SubsequentPass for that column.
			if (selectedCrudeColumn.HasFirstPass == false) {
				selectedCrudeColumn.HasFirstPass = true;
				retValue = _scdSimulationProcess.FirstPass(selectedCrudeColumn);
			}
			return retValue;
		}

        /// <summary>
        /// This method is called when any Maroon UI action invalidates the Grid. 
        /// </summary>
		public int UpdateGrid(ArrayList crudeColumns) {

            // Rebuilds the grid from the given column names: each matching component is added in
            // the order given and solved. The first match also sets the list view and the property
            // headers. A nonzero pass result returns at once, leaving the list partly filled and
            // UpdateGridDataTable not called.
            int retValue    = 0;
			bool flag       = true;
			CSimulationComponent tempCrudeColumn = null;

			/// reset the grid
			_selectedCrudeColumns.Clear();
			// A null or empty list leaves the grid list empty and makes no view calls.
			if (crudeColumns != null && crudeColumns.Count > 0) {
				foreach (string tempCrude in crudeColumns) {
					foreach (CSimulationComponent simComponent in _scdSimulationComponents) {
						if (simComponent.CrudeColumn.Name.Equals(tempCrude)) {
							tempCrudeColumn = simComponent;
							_selectedCrudeColumns.Add(tempCrudeColumn.CrudeColumn);
							if (flag) {
								flag = false;
								_scdView.UpdateGridListView((ISimulationCrudeColumn)  _selectedCrudeColumns[0]);
								_scdView.UpdatePropertiesInGrid(tempCrudeColumn.GetPropertyNames());
							}

							// perform simulation : First Pass
							if (tempCrudeColumn.HasFirstPass==false) {
								// The first pass runs once per component; after that, every grid
								// rebuild runs SubsequentPass.
								retValue = this.FirstPassSolve(tempCrudeColumn);
							}
							else {
								retValue = _scdSimulationProcess.SubsequentPass(tempCrudeColumn);
							}
							if (retValue != 0)
								return retValue;
						}
					}
				}

				/// update the datagrid
				_scdView.UpdateGridDataTable(_selectedCrudeColumns);
			}
            return retValue;
        }

        /// <summary>
        /// This method is called when any Maroon UI action invalidates the Grid. 
        /// </summary>
        public void ProcessProperty(ArrayList propertyNames, ArrayList crudeColumns) {

            // Every component's property list is replaced by the given names in their order before
            // the grid is rebuilt, and the code from UpdateGrid is discarded.
            foreach (CSimulationComponent simComponent in _scdSimulationComponents) {
				simComponent.ClearProperties();
				for (int i=0; i < propertyNames.Count; i++) {
					simComponent.AddProperty((string)propertyNames[i]);
				}
			}

            this.UpdateGrid(crudeColumns);

        }

        /// <summary>
        /// Builds (x, y) rows for a product cut. x is the midpoint of two neighbouring microcut FVT
        /// values, and y is the cut's value for that interval divided by the FVT width.
        /// </summary>
        public double[,] GetProductCutChartData(ISimulationCrudeColumn crudeColumn, ISimulationProductCut productCut) {

			// initialize
			int NUM_COLS              = 2;
			int dataCount             = 0;
            double[,]	       chartDataArray = null;
            double[]		   mbpdArray      = null;
            double[]		   dataArray      = null;
			CMCSlate           mcSlate        = null;
			CSimulationVariableSet dataVariableSet = null;

			if (this._scdComponent.MicroCutSlates.Count > 0) {
				mcSlate = (CMCSlate) _scdComponent.MicroCutSlates[0];
				if (mcSlate != null && mcSlate.MicroCuts != null && mcSlate.MicroCuts.Count > 0) {
					dataCount = mcSlate.MicroCuts.Count;
					mbpdArray = new double[dataCount];
					int i = 0;
					foreach (CMicroCut microCut in mcSlate.MicroCuts) {
						mbpdArray[i++] = microCut.FVT;
					}
				}
			}

			foreach (CSimulationComponent component in _scdSimulationComponents) {
				if (component.CrudeColumn.Name.Equals(crudeColumn.Name)) {
					dataVariableSet = component.GetVariableSet(crudeColumn.Name + productCut.Name);
					if (dataVariableSet == null) {
						break;
					}
					else {
						dataArray = new double[dataCount];
						// SetValues[1] to SetValues[SetSize-2] are copied into dataArray from
						// index 0, dropping the first and last set entries.
						for (int j=1; j < dataVariableSet.SetSize-1; j++) {
							dataArray[j-1] = dataVariableSet.SetValues[j];
						}
					}
					break;
				}
            }

			// When no matching variable set is found, dataArray stays null and the method returns
			// null.
			if (dataArray != null && dataCount == dataArray.Length) {
				chartDataArray = new double[dataCount-1,NUM_COLS];
				for (int i=1; i < dataCount; i++) {
					// The loop starts at i = 1, so dataArray[0] is not charted. With FVT 10 and 30
					// and a value of 40, the row is x = 20 and y = 40 / 20 = 2.
					chartDataArray[i-1,0] = (mbpdArray[i] + mbpdArray[i-1])/2;
					double mbpdDelta      = mbpdArray[i] - mbpdArray[i-1];
					chartDataArray[i-1,1] = dataArray[i]/mbpdDelta;
				}
			}

			return chartDataArray;
        }

		/// <summary>
		/// Same computation as GetProductCutChartData, but it reads the column's "ChargeStream"
		/// variable set.
		/// </summary>
		public double[,] GetChargeStreamChartData(ISimulationCrudeColumn crudeColumn) {

			// initialize
			int NUM_COLS              = 2;
			int dataCount             = 0;
            double[,]	       chartDataArray = null;
            double[]		   mbpdArray      = null;
            double[]		   dataArray      = null;
			CMCSlate           mcSlate        = null;
			CSimulationVariableSet dataVariableSet = null;

			if (this._scdComponent.MicroCutSlates.Count > 0) {
				mcSlate = (CMCSlate) _scdComponent.MicroCutSlates[0];
				if (mcSlate != null && mcSlate.MicroCuts != null && mcSlate.MicroCuts.Count > 0) {
					dataCount = mcSlate.MicroCuts.Count;
					mbpdArray = new double[dataCount];
					int i = 0;
					foreach (CMicroCut microCut in mcSlate.MicroCuts) {
						mbpdArray[i++] = microCut.FVT;
					}
				}
			}

			foreach (CSimulationComponent component in _scdSimulationComponents) {
				if (component.CrudeColumn.Name.Equals(crudeColumn.Name)) {

					dataVariableSet = component.GetVariableSet(crudeColumn.Name + "ChargeStream");
					if (dataVariableSet == null) {
						break;
					}
					else {
						dataArray = new double[dataCount];
						for (int j=1; j < dataVariableSet.SetSize-1; j++) {
							dataArray[j-1] = dataVariableSet.SetValues[j];
						}
					}
					break;
				}
            }

			if (dataArray != null && dataCount == dataArray.Length) {
				chartDataArray = new double[dataCount-1,NUM_COLS];
				for (int i=1; i < dataCount; i++) {
					chartDataArray[i-1,0] = (mbpdArray[i] + mbpdArray[i-1])/2;
					double mbpdDelta      = mbpdArray[i] - mbpdArray[i-1];
					chartDataArray[i-1,1] = dataArray[i]/mbpdDelta;
				}
			}

            return chartDataArray;
        }

		/// <summary>
		/// Returns one row per microcut, with MidBP as x and the named assay property as y. Names
		/// equal to VBAL or WBAL, in any case, are divided by the FVT step; other properties are
		/// used as they are.
		/// </summary>
		public double[,] GetMicroCutChartData(string currentCrude, string property) {
			// initialize
			int NUM_COLS              = 2;
			int mcMicrocutCount       = 0;
			int assayMicrocutCount    = 0;
            double[,]	       chartDataArray    = null;
            double[]		   mbpdArray         = null;
            double[]		   dataArray         = null;
            double[]		   fvtArray          = null;
			CMCSlate           mcSlate           = null;

			if (this._scdComponent.MicroCutSlates.Count > 0) {
				mcSlate = (CMCSlate) _scdComponent.MicroCutSlates[0];
				if (mcSlate != null && mcSlate.MicroCuts != null && mcSlate.MicroCuts.Count > 0) {
					mcMicrocutCount = mcSlate.MicroCuts.Count;
					mbpdArray = new double[mcMicrocutCount];
					fvtArray  = new double[mcMicrocutCount];
					int i = 0;
					foreach (CMicroCut microCut in mcSlate.MicroCuts) {
						mbpdArray[i]   = microCut.MidBP;
						fvtArray[i++]  = microCut.FVT;
					}
				}
			}

			foreach (CAssay assay in _scdComponent.Assays) {
				if (assay.Name.Equals(currentCrude)) {

					foreach (CMicroCutProperty currentProperty in assay.Properties) {
						if (currentProperty.Name.Equals(property)) {
							assayMicrocutCount = currentProperty.PropValues.Count;
							dataArray = new double[assayMicrocutCount];

							if (property.ToUpper().Equals("VBAL") || 
								property.ToUpper().Equals("WBAL")) {
								int k = 0;
								double deltaFVT = 0;
								foreach (CMicroCut microcut in currentProperty.PropValues) {
									if (k == 0) {
										// The first microcut uses the step between the first two
										// FVT values. With FVT 0, 5, 15 and values 10, 20, 30, the
										// results are 10/5 = 2, 20/5 = 4 and 30/10 = 3.
										deltaFVT = fvtArray[k+1] - fvtArray[k];
									} else {
										deltaFVT = fvtArray[k] - fvtArray[k-1];
									}
									dataArray[k++] = microcut.PropValue / deltaFVT;
								}
							} else {
								int k = 0;
								foreach (CMicroCut microcut in currentProperty.PropValues) {
									dataArray[k++] = microcut.PropValue;
								}
							}

							// Only the first property with this name in the matching assay is
							// used.
							break;
						}
					}
				}
            }

			// The slate and assay counts must match, or the result is null; when neither has data,
			// both counts are 0 and an empty array is returned.
			if (mcMicrocutCount == assayMicrocutCount) {
				chartDataArray = new double[mcMicrocutCount,NUM_COLS];
				for (int i=0; i < mcMicrocutCount; i++) {
					chartDataArray[i,0] = mbpdArray[i];
					chartDataArray[i,1] = dataArray[i];
				}
			}

            return chartDataArray;
        }

        /// <summary>
        /// A NaN value is ignored, because Double.NaN.Equals(NaN) is true. Each component that has
        /// a cut with this name gets the new value and is solved again, and the code from the last
        /// Solve is returned.
        /// </summary>
        public int UpdateProductECPValue(string productCutName, double productCutValue) {
            int     retValue = 0;
            if (!Double.NaN.Equals(productCutValue)) {
                foreach (CSimulationComponent component in _scdSimulationComponents) {
                    foreach (CSimulationProductCut productCut in component.CrudeColumn.ProductCuts) {
                        if (productCut.Name.Equals(productCutName)) {
                            component.UpdateProductECPValue(productCutName, productCutValue);
                            retValue = this.Solve(component.CrudeColumn.Name);
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Same flow as UpdateProductECPValue, applied to the ECP offset.
        /// </summary>
        public int UpdateProductECPOFFSETValue(string productCutName, double productCutValue) {
            int     retValue = 0;
            if (!Double.NaN.Equals(productCutValue)) {
                foreach (CSimulationComponent component in _scdSimulationComponents) {
                    foreach (CSimulationProductCut productCut in component.CrudeColumn.ProductCuts) {
                        if (productCut.Name.Equals(productCutName)) {
                            component.UpdateProductECPOFFSETValue(productCutName, productCutValue);
                            retValue = this.Solve(component.CrudeColumn.Name);
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Same flow as UpdateProductECPValue, applied to the SI top value.
        /// </summary>
        public int UpdateProductSITOPValue(string productCutName, double productCutValue) {
            int     retValue = 0;
            if (!Double.NaN.Equals(productCutValue)) {
                foreach (CSimulationComponent component in _scdSimulationComponents) {
                    foreach (CSimulationProductCut productCut in component.CrudeColumn.ProductCuts) {
                        if (productCut.Name.Equals(productCutName)) {
                            component.UpdateProductSITOPValue(productCutName, productCutValue);
                            retValue = this.Solve(component.CrudeColumn.Name);
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Same flow as UpdateProductECPValue, applied to the SI bottom value.
        /// </summary>
        public int UpdateProductSIBOTValue(string productCutName, double productCutValue) {
            int     retValue = 0;
            if (!Double.NaN.Equals(productCutValue)) {
                foreach (CSimulationComponent component in _scdSimulationComponents) {
                    foreach (CSimulationProductCut productCut in component.CrudeColumn.ProductCuts) {
                        if (productCut.Name.Equals(productCutName)) {
                            component.UpdateProductSIBOTValue(productCutName, productCutValue);
                            retValue = this.Solve(component.CrudeColumn.Name);
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Only the first feed with this name is changed, and the code returned by Solve is
        /// discarded; a NaN flow or an unknown column changes nothing.
        /// </summary>
        public void UpdateFeedValue(string crudeColumn, string feedName, double feedFlow) {
			CSimulationComponent selectedObj = GetSelectedCrudeColumn(crudeColumn);
            if (!Double.NaN.Equals(feedFlow) && selectedObj != null) {

                foreach (CSimulationData feedValue in selectedObj.CrudeColumn.Feeds) {
                    if (feedValue.Name.Equals(feedName)) {   
                        feedValue.DataValue = feedFlow;
                        selectedObj.UpdateVariableSetFromFeedFlowData(feedName, selectedObj.CrudeColumn.Name + "FeedFlows");
						this.Solve(selectedObj.CrudeColumn.Name);
                        return;
                    }
                }
            }
        }

		/// <summary>
		/// Returns the first component whose column name matches, or null when none does.
		/// </summary>
		private CSimulationComponent GetSelectedCrudeColumn(string selectedCrudeColumn) {
			CSimulationComponent selectedCrude = null;
			foreach (CSimulationComponent tempCrudeComponent in _scdSimulationComponents) {
				if (tempCrudeComponent.CrudeColumn.Name.Equals(selectedCrudeColumn)) {
					selectedCrude = tempCrudeComponent;
					break;
				}
			}
			return selectedCrude;
		}

		/// <summary>
		/// A null argument is ignored, so the earlier view stays attached.
		/// </summary>
		public void AddSCDView(ISCDView scdView) {
			if (scdView != null) {
				_scdView = scdView;
			}
		}

		/// <summary>
		/// Sends column names and simulation property names to the view. The property named by
		/// SpgPropertyName is left out, so A, that property and B become ["A", "B"].
		/// </summary>
		private void UpdateSimulationView(ArrayList simulationComponents, ArrayList properties) {

			bool flag = false;
			// The grid is initialised with the flow basis before any names are loaded.
			_scdView.InitializeGrid(_scdComponent.FlowBasis);

            string[]	propertyNames;

			if (simulationComponents != null && simulationComponents.Count > 0) {
				int indexer         = 0;
				string[] crudeNames = new string[simulationComponents.Count];
				foreach (CSimulationComponent tempCrude in simulationComponents) {
					crudeNames[indexer++] = tempCrude.CrudeColumn.Name;
				}
				_scdView.LoadSimulationCrudeColumns(crudeNames);
            }

			if (properties != null && properties.Count > 0) {
				int indexer         = 0;
				for (int i=0; i < properties.Count; i++) {
					if (((CProperty) properties[i]).Name.Equals(_scdSimulationProcess.SpgPropertyName)) {
						flag = true;
					}
				}

				if (flag) {
				    // One slot is reserved for each kept name, so the exclusion below fills the
				    // array exactly.
				    propertyNames = new string[properties.Count-1];
				}
				else {
				    propertyNames = new string[properties.Count];
				}
				foreach (CProperty tempProperty in properties) {
					if (!tempProperty.Name.Equals(_scdSimulationProcess.SpgPropertyName)) {
					    propertyNames[indexer++] = tempProperty.Name;
					}
				}
				_scdView.LoadSimulationProperties(propertyNames);
			}
        }


        /// <summary>
        /// Sends assay names and property names to the assay view. Names that start with "T" and
        /// are three characters long are left out, so "T50", "API" and "SUL" become ["API", "SUL"].
        /// </summary>
        private void UpdateAssaysView(ArrayList assays, ArrayList properties) {
			bool flag = false;
			int  numTProperties = 0;
			if (assays != null && assays.Count > 0) {
				int indexer        = 0;
				string[] assayNames = new string[assays.Count];
				foreach (CAssay tempAssay in assays) {
					assayNames[indexer++] = tempAssay.Name;
				}
				_scdView.LoadAssaysCrudes(assayNames);
            }

			string[] propertyNames;

			if (properties != null && properties.Count > 0) {
				int indexer         = 0;
				for(int i=0; i<properties.Count; i++) {
					CProperty tempProperty = (CProperty)properties[i];
					if(tempProperty.Name.StartsWith("T") && tempProperty.Name.Length == 3) {
						flag = true;
						numTProperties++;
					}
				}
				if (flag) {
				    // The slots counted here match the names the loop below skips, so every slot
				    // is filled.
				    propertyNames = new string[properties.Count - numTProperties];
				}
				else {
				    propertyNames = new string[properties.Count];
				}
				foreach (CProperty tempProperty in properties) {
					if (!(tempProperty.Name.StartsWith("T") && tempProperty.Name.Length == 3)) {
						propertyNames[indexer++] = tempProperty.Name;
					}
				}
				_scdView.LoadAssaysProperties(propertyNames);
			}
        }

		/// <summary>
		/// Forwards a process status event only when someone has subscribed to UpdateModelStatus.
		/// </summary>
		private void UpdateStatus(object sender, System.EventArgs e) {
			if (UpdateModelStatus != null) {
				UpdateModelStatus(sender, e);
			}
		}
	}
}
