// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (the engine does not run here).
namespace UnityEngine
{
    /// <summary>There is no Java side: calls do nothing and return default values.</summary>
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
        public FieldType GetStatic<FieldType>(string fieldName) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
