using System;
using UnityEngine;

/// <summary>
/// Counts scaled time while started, raising OnComplete each time the duration passes, up to the
/// number of loops set. Its owner calls Loop once a frame.
/// </summary>
public class Timer
{
    public event Action OnComplete;

    private float _duration;
    private int _loops;
    private float _elapsed;
    private int _completedLoops;
    private bool _running;

    public void Set(float duration, int loops)
    {
        _duration = duration;
        _loops = loops;
    }

    public void Reset()
    {
        _elapsed = 0f;
        _completedLoops = 0;
        _running = false;
    }

    public void Start()
    {
        _running = true;
    }

    public void Loop()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        while (_running && _elapsed >= _duration)
        {
            _elapsed -= _duration;
            _completedLoops++;
            _running = _completedLoops < _loops;
            OnComplete?.Invoke();
        }
    }
}
