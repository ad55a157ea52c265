using UnityEngine;

public class AnimatorUpdateAnimFinished : MonoBehaviour
{
    /* CONSTS */
    public const int kAllLayersIndex = -1;

    /* INSPECTOR SETTINGS */
    public string isAnimFinishedParameterName = "AnimFinished";
    [Tooltip("The index of the animator layer we are interested in or -1 to test all layers.")]
    public int layerIndex = kAllLayersIndex;

    /* COMPONENT REFS */
    Animator _animator = null;

    /* PRIVATEs */
    int _allAnimsFinishedParameterNameHash;

    /* UNITY CALLS */
    void Awake()
    {
        // Requires an Animator on this object; Update uses it every frame.
        _animator = GetComponent<Animator>();

        // Hashed once here, so later changes to the parameter name have no effect.
        _allAnimsFinishedParameterNameHash = Animator.StringToHash(isAnimFinishedParameterName);
    }

    /// <summary>
    /// Checked every frame, so the trigger is cleared as soon as any tracked animation runs again.
    /// </summary>
    void Update()
    {
        bool finished = false;
        if (layerIndex == kAllLayersIndex)
        {
            finished = _animator.AreAllAnimationsFinishedOnAllLayers();
        }
        else
        {
            finished = _animator.AreAllAnimationsFinishedOnLayer(layerIndex);
        }

        if (finished == true)
        {
            // Set a special trigger parameter. This will allow us to
            // automate animations to begin/end whenever this object is activated/deactivated 
            // (by simply looking at whether this trigger is set or not).
            _animator.SetTrigger(_allAnimsFinishedParameterNameHash);
        }
        else
        {
            _animator.ResetTrigger(_allAnimsFinishedParameterNameHash);
        }
    }
}
