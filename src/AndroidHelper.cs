/*
 * Lets game code call Java methods by name on two objects: the current Unity activity, and the
 * object returned by a static getInstance call on a configured SDK class. Each call builds a fresh
 * AndroidJavaClass to look up its target. The string overloads pass either no argument or one
 * string. The generic overloads forward any argument list and return a typed value. The
 * string-returning Other call checks for Android, the Base calls check for any mobile platform,
 * and the rest check nothing.
 */
using UnityEngine;

public class AndroidHelper : MonoBehaviour
{
    /// <summary>
    /// Java class and the name of its static field holding the running activity.
    /// GetAndroidBaseObject reads this field rather than calling a method.
    /// </summary>
    public static string baseClassName = "com.unity3d.player.UnityPlayer";
    public static string baseGetInsName = "currentActivity";

    /// <summary>
    /// Java class and the static factory method that GetAndroidOtherObject calls with no arguments.
    /// </summary>
    public static string otherClassName = "com.xxx.sdk.auth.XeaDataWrapper";
    public static string otherGetInsName = "getInstance";

    /// <summary>
    /// 得到主对象
    /// </summary>
    /// <returns></returns>
    public static AndroidJavaObject GetAndroidBaseObject()
    {
        AndroidJavaClass jc = new AndroidJavaClass(baseClassName);
        return jc.GetStatic<AndroidJavaObject>(baseGetInsName);
    }

    /// <summary>
    /// 得到Other对象
    /// </summary>
    /// <returns></returns>
    public static AndroidJavaObject GetAndroidOtherObject()
    {
        AndroidJavaClass jc = new AndroidJavaClass(otherClassName);
        return jc.CallStatic<AndroidJavaObject>(otherGetInsName);
    }

    /// <summary>
    /// 调用Other对象中的方法
    /// </summary>
    /// <param name="method"></param>
    /// <param name="str"></param>
    public static void CallFuncInOther(string method,string str = "")
    {
        AndroidJavaObject jo = GetAndroidOtherObject();
        // An empty str means a no-argument Java call, so an empty string can never be sent as an
        // argument. For example, ("init") calls init() while ("init","x") calls init(String).
        if (str == string.Empty)
        {
            jo.Call(method);
        }else 
        {
            jo.Call(method, str);
        }
    }

    /// <summary>
    /// 获取Other对象中方法的返回值
    /// </summary>
    /// <param name="method"></param>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string CallReturnFuncInOther(string method, string str = "")
    {
        // Off Android this returns a marker string instead of calling anything. On Android, a
        // failed call returns an empty string.
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                AndroidJavaObject jo = GetAndroidOtherObject();
                string result = string.Empty;
                if (str == string.Empty)
                {

                    result = jo.Call<string>(method);
                }
                else
                {
                    result = jo.Call<string>(method, str);
                }
                return result;
            }catch(System.Exception)
            {
                return string.Empty;
            }
        }

        return method + "---Not Correct Platform";
    }



    /// <summary>
    /// Returns true once the call is made on a mobile platform. Elsewhere it only logs the name and
    /// returns false.
    /// </summary>
    public static bool CallFuncInBase(string method,string str = "")
    {
        
        if (Application.isMobilePlatform)
        {
            AndroidJavaObject jo = GetAndroidBaseObject();
            if (str == string.Empty)
            {
                jo.Call(method);
            }
            else
            {
                jo.Call(method, str);
            }
            return true;
        }else
        {
            Debug.Log("CallAndroid>>" + method);
        }
        return false;
    }

    /// <summary>
    /// Off mobile it returns the method name plus a marker, e.g. "getId---Not Correct Platform", so
    /// callers still get a non-empty string. Java exceptions are not caught here.
    /// </summary>
    public static string CallReturnFuncInBase(string method, string str = "")
    {
        if (Application.isMobilePlatform)
        {
            AndroidJavaObject jo = GetAndroidBaseObject();
            string result = string.Empty;
            if (str == string.Empty)
            {
                result = jo.Call<string>(method);
            }
            else
            {
                result = jo.Call<string>(method, str);
            }
            return result;
        }
        else
        {
            Debug.Log("CallAndroid>>" + method);
        }
        return method+ "---Not Correct Platform";
    }

    /// <summary>
    /// 调用Other对象中方法，带泛型返回值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="method"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public static T CallFuncInOther<T>(string method,params object[] args)
    {
        // The args array becomes the Java argument list, and the bridge converts the result to T.
        AndroidJavaObject jo = GetAndroidOtherObject();
        return jo.Call<T>(method, args);
    }

    public static T CallFuncInBase<T>(string method,params object[] args)
    {
        AndroidJavaObject jo = GetAndroidBaseObject();
        return jo.Call<T>(method, args);
    }


}
