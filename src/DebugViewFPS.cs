/*
 * Shows frame-rate statistics over the last 30 real-time frame intervals. Update records the
 * wall-clock gap between frames in a fixed-size queue, and debugText turns those gaps into
 * current, best, worst and average rates.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugViewFPS : DebugViewTextBase
{
	private struct FPSInfo
	{
		public float currentFPS;

		public float maxFPS;

		public float minFPS;

		public float averageFPS;
	}

	private const int kMaxDeltaTimes = 30;

	private Queue<float> _deltaTimes = new Queue<float>(kMaxDeltaTimes);

	private float _prevRealTimeSinceStartup = -1f;

	public override string viewName => "FPS";

	private void Update()
	{
		// The first frame is skipped, and the first sample after the view is shown or hidden only
		// sets the baseline, so the gap across that change is not counted.
		if (Time.frameCount > 1)
		{
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			if (_prevRealTimeSinceStartup < 0f)
			{
				_prevRealTimeSinceStartup = realtimeSinceStartup;
				return;
			}
			float deltaTime = realtimeSinceStartup - _prevRealTimeSinceStartup;
			AddDeltaTimeToStore(deltaTime);
			_prevRealTimeSinceStartup = realtimeSinceStartup;
		}
	}

	protected override void OnViewShownValueChanged()
	{
		_prevRealTimeSinceStartup = -1f;
	}

	protected override string debugText
	{
		get
		{
			FPSInfo fpsInfo = CalculateFPSInfo();
			return "FPS: " + fpsInfo.currentFPS.ToString("0.00") + "\nMax: " + fpsInfo.maxFPS.ToString("0.00") + "\nMin: " + fpsInfo.minFPS.ToString("0.00") + "\nAvg: " + fpsInfo.averageFPS.ToString("0.00");
		}
	}

	private void AddDeltaTimeToStore(float deltaTime)
	{
		if (_deltaTimes.Count == kMaxDeltaTimes)
		{
			_deltaTimes.Dequeue();
		}
		_deltaTimes.Enqueue(deltaTime);
	}

	private FPSInfo CalculateFPSInfo()
	{
		FPSInfo result = default(FPSInfo);
		if (_deltaTimes.Count > 0)
		{
			// Intervals are gathered, not rates, so the shortest gap gives the highest rate: gaps
			// 0.02, 0.01, 0.04 give current 25, max 100, min 25 and average 1/(0.07/3), about
			// 42.86.
			result.maxFPS = float.MaxValue;
			foreach (float deltaTime in _deltaTimes)
			{
				result.currentFPS = deltaTime;
				result.maxFPS = Mathf.Min(result.maxFPS, deltaTime);
				result.minFPS = Mathf.Max(result.minFPS, deltaTime);
				result.averageFPS += deltaTime;
			}
			result.averageFPS /= _deltaTimes.Count;
			result.currentFPS = 1f / result.currentFPS;
			result.maxFPS = 1f / result.maxFPS;
			result.minFPS = 1f / result.minFPS;
			result.averageFPS = 1f / result.averageFPS;
		}
		return result;
	}
}
