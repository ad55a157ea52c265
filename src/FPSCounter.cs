/*
 * Shows the average, highest and lowest frame rate over roughly the last fpsGraphHistoryTime
 * seconds of frame deltas. Update trims the list and OnGUI summarises it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	public float fpsGraphHistoryTime = 1f;

	public Rect fpsPos = new Rect(10f, 10f, 100f, 400f);

	private List<float> deltaTimes = new List<float>();

	private void Update()
	{
		deltaTimes.Add(Time.deltaTime);
		RemoveOldDeltaTimes();
	}

	private void RemoveOldDeltaTimes()
	{
		float totalTime = 0f;
		// Sums from the newest delta backwards. At the entry that first pushes the total past the
		// limit, everything older is dropped and that entry kept: limit 1 and [0.6, 0.5, 0.4, 0.3]
		// keeps [0.5, 0.4, 0.3].
		for (int i = deltaTimes.Count - 1; i >= 0; i--)
		{
			totalTime += deltaTimes[i];
			if (!(totalTime <= fpsGraphHistoryTime))
			{
				deltaTimes.RemoveRange(0, i);
				break;
			}
		}
	}

	private void OnGUI()
	{
		int count = deltaTimes.Count;
		float averageFPS = 0f;
		float maxFPS = 0f;
		float minFPS = 0f;
		if (count > 0)
		{
			float minDeltaTime = float.MaxValue;
			float maxDeltaTime = float.MinValue;
			float averageDeltaTime = 0f;
			foreach (float deltaTime in deltaTimes)
			{
				minDeltaTime = Mathf.Min(minDeltaTime, deltaTime);
				maxDeltaTime = Mathf.Max(maxDeltaTime, deltaTime);
				averageDeltaTime += deltaTime;
			}
			averageDeltaTime /= count;
			averageFPS = 1f / averageDeltaTime;
			maxFPS = 1f / minDeltaTime;
			minFPS = 1f / maxDeltaTime;
		}
		GUI.Label(fpsPos, "FPS\nAVG: " + $"{averageFPS:n1}" + "\nMAX: " + $"{maxFPS:n1}" + "\nMIN: " + $"{minFPS:n1}");
	}
}
