/*
 * Declares the model behind an SCD file. It covers open, add, edit, exclude and remove, several
 * save forms, close, configuration state, and solving a selected crude column. Most operations
 * return an Int32 status. AddSCDView attaches a view to the model.
 */
using System;
using System.Collections;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Summary description for ISCDModel.
	/// </summary>
	public interface ISCDModel
	{
		String FileName { get; set; }
		Boolean IsFileOpen { get; }

		CSCDComponent ScdComponent { get; set; }

		Int32 OpenFile(String fileName);
		Int32 Add(CSCDBase scdObject, CSCDBase scdParent);
		Int32 Edit(CSCDBase scdObject, CSCDBase scdParent);
		Int32 Exclude(CSCDBase scdObject);
		Int32 Remove(CSCDBase scdObject);
		Int32 SaveFile();
		Int32 SaveAsFile(String fileName);
		Int32 SavePrunedFile(String fileName);
		Int32 SaveXLP(String fileName);
		Int32 Close();
		/// <summary>
		/// Takes the path of the tree node as a string, along with the object itself.
		/// </summary>
		Int32 SetSCDObjectConfigState(CSCDBase scdObject, string treeNodePath, int configState);
		String[] GetBlendRules();
		String[] GetCrudeTypes();

		Int32 Solve(String selectedCrudeColumn);
		Int32 EOSolve(String selectedCrudeColumn);
        /// <summary>
        /// Unlike Solve and EOSolve, this takes a CSimulationComponent rather than a column name.
        /// </summary>
        Int32 FirstPassSolve(CSimulationComponent selectedCrudeColumn);
        Int32 SyncSimulationToModel();
        Int32 UpdateGrid(ArrayList crudeColumns);

        void AddSCDView(ISCDView scdView);
    }
}
