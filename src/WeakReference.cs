/// <summary>
/// A weak reference whose Target is null once the object has been collected.
/// </summary>
public class WeakReference<T> where T : class
{
    private readonly System.WeakReference<T> _reference;

    public WeakReference(T target)
    {
        _reference = new System.WeakReference<T>(target);
    }

    public T Target
    {
        get
        {
            _reference.TryGetTarget(out T target);
            return target;
        }
    }
}
