/*
 * Sits between the main window (ISCDView) and CSCDModel. Each command calls the model, passes the
 * integer result through CheckResult, and on success updates the view's tree or command state. The
 * model's UpdateModelStatus event keeps _status current, so an error message names the step the
 * model was on. SetFileState and BuildContextMenu decide which commands the view enables. Tree
 * nodes carry model objects or lists in their Tag, and Add, Edit, SetConfigState and CreateObject
 * rely on that.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SCDVisualization.SCDAccess;
using SCDVisualization.SCDModel;

namespace SCDVisualization {

	/// <summary>
	/// Carries out the commands of the main window on the model, and sets the window's state.
	/// </summary>
	public class CSCDControl : ISCDControl {

		private CSCDModel _scdModel;
		private ISCDView  _scdView;
		/// <summary>
		/// Latest status text from the model, starting at Status_Ready; CheckResult shows it with
		/// an error code.
		/// </summary>
		private string    _status;

		public CSCDControl(CSCDModel scdModel, ISCDView scdView) {
			_scdModel = scdModel;
			_scdView  = scdView;
			_status   = CSCDStatus.Status_Ready;
			_scdModel.UpdateModelStatus += new EventHandler(UpdateStatus);
			// Starts with no file open: only File Open enabled.
			this.SetFileState(false);
		}

		public void OpenFile() {
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "SCD files (*.scd)|*.scd|All files (*.*)|*.*";
			if (dialog.ShowDialog() == DialogResult.OK) {
				this.OpenFile(dialog.FileName);
			}
		}

		/// <summary>
		/// Opens the given SCD file; also used by the recent files.
		/// </summary>
		public void OpenFile(string fileName) {
			int retValue = _scdModel.OpenFile(fileName);
			if (!this.CheckResult(retValue)) {
				// After a failed open, a file the model still reports as open is closed, which
				// also clears the view.
				if (_scdModel.IsFileOpen) {
					this.Close();
				}
				return;
			}
			_scdView.BuildTree(_scdModel);
			_scdView.AddRecentFile(fileName);
			this.SetFileState(true);
		}

		public TreeNode Add(TreeNode tnObject, TreeNode tnParent) {
			// The node's Tag holds the object to add, typically one from CreateObject; the tree
			// gets a freshly built node rather than this one.
			CSCDBase scdObject = (CSCDBase) tnObject.Tag;
			// The parent object is the nearest ancestor whose Tag is a CSCDBase, so folder nodes
			// tagged with lists are skipped.
			if (!this.CheckResult(_scdModel.Add(scdObject, GetParentObject(tnParent)))) {
				return null;
			}
			TreeNode tnNew = scdObject.CreateTreeNode();
			tnParent.Nodes.Add(tnNew);
			return tnNew;
		}

		/// <summary>
		/// tnObject is passed by ref because most types get a new node, which the caller receives;
		/// a charge feed updates its node in place. The model's code is returned whether or not it
		/// is 0.
		/// </summary>
		public int Edit(ref TreeNode tnObject, TreeNode tnParent) {
			CSCDBase scdObject = (CSCDBase) tnObject.Tag;
			int retValue = _scdModel.Edit(scdObject, GetParentObject(tnParent));
			if (this.CheckResult(retValue)) {
				if (scdObject is CChargeFeed) {
					((CChargeFeed) scdObject).UpdateTreeNode(ref tnObject);
				}
				else {
					TreeNode tnNew = scdObject.CreateTreeNode();
					// Inserting at the old index before removing keeps the node's place among its
					// siblings.
					tnParent.Nodes.Insert(tnObject.Index, tnNew);
					tnObject.Remove();
					tnObject = tnNew;
				}
			}
			return retValue;
		}

		public void Exclude(CSCDBase scdObject) {
			this.CheckResult(_scdModel.Exclude(scdObject));
		}

		public void Remove(CSCDBase scdObject) {
			this.CheckResult(_scdModel.Remove(scdObject));
		}

		public void SaveFile() {
			this.CheckResult(_scdModel.SaveFile());
		}

		public void SaveAsFile() {
			string fileName = AskFileName("SCD files (*.scd)|*.scd");
			if (fileName != null) {
				this.SaveAsFile(fileName);
			}
		}

		public void SaveAsFile(string fileName) {
			if (this.CheckResult(_scdModel.SaveAsFile(fileName))) {
				_scdView.AddRecentFile(fileName);
			}
		}

		public void SavePrunedFile() {
			string fileName = AskFileName("SCD files (*.scd)|*.scd");
			if (fileName != null) {
				this.SavePrunedFile(fileName);
			}
		}

		public void SavePrunedFile(string fileName) {
			this.CheckResult(_scdModel.SavePrunedFile(fileName));
		}

		public void SaveXLP() {
			string fileName = AskFileName("XLP files (*.xlp)|*.xlp");
			if (fileName != null) {
				this.SaveXLP(fileName);
			}
		}

		public void SaveXLP(string fileName) {
			// The matrix must be generated first; saving runs only if that returned 0, and
			// whichever error occurred is reported.
			int retValue = _scdModel.GenerateMatrix();
			if (retValue == 0) {
				retValue = _scdModel.SaveXLP(fileName);
			}
			this.CheckResult(retValue);
		}

		public void SaveMicrocutFile(string[] crudeColumns) {
			this.CheckResult(_scdModel.SaveMicrocutFile(crudeColumns));
		}

		public void Close() {
			// The view is cleared only when the model closed without error; the empty arrays empty
			// the simulation and assay lists.
			if (this.CheckResult(_scdModel.Close())) {
				_scdView.ClearTree();
				_scdView.ClearGrid();
				_scdView.LoadSimulationCrudeColumns(new string[0]);
				_scdView.LoadSimulationProperties(new string[0]);
				_scdView.LoadAssaysCrudes(new string[0]);
				_scdView.LoadAssaysProperties(new string[0]);
				this.SetFileState(false);
			}
		}

		/// <summary>
		/// Enables the commands that fit the selected tree node.
		/// </summary>
		public void BuildContextMenu(TreeNode tnObject) {
			CSCDBase scdObject = tnObject == null ? null : tnObject.Tag as CSCDBase;
			// A node whose text differs from the name of its tagged object counts as no object, so
			// it gets no Edit, Exclude or Remove.
			bool isObject = scdObject != null && String.Equals(tnObject.Text, scdObject.Name);

			// Add is enabled exactly where CreateObject would produce an object for the selected
			// node.
			if (tnObject != null && this.CreateObject(tnObject) != null)
				_scdView.EnableAdd();
			else
				_scdView.DisableAdd();

			// Only charge feeds, product cuts and product streams can be edited.
			if (isObject && (scdObject is CChargeFeed || scdObject is CProductCut || scdObject is CProductStream))
				_scdView.EnableEdit();
			else
				_scdView.DisableEdit();

			if (isObject) {
				_scdView.EnableExclude();
				_scdView.EnableRemove();
			}
			else {
				_scdView.DisableExclude();
				_scdView.DisableRemove();
			}

			if (isObject && scdObject.ConfigState == CSCDBase.SCDConfigExcluded)
				_scdView.CheckExclude();
			else
				_scdView.UnCheckExclude();
		}

		public void SetConfigState(int configState, ref TreeNode tnObject) {
			CSCDBase scdObject = (CSCDBase) tnObject.Tag;
			// The node's full path goes to the model with the new state; nothing in the tree
			// changes if that fails.
			if (!this.CheckResult(_scdModel.SetSCDObjectConfigState(scdObject, tnObject.FullPath, configState))) {
				return;
			}
			// A removed object is also taken out of the parent node's list when that Tag is an
			// IList; the menu is then rebuilt for no selection.
			if (configState == CSCDBase.SCDConfigRemove) {
				IList list = tnObject.Parent == null ? null : tnObject.Parent.Tag as IList;
				if (list != null) {
					list.Remove(scdObject);
				}
				tnObject.Remove();
				this.BuildContextMenu(null);
			}
			else {
				// An excluded object gets the exclude icon, any other state icon 0.
				tnObject.ImageIndex         = configState == CSCDBase.SCDConfigExcluded ? CSCDBase.IconExclude : 0;
				tnObject.SelectedImageIndex = tnObject.ImageIndex;
				this.BuildContextMenu(tnObject);
			}
		}

		public string[] GetBlendRules() {
			return _scdModel.GetBlendRules();
		}

		public string[] GetCrudeTypes() {
			return _scdModel.GetCrudeTypes();
		}

		public void Solve(string selectedCrudeColumn) {
			this.CheckResult(_scdModel.Solve(selectedCrudeColumn));
		}

		public void EOSolve(string selectedCrudeColumn) {
			this.CheckResult(_scdModel.EOSolve(selectedCrudeColumn));
		}

		public void ResetValues(string selectedCrudeColumn) {
			_scdModel.ResetValues(selectedCrudeColumn);
		}

		public void SyncToModel() {
			this.CheckResult(_scdModel.SyncSimulationToModel());
		}

		/// <summary>
		/// A new object for the tree folder, or null where the folder takes none.
		/// </summary>
		public CSCDBase CreateObject(TreeNode tnFolder) {
			// Folders are recognised by comparing the node's Tag by reference with the component's
			// lists; without a loaded component, or with a Tag that is not an ArrayList, there is
			// nothing to create.
			CSCDComponent scdComponent = _scdModel.ScdComponent;
			object folder = tnFolder.Tag;
			CSCDBase parent = tnFolder.Parent == null ? null : tnFolder.Parent.Tag as CSCDBase;
			if (scdComponent == null || !(folder is ArrayList)) {
				return null;
			}

			if (folder == scdComponent.Feeds) {
				CChargeFeed chargeFeed = new CChargeFeed();
				chargeFeed.FeedType = "";
				return chargeFeed;
			}
			if (folder == scdComponent.Properties)
				return new CProperty();
			if (folder == scdComponent.MicroCutSlates)
				return new CMCSlate();
			if (folder == scdComponent.Assays)
				return new CAssay();
			if (folder == scdComponent.Blenders)
				return new CBlender();
			if (folder == scdComponent.Splitters)
				return new CSplitter();
			if (folder == scdComponent.CrudeColumns) {
				CCrudeColumn crudeColumn = new CCrudeColumn();
				crudeColumn.Tag = "";
				// A new crude column starts with one crude feed.
				crudeColumn.CrudeFeeds.Add(new CCrudeFeed());
				return crudeColumn;
			}
			// A microcut folder is recognised through its parent slate; the microcut records the
			// slate name, which AddMicroCut uses to build the engine path.
			if (parent is CMCSlate && folder == ((CMCSlate) parent).MicroCuts) {
				CMicroCut microCut = new CMicroCut();
				microCut.MCSlate = parent.Name;
				return microCut;
			}
			if (parent is CBlender && folder == ((CBlender) parent).Feeds)
				return new CFeed();
			return null;
		}

		/// <summary>
		/// Shows a message with the status where the result is an error.
		/// </summary>
		public bool CheckResult(int retValue) {
			// A result of 5 shows "Error 5: " followed by the current status; only 0 counts as
			// success.
			if (retValue != 0) {
				MessageBox.Show("Error " + retValue + ": " + _status, "SCD Visualization",
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return retValue == 0;
		}

		private static CSCDBase GetParentObject(TreeNode tnParent) {
			// The walk starts at tnParent itself and goes up; null when no node on the way holds
			// an object.
			for (TreeNode tnNode = tnParent; tnNode != null; tnNode = tnNode.Parent) {
				if (tnNode.Tag is CSCDBase)
					return (CSCDBase) tnNode.Tag;
			}
			return null;
		}

		private static string AskFileName(string filter) {
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = filter;
			// Null when the dialog is cancelled, and the callers then do nothing.
			return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
		}

		private void SetFileState(bool isFileOpen) {
			if (isFileOpen) {
				_scdView.DisableFileOpen();
				_scdView.EnableTab();
				_scdView.EnableClose();
				_scdView.EnableSave();
				_scdView.EnableSaveAs();
				_scdView.EnableSavePruned();
				_scdView.EnableSaveXLP();
				_scdView.EnableSaveMicrocut();
			}
			else {
				_scdView.EnableFileOpen();
				_scdView.DisableTab();
				_scdView.DisableClose();
				_scdView.DisableSave();
				_scdView.DisableSaveAs();
				_scdView.DisableSavePruned();
				_scdView.DisableSaveXLP();
				_scdView.DisableSaveMicrocut();
			}
			// Both states disable solving and reset the context menu to no selection.
			_scdView.DisableRunSolve();
			this.BuildContextMenu(null);
		}

		private void UpdateStatus(object sender, EventArgs e) {
			// The model's event passes its status string as the sender.
			_status = (string) sender;
		}
	}
}
