// Stand-in for IUnified's IUnifiedContainer<T>, an inspector-serialisable holder of an interface
// reference; nothing calls a member of it.
public class IUnifiedContainer<TResult> where TResult : class
{
}
