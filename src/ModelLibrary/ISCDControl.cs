/*
 * Declares the commands a controller offers on a tree of SCD objects: opening, closing and several
 * save formats, adding, editing, excluding or removing objects, setting configuration state, and
 * solving one named crude column.
 */
using System;
using System.Windows.Forms;
using SCDVisualization.SCDModel;

namespace SCDVisualization
{
	/// <summary>
	/// Summary description for ISCDControl.
	/// </summary>
	public interface ISCDControl
	{
		void OpenFile();
		TreeNode Add(TreeNode tnObject, TreeNode tnParent);
		/// <summary>
		/// The node is passed by ref, so an implementation may replace the caller's TreeNode.
		/// </summary>
		int Edit(ref TreeNode tnObject, TreeNode tnParent);
		void Exclude(CSCDBase scdObject);
		void Remove(CSCDBase scdObject);
		void SaveFile();
		void SaveAsFile();
		void SavePrunedFile();
		void SaveXLP();
        /// <summary>
        /// Takes the names of the crude columns to write.
        /// </summary>
        void SaveMicrocutFile(string[] crudeColumns);
		void Close();
		void BuildContextMenu(TreeNode tnObject);
		void SetConfigState(int configState, ref TreeNode tnObject);
		String[] GetBlendRules();
        void Solve(string selectedCrudeColumn);
	}
}
