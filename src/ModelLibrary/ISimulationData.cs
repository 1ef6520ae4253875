namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Summary description for ISimulationData.
	/// </summary>
	public interface ISimulationData
	{
		/// <summary>
		/// Read-only pair of a name and a value; no setter is exposed.
		/// </summary>
		string Name { get; }
		double DataValue { get; }
	}
}
