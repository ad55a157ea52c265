using UnityEngine;
using Utils.Debug.Views;

public abstract class DebugViewBase : MonoBehaviour, IDebugView
{
    public abstract string viewName { get; }

    /// <summary>
    /// Holds the value OnViewShownValueChanged was last called for, so it runs only when isShown
    /// differs from it.
    /// </summary>
    bool _wasShown = false;
    bool _isShown = false;
    public bool isShown 
	{
        get { return _isShown; }
        set 
        {
            _isShown = value;
            // Disable unity GameObject's script component too 
            // (to avoid executing code and to save memory/resources, typical game optimization).
            enabled = value; 
            if (isShown != _wasShown) {
                OnViewShownValueChanged();
                _wasShown = isShown;
            }
        }
    }
    
    protected virtual void OnViewAwake() {}
	
    protected virtual void OnViewShownValueChanged() {}
	
    protected virtual void OnViewGUI() {}
	
    protected virtual void OnViewDestroy() {}
	
    void Awake()
    {
        // Starts disabled, since _isShown is false until the view is shown.
        enabled = _isShown; // set it using enabled property to make Behaviour's enabled status follow.
        OnViewAwake();
    }

    void OnDestroy()
    {
        OnViewDestroy();
    }

    void OnGUI()
    {
        if (isShown) {
            OnViewGUI();
        }
    }
}
