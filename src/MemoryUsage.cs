/*
 * Shows Unity profiler memory figures in NGUI labels and refreshes them every updateInterval
 * seconds. OnEnable starts the UpdateLabels coroutine by name and OnDisable stops every coroutine
 * on this behaviour, so the loop runs only while the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class MemoryUsage : MonoBehaviour {
	
	public UILabel monoUsedSize;
	public UILabel monoHeapSize;
	public UILabel totalAllocated;
	public UILabel totalReserved;
	public UILabel totalUnusedReserved;
	public float updateInterval = 2f;
	

	private IEnumerator UpdateLabels() {
		while(true) {
			if(monoUsedSize) {
				// Unassigned labels are skipped. Byte counts get group separators, so 1234567
				// shows as 1,234,567 in an English culture.
				monoUsedSize.text = string.Format("{0:#,##0}", Profiler.GetMonoUsedSize());
			}
			if (monoHeapSize) {
				monoHeapSize.text = string.Format("{0:#,##0}", Profiler.GetMonoHeapSize());
			}
			if (totalAllocated) {
				totalAllocated.text = string.Format("{0:#,##0}", Profiler.GetTotalAllocatedMemory());
			}
			if (totalReserved) {
				totalReserved.text = string.Format("{0:#,##0}", Profiler.GetTotalReservedMemory());
			}
			if (totalUnusedReserved) {
				totalUnusedReserved.text = string.Format("{0:#,##0}", Profiler.GetTotalUnusedReservedMemory());
			}
			yield return new WaitForSeconds(updateInterval);
		}
	}

	void OnEnable() {
		StartCoroutine("UpdateLabels");
	}

	void OnDisable() {
		StopAllCoroutines();
	}
}
