/*
 * Read-only results for one product cut: yield, Spg, Sitop and Sibot. Ecp and Ecp offset each have
 * Lo and Up values. Property values are held in a Hashtable.
 */
using System.Collections;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Summary description for ISimulationProductCut.
	/// </summary>
	public interface ISimulationProductCut
	{
		string Name { get; }
		double YieldValue { get; }
		double SpgValue { get; }
		double EcpValue { get; }
		double EcpValueLo { get; }
		double EcpValueUp { get; }
		double SitopValue { get; }
		double SibotValue { get; }
		double EcpOffsetValue { get; }
		double EcpOffsetValueLo { get; }
		double EcpOffsetValueUp { get; }
		Hashtable PropertyValues { get; }
	}
}
