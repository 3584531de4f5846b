/*
 * Hides its game object at Awake unless the running distribution from TibProxy is listed in
 * activeDistributions.
 */
using UnityEngine;
using System.Collections.Generic;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class ActiveDistributions : MonoBehaviour
{
	public List<DistributionType> activeDistributions;

	// Use this for initialization
	void Awake ()
	{
		if (!activeDistributions.Contains(TibProxy.Instance.distribution))
		{
			this.gameObject.SetActive(false);
		}
	}
}
