using System.Collections;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Summary description for ISimulationPureProduct.
	/// </summary>
	public interface ISimulationPureProduct
	{
		string Name { get; }
		double YieldValue { get; }
		double SpgValue { get; }
		/// <summary>
		/// Hashtable keys and values are untyped, so readers must cast each entry.
		/// </summary>
		Hashtable PropertyValues { get; }
	}
}
