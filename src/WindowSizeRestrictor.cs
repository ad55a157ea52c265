/*
 * Enforces a minimum window size and, optionally, an aspect-ratio range in a windowed build.
 * Update notices a size change and waits until the new size has held for _applyRestrictionsDelay
 * unscaled seconds. It then applies the limits with Screen.SetResolution and raises
 * GraphicsSettingsChanged after two end-of-frame waits. It does nothing in the editor or in full
 * screen.
 */
using System.Collections;
using UnityEngine;

public class WindowSizeRestrictor : MonoBehaviour
{
	private const float kInvalidCurrChangeTime = -1f;

	public int minWidth;

	public int minHeight;

	public bool limitAspectRatio;

	public float maxAspectRatio;

	public float minAspectRatio;

	[SerializeField]
	private float _applyRestrictionsDelay = 0.25f;

	private float _currChangeTime = kInvalidCurrChangeTime;

	private int _currChangeWidth;

	private int _currChangeHeight;

	private int _prevWidth;

	private int _prevHeight;

	private float timeSinceCurrChange
	{
		get
		{
			if (!(_currChangeTime >= 0f))
			{
				return 0f;
			}
			return Time.unscaledTime - _currChangeTime;
		}
	}

	private void Start()
	{
		_prevWidth = Screen.width;
		_prevHeight = Screen.height;
	}

	private void Update()
	{
		if (Application.isEditor || Screen.fullScreen)
		{
			return;
		}
		int width = Screen.width;
		int height = Screen.height;
		if (width != _prevWidth || height != _prevHeight)
		{
			// Each new size, or a size that comes again after the restrictions were applied,
			// restarts the wait, so the restrictions apply only after the size has stayed the same.
			if (_currChangeTime < 0f || width != _currChangeWidth || height != _currChangeHeight)
			{
				_currChangeTime = Time.unscaledTime;
				_currChangeWidth = width;
				_currChangeHeight = height;
			}
			// Fires once the size has held for longer than the delay. Resetting the change time
			// marks this change as handled.
			if (!(timeSinceCurrChange <= _applyRestrictionsDelay))
			{
				_currChangeTime = kInvalidCurrChangeTime;
				ApplyRestrictions(ref width, ref height);
				Screen.SetResolution(width, height, fullscreen: false);
				_prevWidth = width;
				_prevHeight = height;
				StartCoroutine(DelayedTriggerEvent());
			}
		}
	}

	private IEnumerator DelayedTriggerEvent()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		DynamicEvent.Raise("GraphicsSettingsChanged");
	}

	private void ApplyRestrictions(ref int newWidth, ref int newHeight)
	{
		newWidth = Mathf.Max(newWidth, minWidth);
		newHeight = Mathf.Max(newHeight, minHeight);
		if (!limitAspectRatio || Application.isEditor)
		{
			return;
		}
		float widthChange = Mathf.Abs(newWidth - _prevWidth);
		// Adjusts whichever side changed less. With ratios 1.25 to 2, prev 1280x720 and new
		// 1000x900, width moved 280 and height 180. Height is therefore clamped to
		// ceil(1000/2)=500 through floor(1000/1.25)=800 and becomes 800.
		if (widthChange < Mathf.Abs(newHeight - _prevHeight))
		{
			int minWidthForHeight = Mathf.CeilToInt(minAspectRatio * newHeight);
			int maxWidthForHeight = Mathf.CeilToInt(maxAspectRatio * newHeight);
			newWidth = Mathf.Max(minWidth, Mathf.Clamp(newWidth, minWidthForHeight, maxWidthForHeight));
		}
		else
		{
			int minHeightForWidth = Mathf.CeilToInt(newWidth / maxAspectRatio);
			int maxHeightForWidth = Mathf.FloorToInt(newWidth / minAspectRatio);
			newHeight = Mathf.Max(minHeight, Mathf.Clamp(newHeight, minHeightForWidth, maxHeightForWidth));
		}
	}
}
