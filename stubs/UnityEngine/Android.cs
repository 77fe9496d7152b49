// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
namespace UnityEngine
{
    // Java objects of a device with no packages installed: every object answer is another empty
    // object, and every number (such as a list's "size") is 0.
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(); }
        public FieldType Get<FieldType>(string fieldName) { return Answer<FieldType>(); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(); }

        static T Answer<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
