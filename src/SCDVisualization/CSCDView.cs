/*
 * Builds the main Windows Forms window with three tabs: a tree of the loaded model, a simulation
 * grid with a chart, and assay lists with a chart. It also implements ISCDView, the calls a
 * controller uses to fill the lists and the tree, switch menu items on and off, and refill the
 * grid. User actions are forwarded in two directions. File, edit and run commands go to the
 * control object set through ScdControl, while grid edits, feed edits and chart data requests go
 * to the model kept by BuildTree. ScdControl must be set before any menu fires, and BuildTree must
 * run before the simulation handlers that use _scdModel. While the view writes grid rows itself,
 * _isFillingGrid is raised so the grid's change events don't send those values back to the model.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SCDVisualization.SCDAccess;
using SCDVisualization.SCDModel;

namespace SCDVisualization {

	/// <summary>
	/// The main window: the model as a tree, the simulation of the crude columns and the assays.
	/// </summary>
	public class CSCDView : Form, ISCDView {

		/// <summary>
		/// The count of columns InitializeGrid creates: crude column, product, yield, SPG, ECP, ECP
		/// offset, SI top and SI bottom. Property columns start at this index;
		/// UpdatePropertiesInGrid removes only columns past it, and FillGridRow reads property
		/// values from it on.
		/// </summary>
		private const int FixedGridColumns = 8;

		/// <summary>
		/// Set through ScdControl; every menu and tree handler calls it without a null check.
		/// </summary>
		private CSCDControl _scdControl;
		/// <summary>
		/// Kept by BuildTree and used by the simulation and assay handlers to update values and
		/// fetch chart data.
		/// </summary>
		internal CSCDModel  _scdModel;
		/// <summary>
		/// Raised while the view itself clears or writes grid rows, so OnGridValueChanged and
		/// OnGridSelect ignore the events those writes fire.
		/// </summary>
		private bool        _isFillingGrid;

		/// <summary>
		/// Kept as fields so the Enable and Disable methods can toggle them, and so
		/// OnContextMenuOpening can copy their Enabled and Checked state to the tree's context
		/// menu.
		/// </summary>
		internal ToolStripMenuItem _menuFileOpen;
		internal ToolStripMenuItem _menuFileClose;
		internal ToolStripMenuItem _menuFileSave;
		internal ToolStripMenuItem _menuFileSaveAs;
		internal ToolStripMenuItem _menuFileSavePruned;
		internal ToolStripMenuItem _menuFileSaveXLP;
		internal ToolStripMenuItem _menuFileSaveMicrocut;
		internal ToolStripMenuItem _menuFileRecent;
		internal ToolStripMenuItem _menuFileExit;
		internal ToolStripMenuItem _menuEditAdd;
		internal ToolStripMenuItem _menuEditEdit;
		internal ToolStripMenuItem _menuEditExclude;
		internal ToolStripMenuItem _menuEditRemove;
		internal ToolStripMenuItem _menuRunSolve;
		internal ToolStripMenuItem _menuRunEOSolve;
		internal ToolStripMenuItem _menuRunReset;
		internal ToolStripMenuItem _menuRunSync;

		internal TabControl       _tabControl;
		internal TabPage          _tabModel;
		internal TabPage          _tabSimulation;
		internal TabPage          _tabAssays;
		internal TreeView         _treeModel;
		internal ContextMenuStrip _contextMenu;
		internal CheckedListBox   _listCrudeColumns;
		internal CheckedListBox   _listProperties;
		internal PropertyGrid     _propertyGrid;
		internal DataGridView     _gridSimulation;
		internal CChartPanel      _chartSimulation;
		internal ListBox          _listAssays;
		internal ListBox          _listAssayProperties;
		internal CChartPanel      _chartAssays;
		internal ToolStripStatusLabel _statusLabel;

		public CSCDView() {
			this.Text = "SCD Visualization";
			this.Size = new Size(1024, 720);

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem menuFile = new ToolStripMenuItem("&File");
			_menuFileOpen         = AddMenuItem(menuFile, "&Open...", new EventHandler(OnOpen));
			_menuFileClose        = AddMenuItem(menuFile, "&Close", new EventHandler(OnClose));
			menuFile.DropDownItems.Add(new ToolStripSeparator());
			_menuFileSave         = AddMenuItem(menuFile, "&Save", new EventHandler(OnSave));
			_menuFileSaveAs       = AddMenuItem(menuFile, "Save &As...", new EventHandler(OnSaveAs));
			_menuFileSavePruned   = AddMenuItem(menuFile, "Save &Pruned...", new EventHandler(OnSavePruned));
			_menuFileSaveXLP      = AddMenuItem(menuFile, "Save &XLP...", new EventHandler(OnSaveXLP));
			_menuFileSaveMicrocut = AddMenuItem(menuFile, "Save &Microcut File", new EventHandler(OnSaveMicrocut));
			menuFile.DropDownItems.Add(new ToolStripSeparator());
			// Has no click handler of its own; AddRecentFile fills its dropdown with one item per
			// file.
			_menuFileRecent       = AddMenuItem(menuFile, "&Recent Files", null);
			menuFile.DropDownItems.Add(new ToolStripSeparator());
			_menuFileExit         = AddMenuItem(menuFile, "E&xit", new EventHandler(OnExit));

			ToolStripMenuItem menuEdit = new ToolStripMenuItem("&Edit");
			_menuEditAdd     = AddMenuItem(menuEdit, "&Add...", new EventHandler(OnAdd));
			_menuEditEdit    = AddMenuItem(menuEdit, "&Edit...", new EventHandler(OnEdit));
			_menuEditExclude = AddMenuItem(menuEdit, "E&xclude", new EventHandler(OnExclude));
			_menuEditRemove  = AddMenuItem(menuEdit, "&Remove", new EventHandler(OnRemove));

			ToolStripMenuItem menuRun = new ToolStripMenuItem("&Run");
			_menuRunSolve   = AddMenuItem(menuRun, "&Solve", new EventHandler(OnSolve));
			_menuRunEOSolve = AddMenuItem(menuRun, "&EO Solve", new EventHandler(OnEOSolve));
			_menuRunReset   = AddMenuItem(menuRun, "&Reset Values", new EventHandler(OnResetValues));
			_menuRunSync    = AddMenuItem(menuRun, "S&ync To Model", new EventHandler(OnSyncToModel));
			menu.Items.AddRange(new ToolStripItem[] { menuFile, menuEdit, menuRun });

			// Model tab: the tree and its context menu
			ImageList imageList = new ImageList();
			// Image 0 is a steel blue square and image 1 a light gray one; the tree uses image 0
			// for any node that sets no index of its own.
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.Images.Add(CreateImage(Color.SteelBlue));
			imageList.Images.Add(CreateImage(Color.LightGray));
			// Its four items follow the order of the Edit menu items (Add, Edit, Exclude, Remove),
			// because OnContextMenuOpening copies Enabled by index. Exclude, at index 2, is built
			// as a ToolStripMenuItem so it can be cast there to set Checked.
			_contextMenu = new ContextMenuStrip();
			_contextMenu.Items.Add("Add...", null, new EventHandler(OnAdd));
			_contextMenu.Items.Add("Edit...", null, new EventHandler(OnEdit));
			_contextMenu.Items.Add(new ToolStripMenuItem("Exclude", null, new EventHandler(OnExclude)));
			_contextMenu.Items.Add("Remove", null, new EventHandler(OnRemove));
			_contextMenu.Opening += new System.ComponentModel.CancelEventHandler(OnContextMenuOpening);
			_treeModel = new TreeView();
			_treeModel.Dock             = DockStyle.Fill;
			_treeModel.ImageList        = imageList;
			_treeModel.ImageIndex       = 0;
			_treeModel.SelectedImageIndex = 0;
			// Keeps the selected node highlighted while focus is on a menu or another tab.
			_treeModel.HideSelection    = false;
			_treeModel.ContextMenuStrip = _contextMenu;
			_treeModel.AfterSelect     += new TreeViewEventHandler(OnTreeSelect);
			_tabModel = new TabPage("Model");
			_tabModel.Controls.Add(_treeModel);

			// Simulation tab: crude columns, properties, the selected column, the grid and a chart
			_listCrudeColumns = new CheckedListBox();
			// With CheckOnClick one click toggles the check. ItemCheck fires before the new state
			// is stored, which is why the handlers pass the event on to GetCheckedItems.
			_listCrudeColumns.CheckOnClick = true;
			_listCrudeColumns.ItemCheck += new ItemCheckEventHandler(OnCrudeColumnCheck);
			_listCrudeColumns.SelectedIndexChanged += new EventHandler(OnCrudeColumnSelect);
			_listProperties = new CheckedListBox();
			_listProperties.CheckOnClick = true;
			_listProperties.ItemCheck += new ItemCheckEventHandler(OnPropertyCheck);
			_propertyGrid = new PropertyGrid();
			_propertyGrid.Dock = DockStyle.Fill;
			_propertyGrid.ToolbarVisible = false;
			_propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(OnFeedValueChanged);
			// Docking is laid out from the last control added to the first. The Crude Columns
			// group, added last, takes the top strip first, then Properties goes below it, and the
			// property grid fills what is left.
			Panel simulationPanel = new Panel();
			simulationPanel.Dock  = DockStyle.Left;
			simulationPanel.Width = 260;
			simulationPanel.Controls.Add(_propertyGrid);
			simulationPanel.Controls.Add(CreateGroup("Properties", _listProperties, 140));
			simulationPanel.Controls.Add(CreateGroup("Crude Columns", _listCrudeColumns, 120));

			_gridSimulation = new DataGridView();
			_gridSimulation.Dock = DockStyle.Fill;
			_gridSimulation.AllowUserToAddRows    = false;
			_gridSimulation.AllowUserToDeleteRows = false;
			_gridSimulation.RowHeadersVisible     = false;
			// CellValueChanged fires for values set in code as well as by the user, hence the
			// _isFillingGrid guard in its handler.
			_gridSimulation.CellValueChanged     += new DataGridViewCellEventHandler(OnGridValueChanged);
			_gridSimulation.CurrentCellChanged   += new EventHandler(OnGridSelect);
			_chartSimulation = new CChartPanel();
			_chartSimulation.Dock   = DockStyle.Bottom;
			_chartSimulation.Height = 220;
			// The panel, added last, docks to the left first, the chart then takes the bottom, and
			// the grid fills the rest.
			_tabSimulation = new TabPage("Simulation");
			_tabSimulation.Controls.Add(_gridSimulation);
			_tabSimulation.Controls.Add(_chartSimulation);
			_tabSimulation.Controls.Add(simulationPanel);

			// Assays tab: assays, properties and a chart
			_listAssays = new ListBox();
			// Both assay lists share one handler, which draws only once an assay and a property
			// are both selected.
			_listAssays.SelectedIndexChanged += new EventHandler(OnAssaySelect);
			_listAssayProperties = new ListBox();
			_listAssayProperties.Dock = DockStyle.Fill;
			_listAssayProperties.SelectedIndexChanged += new EventHandler(OnAssaySelect);
			Panel assaysPanel = new Panel();
			assaysPanel.Dock  = DockStyle.Left;
			assaysPanel.Width = 260;
			// A height of 0 makes CreateGroup dock the properties group to Fill below the
			// 200-pixel Assays group.
			assaysPanel.Controls.Add(CreateGroup("Properties", _listAssayProperties, 0));
			assaysPanel.Controls.Add(CreateGroup("Assays", _listAssays, 200));
			_chartAssays = new CChartPanel();
			_chartAssays.Dock = DockStyle.Fill;
			_tabAssays = new TabPage("Assays");
			_tabAssays.Controls.Add(_chartAssays);
			_tabAssays.Controls.Add(assaysPanel);

			_tabControl = new TabControl();
			_tabControl.Dock = DockStyle.Fill;
			_tabControl.TabPages.AddRange(new TabPage[] { _tabModel, _tabSimulation, _tabAssays });

			StatusStrip statusStrip = new StatusStrip();
			_statusLabel = new ToolStripStatusLabel(CSCDStatus.Status_Ready);
			statusStrip.Items.Add(_statusLabel);

			// Added in this order so the menu docks first at the top, the status strip at the
			// bottom, and the tab control fills the space between them.
			this.Controls.Add(_tabControl);
			this.Controls.Add(statusStrip);
			this.Controls.Add(menu);
			this.MainMenuStrip = menu;
		}

		/// <summary>
		/// Must be assigned before the form handles any user action.
		/// </summary>
		public CSCDControl ScdControl {
			get {
				return _scdControl;
			}
			set {
				_scdControl = value;
			}
		}

		#region ISCDView

		/// <summary>
		/// Only the Simulation and Assays tabs are toggled; the Model tab stays enabled.
		/// </summary>
		public void EnableTab() {
			_tabSimulation.Enabled = true;
			_tabAssays.Enabled     = true;
		}

		public void DisableTab() {
			_tabSimulation.Enabled = false;
			_tabAssays.Enabled     = false;
		}

		/// <summary>
		/// One folder node per list of the SCD component, the objects' nodes under it.
		/// </summary>
		public void BuildTree(CSCDModel scdModel) {
			// Kept for the simulation and assay handlers. The array holds pairs of folder caption
			// and list, read two at a time by the loop below.
			_scdModel = scdModel;
			CSCDComponent scdComponent = scdModel.ScdComponent;
			object[] folders = new object[] {
				"Options", scdComponent.Options, "Properties", scdComponent.Properties,
				"MicroCut Slates", scdComponent.MicroCutSlates, "Assays", scdComponent.Assays,
				"Charge Feeds", scdComponent.Feeds, "Blenders", scdComponent.Blenders,
				"Crude Columns", scdComponent.CrudeColumns, "Splitters", scdComponent.Splitters,
				"Input Sets", scdComponent.InputSets, "Output Sets", scdComponent.OutputSets };

			// BeginUpdate and EndUpdate stop the tree from redrawing for each node added during
			// the rebuild.
			_treeModel.BeginUpdate();
			_treeModel.Nodes.Clear();
			for (int i = 0; i < folders.Length; i += 2) {
				TreeNode tnFolder = new TreeNode((string) folders[i]);
				// A folder's Tag is the list itself, not a CSCDBase, so Edit, Exclude and Remove
				// do nothing on folder nodes because they check that the Tag is a CSCDBase.
				tnFolder.Tag = folders[i + 1];
				// Each list must be an ArrayList whose items are CSCDBase; any other type makes
				// these casts throw InvalidCastException.
				foreach (CSCDBase scdObject in (ArrayList) folders[i + 1]) {
					tnFolder.Nodes.Add(scdObject.CreateTreeNode());
				}
				_treeModel.Nodes.Add(tnFolder);
			}
			_treeModel.EndUpdate();
		}

		public void ClearTree() {
			_treeModel.Nodes.Clear();
		}

		public void EnableFileOpen() {
			_menuFileOpen.Enabled   = true;
			_menuFileRecent.Enabled = true;
		}

		public void DisableFileOpen() {
			_menuFileOpen.Enabled   = false;
			_menuFileRecent.Enabled = false;
		}

		public void EnableClose() {
			_menuFileClose.Enabled = true;
		}

		public void DisableClose() {
			_menuFileClose.Enabled = false;
		}

		public void EnableSave() {
			_menuFileSave.Enabled = true;
		}

		public void DisableSave() {
			_menuFileSave.Enabled = false;
		}

		public void EnableSaveAs() {
			_menuFileSaveAs.Enabled = true;
		}

		public void DisableSaveAs() {
			_menuFileSaveAs.Enabled = false;
		}

		public void EnableSavePruned() {
			_menuFileSavePruned.Enabled = true;
		}

		public void DisableSavePruned() {
			_menuFileSavePruned.Enabled = false;
		}

		public void EnableSaveXLP() {
			_menuFileSaveXLP.Enabled = true;
		}

		public void DisableSaveXLP() {
			_menuFileSaveXLP.Enabled = false;
		}

		/// <summary>
		/// The four Run items (Solve, EO Solve, Reset, Sync) are always switched on and off
		/// together.
		/// </summary>
		public void EnableRunSolve() {
			SetRunEnabled(true);
		}

		public void DisableRunSolve() {
			SetRunEnabled(false);
		}

		public void EnableSaveMicrocut() {
			_menuFileSaveMicrocut.Enabled = true;
		}

		public void DisableSaveMicrocut() {
			_menuFileSaveMicrocut.Enabled = false;
		}

		public void EnableAdd() {
			_menuEditAdd.Enabled = true;
		}

		public void DisableAdd() {
			_menuEditAdd.Enabled = false;
		}

		public void EnableEdit() {
			_menuEditEdit.Enabled = true;
		}

		public void DisableEdit() {
			_menuEditEdit.Enabled = false;
		}

		public void EnableExclude() {
			_menuEditExclude.Enabled = true;
		}

		public void DisableExclude() {
			_menuEditExclude.Enabled = false;
		}

		public void EnableRemove() {
			_menuEditRemove.Enabled = true;
		}

		public void DisableRemove() {
			_menuEditRemove.Enabled = false;
		}

		public void CheckExclude() {
			_menuEditExclude.Checked = true;
		}

		public void UnCheckExclude() {
			_menuEditExclude.Checked = false;
		}

		public void UpdateViewStatus(string statusMsg) {
			_statusLabel.Text = statusMsg;
		}

		public void LoadSimulationCrudeColumns(string[] crudeColumns) {
			LoadList(_listCrudeColumns, crudeColumns);
		}

		public void LoadSimulationProperties(string[] properties) {
			LoadList(_listProperties, properties);
		}

		public void LoadAssaysCrudes(string[] assays) {
			LoadList(_listAssays, assays);
		}

		public void LoadAssaysProperties(string[] properties) {
			LoadList(_listAssayProperties, properties);
		}

		/// <summary>
		/// ClearGrid runs first, removing rows and any property columns, then all columns are
		/// rebuilt. For example, a yieldBasis of "VOL" gives the header "Yield (VOL)". The four cut
		/// columns are created editable, and FillGridRow then locks their cells on pure product
		/// rows.
		/// </summary>
		public void InitializeGrid(string yieldBasis) {
			this.ClearGrid();
			_gridSimulation.Columns.Clear();
			AddGridColumn("CrudeColumn", "Crude Column", typeof(string), true);
			AddGridColumn("Product", "Product", typeof(string), true);
			AddGridColumn("Yield", "Yield (" + yieldBasis + ")", typeof(double), true);
			AddGridColumn("SPG", "SPG", typeof(double), true);
			AddGridColumn("ECP", "ECP", typeof(double), false);
			AddGridColumn("ECPOffset", "ECP Offset", typeof(double), false);
			AddGridColumn("SITop", "SI Top", typeof(double), false);
			AddGridColumn("SIBottom", "SI Bottom", typeof(double), false);
		}

		/// <summary>
		/// Removes all rows and drops the property columns back to the fixed eight, with the guard
		/// raised, then empties the property grid and the chart.
		/// </summary>
		public void ClearGrid() {
			_isFillingGrid = true;
			_gridSimulation.Rows.Clear();
			this.UpdatePropertiesInGrid(null);
			_isFillingGrid = false;
			_propertyGrid.SelectedObject = null;
			_chartSimulation.SetChartData(null, "");
		}

		/// <summary>
		/// Shows the crude column in the PropertyGrid.
		/// </summary>
		public void UpdateGridListView(ISimulationCrudeColumn crudeColumn) {
			_propertyGrid.SelectedObject = crudeColumn;
		}

		public void UpdatePropertiesInGrid(string[] properties) {
			// Trims from the end, so the fixed columns at indexes below FixedGridColumns are kept.
			while (_gridSimulation.Columns.Count > FixedGridColumns) {
				_gridSimulation.Columns.RemoveAt(_gridSimulation.Columns.Count - 1);
			}
			// A null array only removes the old property columns.
			for (int i = 0; properties != null && i < properties.Length; i++) {
				// The column name is the property name, which FillGridRow uses as the key into
				// each product's property values.
				AddGridColumn(properties[i], properties[i], typeof(double), true);
			}
		}

		/// <summary>
		/// Removes every row first, then fills fresh ones; UpdateGridData on its own reuses
		/// existing rows in place.
		/// </summary>
		public void UpdateGridDataTable(ArrayList crudeColumns) {
			_isFillingGrid = true;
			_gridSimulation.Rows.Clear();
			_isFillingGrid = false;
			this.UpdateGridData(crudeColumns);
		}

		/// <summary>
		/// A row per product of each crude column, pure products first.
		/// </summary>
		public void UpdateGridData(ArrayList crudeColumns) {
			_isFillingGrid = true;
			// rowIndex counts the rows written so far. FillGridRow reuses a row when one exists at
			// that index and adds one otherwise.
			int rowIndex = 0;
			foreach (ISimulationCrudeColumn crudeColumn in crudeColumns) {
				foreach (ISimulationPureProduct product in crudeColumn.PureProducts) {
					// Pure products pass null cut values, which leaves their ECP and SI cells
					// empty and read-only.
					FillGridRow(rowIndex++, crudeColumn, product, product.Name, product.YieldValue, product.SpgValue,
					            null, product.PropertyValues);
				}
				foreach (ISimulationProductCut product in crudeColumn.ProductCuts) {
					FillGridRow(rowIndex++, crudeColumn, product, product.Name, product.YieldValue, product.SpgValue,
					            new double[] { product.EcpValue, product.EcpOffsetValue, product.SitopValue, product.SibotValue },
					            product.PropertyValues);
				}
			}
			// Drops rows left over from a longer fill. For example, with 10 old rows and 7
			// products now, rows 7 to 9 are removed.
			while (_gridSimulation.Rows.Count > rowIndex) {
				_gridSimulation.Rows.RemoveAt(_gridSimulation.Rows.Count - 1);
			}
			_isFillingGrid = false;
		}

		public void AddRecentFile(string fileName) {
			// The comparison is an exact, case-sensitive match, so a name already listed is not
			// added twice. New names go to the top, and nothing here limits the list's length.
			foreach (ToolStripItem item in _menuFileRecent.DropDownItems) {
				if (item.Text.Equals(fileName)) {
					return;
				}
			}
			_menuFileRecent.DropDownItems.Insert(0, new ToolStripMenuItem(fileName, null, new EventHandler(OnRecentFile)));
		}

		#endregion

		#region Menu and tree

		private void OnOpen(object sender, EventArgs e) {
			_scdControl.OpenFile();
		}

		private void OnRecentFile(object sender, EventArgs e) {
			// The clicked item's text is the file name that AddRecentFile stored.
			_scdControl.OpenFile(((ToolStripItem) sender).Text);
		}

		private void OnClose(object sender, EventArgs e) {
			_scdControl.Close();
		}

		private void OnSave(object sender, EventArgs e) {
			_scdControl.SaveFile();
		}

		private void OnSaveAs(object sender, EventArgs e) {
			_scdControl.SaveAsFile();
		}

		private void OnSavePruned(object sender, EventArgs e) {
			_scdControl.SavePrunedFile();
		}

		private void OnSaveXLP(object sender, EventArgs e) {
			_scdControl.SaveXLP();
		}

		private void OnSaveMicrocut(object sender, EventArgs e) {
			// Passes the names of the checked crude columns, which are strings because LoadList
			// filled the list from a string array.
			_scdControl.SaveMicrocutFile((string[]) GetCheckedItems(_listCrudeColumns, null).ToArray(typeof(string)));
		}

		private void OnExit(object sender, EventArgs e) {
			this.Close();
		}

		private void OnAdd(object sender, EventArgs e) {
			// Nothing happens without a selected node, when CreateObject returns null, or when the
			// edit dialog is cancelled. Otherwise the new object is tagged onto a node and handed
			// to Add, and the node that Add returns, if any, is selected.
			TreeNode tnParent = _treeModel.SelectedNode;
			CSCDBase scdObject = tnParent == null ? null : _scdControl.CreateObject(tnParent);
			if (scdObject != null && EditObject(scdObject, true)) {
				TreeNode tnObject = new TreeNode();
				tnObject.Tag = scdObject;
				tnObject = _scdControl.Add(tnObject, tnParent);
				if (tnObject != null) {
					_treeModel.SelectedNode = tnObject;
				}
			}
		}

		private void OnEdit(object sender, EventArgs e) {
			TreeNode tnObject = _treeModel.SelectedNode;
			if (tnObject != null && tnObject.Tag is CSCDBase && EditObject((CSCDBase) tnObject.Tag, false)) {
				// Edit takes the node by ref and may replace it, so the node it hands back is the
				// one selected.
				_scdControl.Edit(ref tnObject, tnObject.Parent);
				_treeModel.SelectedNode = tnObject;
			}
		}

		private void OnExclude(object sender, EventArgs e) {
			TreeNode tnObject = _treeModel.SelectedNode;
			if (tnObject != null && tnObject.Tag is CSCDBase) {
				// Toggles the state: Excluded becomes Included, and any other state becomes
				// Excluded.
				int configState = ((CSCDBase) tnObject.Tag).ConfigState == CSCDBase.SCDConfigExcluded ?
				                  CSCDBase.SCDConfigIncluded : CSCDBase.SCDConfigExcluded;
				_scdControl.SetConfigState(configState, ref tnObject);
			}
		}

		private void OnRemove(object sender, EventArgs e) {
			TreeNode tnObject = _treeModel.SelectedNode;
			if (tnObject != null && tnObject.Tag is CSCDBase) {
				_scdControl.SetConfigState(CSCDBase.SCDConfigRemove, ref tnObject);
			}
		}

		private bool EditObject(CSCDBase scdObject, bool isNew) {
			// Properties get the blend rules as choices and feeds get the crude types; other
			// objects get none. The dialog is disposed on return, and only OK counts as an edit.
			string[] choices = null;
			if (scdObject is CProperty) {
				choices = _scdControl.GetBlendRules();
			}
			else if (scdObject is CFeed) {
				choices = _scdControl.GetCrudeTypes();
			}
			using (CEditDialog dialog = new CEditDialog(scdObject, choices, isNew)) {
				return dialog.ShowDialog(this) == DialogResult.OK;
			}
		}

		private void OnTreeSelect(object sender, TreeViewEventArgs e) {
			// Each selection, whether by click, by code or by OnContextMenuOpening, passes the
			// node to the control.
			_scdControl.BuildContextMenu(e.Node);
		}

		private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) {
			// Right-clicking does not select a tree node by itself, so the node under the cursor
			// is selected first. That raises AfterSelect and BuildContextMenu before the Edit
			// menu's states are copied. If no node is under the cursor, the previous selection
			// stays.
			TreeNode tnObject = _treeModel.GetNodeAt(_treeModel.PointToClient(Cursor.Position));
			if (tnObject != null) {
				_treeModel.SelectedNode = tnObject;
			}
			ToolStripMenuItem[] menuItems = new ToolStripMenuItem[] { _menuEditAdd, _menuEditEdit, _menuEditExclude, _menuEditRemove };
			for (int i = 0; i < menuItems.Length; i++) {
				_contextMenu.Items[i].Enabled = menuItems[i].Enabled;
			}
			((ToolStripMenuItem) _contextMenu.Items[2]).Checked = _menuEditExclude.Checked;
		}

		#endregion

		#region Simulation and assays

		private void OnSolve(object sender, EventArgs e) {
			// Runs on the selected crude column if it is checked, otherwise on the first checked
			// one. Nothing runs when none is checked.
			string crudeColumn = GetSelectedCrudeColumn();
			if (crudeColumn != null) {
				_scdControl.Solve(crudeColumn);
				ShowChargeStream();
			}
		}

		private void OnEOSolve(object sender, EventArgs e) {
			string crudeColumn = GetSelectedCrudeColumn();
			if (crudeColumn != null) {
				_scdControl.EOSolve(crudeColumn);
				ShowChargeStream();
			}
		}

		private void OnResetValues(object sender, EventArgs e) {
			string crudeColumn = GetSelectedCrudeColumn();
			if (crudeColumn != null) {
				_scdControl.ResetValues(crudeColumn);
				// The reset changes values shown in the property grid, which does not redraw by
				// itself.
				_propertyGrid.Refresh();
				ShowChargeStream();
			}
		}

		private void OnSyncToModel(object sender, EventArgs e) {
			_scdControl.SyncToModel();
		}

		private void OnCrudeColumnCheck(object sender, ItemCheckEventArgs e) {
			// ItemCheck fires before the check changes, so the event is passed on to get the set
			// as it will be. For example, with A checked and B being checked, the list is [A, B].
			// Unchecking the only checked column gives an empty list, which clears the grid and
			// disables Run.
			ArrayList crudeColumns = GetCheckedItems(_listCrudeColumns, e);
			if (crudeColumns.Count > 0) {
				_scdControl.CheckResult(_scdModel.UpdateGrid(crudeColumns));
				this.EnableRunSolve();
			}
			else {
				this.ClearGrid();
				this.DisableRunSolve();
			}
		}

		private void OnPropertyCheck(object sender, ItemCheckEventArgs e) {
			// The properties as they will be after this check, together with the crude columns as
			// currently checked.
			_scdModel.ProcessProperty(GetCheckedItems(_listProperties, e), GetCheckedItems(_listCrudeColumns, null));
		}

		private void OnCrudeColumnSelect(object sender, EventArgs e) {
			// Selecting a column, as opposed to checking it, shows it in the property grid when
			// its simulation component exists. The chart is redrawn only if that column has had a
			// first pass.
			CSimulationComponent simComponent = GetSimulationComponent(_listCrudeColumns.SelectedItem as string);
			if (simComponent != null) {
				_propertyGrid.SelectedObject = simComponent.CrudeColumn;
			}
			ShowChargeStream();
		}

		/// <summary>
		/// A changed mixer feed flow of the crude column in the PropertyGrid re-solves the column.
		/// </summary>
		private void OnFeedValueChanged(object sender, PropertyValueChangedEventArgs e) {
			CSimulationCrudeColumn crudeColumn = _propertyGrid.SelectedObject as CSimulationCrudeColumn;
			// Only numeric edits are forwarded, and the name of the edited property is passed on
			// as the feed it belongs to.
			if (crudeColumn != null && e.ChangedItem.Value is double) {
				_scdModel.UpdateFeedValue(crudeColumn.Name, e.ChangedItem.PropertyDescriptor.Name, (double) e.ChangedItem.Value);
				ShowChargeStream();
			}
		}

		private void OnGridValueChanged(object sender, DataGridViewCellEventArgs e) {
			// Skips writes made by the view itself and the header row, whose index is -1.
			if (_isFillingGrid || e.RowIndex < 0) {
				return;
			}
			DataGridViewCell cell = _gridSimulation.Rows[e.RowIndex].Cells[e.ColumnIndex];
			// The row Tag holds {crude column, product}, as set by FillGridRow. Pure product rows
			// give null here and are ignored.
			ISimulationProductCut productCut = ((object[]) _gridSimulation.Rows[e.RowIndex].Tag)[1] as ISimulationProductCut;
			if (productCut == null || !(cell.Value is double)) {
				return;
			}
			double value = (double) cell.Value;
			int retValue = 0;
			// Only the four cut columns lead to a model update; for any other column retValue
			// stays 0 when it reaches CheckResult. Each update is keyed by the product cut's name
			// alone.
			switch (_gridSimulation.Columns[e.ColumnIndex].Name) {
				case "ECP":
					retValue = _scdModel.UpdateProductECPValue(productCut.Name, value);
					break;
				case "ECPOffset":
					retValue = _scdModel.UpdateProductECPOFFSETValue(productCut.Name, value);
					break;
				case "SITop":
					retValue = _scdModel.UpdateProductSITOPValue(productCut.Name, value);
					break;
				case "SIBottom":
					retValue = _scdModel.UpdateProductSIBOTValue(productCut.Name, value);
					break;
			}
			_scdControl.CheckResult(retValue);
		}

		/// <summary>
		/// The product cut of the selected grid row in the chart.
		/// </summary>
		private void OnGridSelect(object sender, EventArgs e) {
			DataGridViewRow row = _gridSimulation.CurrentRow;
			// Ignored during a fill, because CurrentCellChanged fires as rows are cleared and
			// added.
			object[] rowObjects = row == null || _isFillingGrid ? null : (object[]) row.Tag;
			// Only product cut rows redraw the chart; selecting a pure product leaves the previous
			// chart in place.
			if (rowObjects != null && rowObjects[1] is ISimulationProductCut) {
				ISimulationCrudeColumn crudeColumn = (ISimulationCrudeColumn) rowObjects[0];
				ISimulationProductCut productCut = (ISimulationProductCut) rowObjects[1];
				_chartSimulation.SetChartData(_scdModel.GetProductCutChartData(crudeColumn, productCut),
				                              crudeColumn.Name + " " + productCut.Name);
			}
		}

		private void OnAssaySelect(object sender, EventArgs e) {
			string assay    = _listAssays.SelectedItem as string;
			string property = _listAssayProperties.SelectedItem as string;
			// Nothing is drawn until both an assay and a property are selected.
			if (assay != null && property != null) {
				_chartAssays.SetChartData(_scdModel.GetMicroCutChartData(assay, property), assay + " " + property);
			}
		}

		/// <summary>
		/// The charge stream of the selected crude column in the chart.
		/// </summary>
		private void ShowChargeStream() {
			CSimulationComponent simComponent = GetSimulationComponent(_listCrudeColumns.SelectedItem as string);
			// When there is no component or no first pass yet, the chart keeps whatever it showed
			// before.
			if (simComponent != null && simComponent.HasFirstPass) {
				_chartSimulation.SetChartData(_scdModel.GetChargeStreamChartData(simComponent.CrudeColumn),
				                              simComponent.Name + " charge stream");
			}
		}

		private string GetSelectedCrudeColumn() {
			// For example, with A and C checked, a selection of C returns C, while a selection of
			// B, which is unchecked, returns A.
			ArrayList crudeColumns = GetCheckedItems(_listCrudeColumns, null);
			string selected = _listCrudeColumns.SelectedItem as string;
			if (selected != null && crudeColumns.Contains(selected)) {
				return selected;
			}
			return crudeColumns.Count > 0 ? (string) crudeColumns[0] : null;
		}

		private CSimulationComponent GetSimulationComponent(string crudeColumn) {
			// A linear search by name. It returns null when no model or components are loaded,
			// when no name matches, or when the name is null.
			if (_scdModel != null && _scdModel.ScdSimulationComponents != null) {
				foreach (CSimulationComponent simComponent in _scdModel.ScdSimulationComponents) {
					if (simComponent.Name.Equals(crudeColumn)) {
						return simComponent;
					}
				}
			}
			return null;
		}

		#endregion

		#region Helpers

		private static ToolStripMenuItem AddMenuItem(ToolStripMenuItem menu, string text, EventHandler onClick) {
			ToolStripMenuItem item = new ToolStripMenuItem(text, null, onClick);
			menu.DropDownItems.Add(item);
			return item;
		}

		private static Bitmap CreateImage(Color color) {
			// A 10 by 10 square with a 3-pixel margin inside a 16 by 16 transparent bitmap. The
			// graphics object and brush are disposed, and the bitmap goes to the caller.
			Bitmap image = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(image))
			using (SolidBrush brush = new SolidBrush(color)) {
				graphics.FillRectangle(brush, 3, 3, 10, 10);
			}
			return image;
		}

		private static GroupBox CreateGroup(string text, Control list, int height) {
			GroupBox group = new GroupBox();
			group.Text   = text;
			// A positive height docks the group to the top at that height; 0 makes it fill the
			// remaining space, and the height is ignored.
			group.Dock   = height > 0 ? DockStyle.Top : DockStyle.Fill;
			group.Height = height;
			list.Dock    = DockStyle.Fill;
			group.Controls.Add(list);
			return group;
		}

		private static void LoadList(ListBox list, string[] items) {
			// A null array just empties the list.
			list.Items.Clear();
			if (items != null) {
				list.Items.AddRange(items);
			}
		}

		/// <summary>
		/// The checked items, with the check that is being changed.
		/// </summary>
		private static ArrayList GetCheckedItems(CheckedListBox list, ItemCheckEventArgs e) {
			ArrayList items = new ArrayList();
			for (int i = 0; i < list.Items.Count; i++) {
				// During ItemCheck, GetItemChecked still reports the old state, so the changing
				// item's NewValue is used in its place. The result keeps the list's order; with e
				// null it is simply the current checked items.
				bool isChecked = e != null && i == e.Index ? e.NewValue == CheckState.Checked : list.GetItemChecked(i);
				if (isChecked) {
					items.Add(list.Items[i]);
				}
			}
			return items;
		}

		private void SetRunEnabled(bool isEnabled) {
			_menuRunSolve.Enabled   = isEnabled;
			_menuRunEOSolve.Enabled = isEnabled;
			_menuRunReset.Enabled   = isEnabled;
			_menuRunSync.Enabled    = isEnabled;
		}

		private void AddGridColumn(string name, string header, Type valueType, bool isReadOnly) {
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.Name       = name;
			column.HeaderText = header;
			column.ValueType  = valueType;
			column.ReadOnly   = isReadOnly;
			column.SortMode   = DataGridViewColumnSortMode.NotSortable;
			if (valueType == typeof(double)) {
				// For example, G6 shows 0.123456789 as 0.123457.
				column.DefaultCellStyle.Format = "G6";
			}
			_gridSimulation.Columns.Add(column);
		}

		private void FillGridRow(int rowIndex, ISimulationCrudeColumn crudeColumn, object product, string name,
		                         double yieldValue, double spgValue, double[] cutValues, Hashtable propertyValues) {
			// Rows are reused by index and added one at a time when rowIndex reaches the row
			// count, so callers must write indexes in order from 0.
			if (rowIndex >= _gridSimulation.Rows.Count) {
				_gridSimulation.Rows.Add();
			}
			DataGridViewRow row = _gridSimulation.Rows[rowIndex];
			// Read back by OnGridValueChanged and OnGridSelect to find the column and product
			// behind a row.
			row.Tag = new object[] { crudeColumn, product };
			row.Cells[0].Value = crudeColumn.Name;
			row.Cells[1].Value = name;
			row.Cells[2].Value = yieldValue;
			row.Cells[3].Value = spgValue;
			// Cells 4 to 7 follow InitializeGrid's order (ECP, ECP offset, SI top, SI bottom), so
			// cutValues needs four entries. A null array empties and locks these cells.
			for (int i = 0; i < 4; i++) {
				row.Cells[4 + i].Value    = cutValues == null ? null : (object) cutValues[i];
				row.Cells[4 + i].ReadOnly = cutValues == null;
			}
			for (int i = FixedGridColumns; i < _gridSimulation.Columns.Count; i++) {
				// Each property column is looked up by its name; a missing entry, or one that is
				// not ISimulationData, leaves the cell empty.
				ISimulationData data = propertyValues[_gridSimulation.Columns[i].Name] as ISimulationData;
				row.Cells[i].Value = data == null ? null : (object) data.DataValue;
			}
		}

		#endregion
	}
}
