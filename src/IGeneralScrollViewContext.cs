using System.Collections.Generic;

/// <summary>
/// What a GeneralScrollViewBase lists: its items, and whether they changed since they were last read.
/// </summary>
public interface IGeneralScrollViewContext<T>
{
	bool hasChanged { get; }

	IEnumerable<T> items { get; }
}
