/*
 * Read-only name, tag and integer configuration state shared by SCD model objects.
 */
using System;

namespace SCDVisualization.SCDModel
{
	public interface ISCDBase
	{
		String Name { get; }
		String Tag { get; }
		Int32 ConfigState { get; }
	}
}
