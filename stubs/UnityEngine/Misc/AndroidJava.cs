// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (the engine does not run here).
namespace UnityEngine
{
    /// <summary>There is no Java side: calls do nothing and return default values.</summary>
    public class AndroidJavaObject
    {
        [System.Obsolete("ZZUSE")] public void Call(string methodName, params object[] args) { }
        [System.Obsolete("ZZUSE")] public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        [System.Obsolete("ZZUSE")] public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
        [System.Obsolete("ZZUSE")] public FieldType GetStatic<FieldType>(string fieldName) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        [System.Obsolete("ZZUSE")] public AndroidJavaClass(string className) { }
    }
}
