/// <summary>
/// Base of the plain (non-component) controls: one instance each, made on first use.
/// </summary>
public class ControlsBase<T> : Util.Singleton<T> where T : new()
{
}
