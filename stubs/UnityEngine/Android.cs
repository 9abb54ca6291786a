// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject, reduced to the game's Android activity
// (a device with an ad service is not rebuilt). The activity answers every call at once, as the
// native side does, through the "AndroidHelper" object; "Exit" quits the application.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Host only: while true the activity answers "FailCallback" instead of "SuccCallback".
        /// </summary>
        public static bool Fail;

        /// <summary>
        /// Host only: each call made, as "method arg arg".
        /// </summary>
        public static readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();

        public void Call(string methodName, params object[] args)
        {
            Calls.Add(string.Join(" ", methodName, string.Join(" ", args)).Trim());
            if (methodName == "Exit")
            {
                Application.Quit();
                return;
            }
            GameObject helper = GameObject.Find("AndroidHelper");
            if (helper != null)
            {
                helper.SendMessage(Fail ? "FailCallback" : "SuccCallback");
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        /// <summary>
        /// Only UnityPlayer's "currentActivity" is known.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;
        }
    }
}
