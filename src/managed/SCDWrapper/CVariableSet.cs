namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// CVariableSet - Input or output variable set of the SCD model
	/// </summary>
	public class CVariableSet
        : CSCDBase
    {
		private int setHandle;
		private int setSize;

		/// <summary>
		/// Constructor
		/// </summary>
		public CVariableSet()
		{
			this.setHandle = 0;
			this.setSize   = 0;
		} // End of CVariableSet

        #region Properties

		/// <summary>
		/// Handle of the variable set in the SCD engine
		/// </summary>
		public int SetHandle
		{
			set { this.setHandle = value; }
			get { return this.setHandle; }
		} // End of SetHandle

		/// <summary>
		/// Number of variables in the set
		/// </summary>
		public int SetSize
		{
			set { this.setSize = value; }
			get { return this.setSize; }
		} // End of SetSize

        #endregion
    }
}
