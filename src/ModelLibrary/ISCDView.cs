/*
 * Declares what a view must provide to a controller or model. Most UI commands come as Enable and
 * Disable pairs. The view can also rebuild or clear a tree from a CSCDModel, fill lists of
 * simulation crude columns, simulation properties, assay crudes and assay properties, and drive a
 * results grid.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SCDVisualization.SCDModel;

namespace SCDVisualization
{
	/// <summary>
	/// Summary description for ISCDView.
	/// </summary>
	public interface ISCDView
	{
		void EnableTab();
		void DisableTab();

		void BuildTree(CSCDModel scdModel);
		void ClearTree();
		void EnableFileOpen();
		void DisableFileOpen();
		
		void EnableClose();
		void DisableClose();

		void EnableSave();
		void DisableSave();

		void EnableSaveAs();
		void DisableSaveAs();

		void EnableSavePruned();
		void DisableSavePruned();

		void EnableSaveXLP();
		void DisableSaveXLP();

		void EnableRunSolve();
		void DisableRunSolve();

        void EnableSaveMicrocut();
        void DisableSaveMicrocut();

		void EnableAdd();
		void DisableAdd();

		void EnableEdit();
		void DisableEdit();

		void EnableExclude();
		void DisableExclude();

		void EnableRemove();
		void DisableRemove();

		/// <summary>
		/// Sets the checked state of the exclude command, which is separate from the enabled state
		/// set by EnableExclude and DisableExclude.
		/// </summary>
		void CheckExclude();
		void UnCheckExclude();

		void UpdateViewStatus(String statusMsg);

		void LoadSimulationCrudeColumns(String[] crudeColumns);
		void LoadSimulationProperties(String[] properties);

		void LoadAssaysCrudes(String[] assays);
		void LoadAssaysProperties(String[] properties);

		/// <summary>
		/// The grid is set up for a yield basis given as a string.
		/// </summary>
		void InitializeGrid(String yieldBasis);
		void ClearGrid();
		void UpdateGridListView(ISimulationCrudeColumn crudeColumn);
		void UpdatePropertiesInGrid(String[] properties);
		/// <summary>
		/// Both grid updates take an untyped ArrayList, so the signature does not enforce the type
		/// of its elements.
		/// </summary>
		void UpdateGridDataTable(ArrayList crudeColumns);
		void UpdateGridData(ArrayList crudeColumns);

		void AddRecentFile(String fileName);
    }
}
