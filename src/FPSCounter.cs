using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows average, max and min frame rate over roughly the last fpsGraphHistoryTime seconds.
/// </summary>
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

	/// <summary>
	/// Walks back from the newest entry and drops everything older than the entry that pushes the
	/// sum past the window. That entry stays. Example: with a 1 s window and ten 0.11 s frames,
	/// only the last ten remain.
	/// </summary>
	private void RemoveOldDeltaTimes()
	{
		float num = 0f;
		for (int num2 = deltaTimes.Count - 1; num2 >= 0; num2--)
		{
			num += deltaTimes[num2];
			if (!(num <= fpsGraphHistoryTime))
			{
				deltaTimes.RemoveRange(0, num2);
				break;
			}
		}
	}

	private void OnGUI()
	{
		int count = deltaTimes.Count;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		if (count > 0)
		{
			// Max rate comes from the shortest frame and min rate from the longest. With no
			// samples, all three show 0.
			float num4 = float.MaxValue;
			float num5 = float.MinValue;
			float num6 = 0f;
			foreach (float deltaTime in deltaTimes)
			{
				num4 = Mathf.Min(num4, deltaTime);
				num5 = Mathf.Max(num5, deltaTime);
				num6 += deltaTime;
			}
			num6 /= (float)count;
			num = 1f / num6;
			num2 = 1f / num4;
			num3 = 1f / num5;
		}
		GUI.Label(fpsPos, "FPS\nAVG: " + $"{num:n1}" + "\nMAX: " + $"{num2:n1}" + "\nMIN: " + $"{num3:n1}");
	}
}
