/// <summary>
/// A reference that does not keep its target alive; Target is null once the target has been
/// collected (or before one is set).
/// </summary>
public class WeakReference<T> where T : class
{
    readonly System.WeakReference _reference = new System.WeakReference(null);

    public T Target
    {
        get { return _reference.Target as T; }
        set { _reference.Target = value; }
    }
}
