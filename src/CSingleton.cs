/// <summary>
/// Plain C# singleton, made on first use of Ins.
/// </summary>
public class CSingleton<T> where T : new()
{
    private static T ins;

    public static T Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new T();
            }
            return ins;
        }
    }
}
