/*
 * Animates a RectTransform's anchored position and size from their current values to a layout that
 * a caller sets up inside a callback. Animate records the start, runs the callback to learn the
 * target, puts the start back and arms the timer. Update then eases between the two each frame. On
 * the final frame it resets the timer and fires a one-shot completion callback.
 */
using UnityEngine;

public class AnimatableRect : MonoBehaviour
{
	public delegate void AnimationCallback();

	private float _duration = 1f;

	private float _startTime = -1f;

	private bool _animating;

	private Vector3 _startAnchoredPosition;

	private Vector3 _targetAnchoredPosition;

	private Vector2 _startSize;

	private Vector2 _targetSizeDelta;

	private AnimationCallback _completionCallback;

	public float duration => _duration;

	public bool animating => _animating;

	public Vector3 targetAnchoredPosition => _targetAnchoredPosition;

	public Vector2 targetSizeDelta => _targetSizeDelta;

	public RectTransform rectTransform => transform as RectTransform;

	private void Update()
	{
		if (!animating)
		{
			return;
		}
		float value;
		if (duration > 0f)
		{
			// Elapsed fraction of the run: with duration 2 and 1 second elapsed it is 0.5, which
			// SmoothStep leaves at 0.5 while easing both ends.
			value = Mathf.Clamp01((Time.time - _startTime) / duration);
		}
		else
		{
			value = 1f;
		}
		float t = Mathf.SmoothStep(0f, 1f, value);
		rectTransform.anchoredPosition = Vector3.Lerp(_startAnchoredPosition, _targetAnchoredPosition, t);
		rectTransform.sizeDelta = Vector2.Lerp(_startSize, _targetSizeDelta, t);
		if (value >= 1f)
		{
			_animating = false;
			_duration = 1f;
			_startTime = -1f;
			if (_completionCallback != null)
			{
				// The field is cleared before the call, so the callback can start a new Animate
				// and set its own completion callback.
				AnimationCallback completionCallback = _completionCallback;
				_completionCallback = null;
				completionCallback();
			}
		}
	}

	public void Animate(float duration, AnimationCallback animCallback, AnimationCallback completeCallback = null)
	{
		_animating = false;
		if (duration <= 0f)
		{
			animCallback();
			if (completeCallback != null)
			{
				completeCallback();
			}
			return;
		}
		_animating = true;
		_startAnchoredPosition = rectTransform.anchoredPosition;
		_startSize = rectTransform.sizeDelta;
		animCallback();
		_targetAnchoredPosition = rectTransform.anchoredPosition;
		_targetSizeDelta = rectTransform.sizeDelta;
		rectTransform.anchoredPosition = _startAnchoredPosition;
		rectTransform.sizeDelta = _startSize;
		_duration = duration;
		_startTime = Time.time;
		_completionCallback = completeCallback;
	}
}
