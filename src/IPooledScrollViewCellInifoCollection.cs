using System.Collections.Generic;

/// <summary>
/// The entries a pooled scroll view shows, in display order. dataWasReset and dataWasModified
/// tell the view, when it polls them, that it must lay the entries out again.
/// </summary>
public interface IPooledScrollViewCellInifoCollection<T>
{
	int Count { get; }

	IEnumerable<T> values { get; }

	bool dataWasReset { get; }

	bool dataWasModified { get; }

	void Add(T cellInfo);
}
