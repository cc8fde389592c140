/// <summary>
/// Base of the plain C# singletons (IOSHelper). No caller reaches an instance through it, so it
/// has no members.
/// </summary>
public class CSingleton<T>
{
}
