/*
 * Read-only view of one simulated crude column: its name, its feed source, its mixer feeds, and
 * untyped lists of feeds, product cuts and pure products, with their counts.
 */
using System.Collections;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Summary description for ISimulationCrudeColumn.
	/// </summary>
	public interface ISimulationCrudeColumn
	{
		string Name { get; }
		string FeedSource { get; }

		CSimulationDataCollection MixerFeeds { get; }
		ArrayList Feeds { get; }
		ArrayList ProductCuts { get; }
		ArrayList PureProducts { get; }

		int NumPureProds { get; }
		int NumProdCuts { get; }
	}
}
