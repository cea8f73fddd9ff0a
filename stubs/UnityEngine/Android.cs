// Stand-in for the Unity engine: the Android bridge (AndroidJavaClass/Object/Proxy). There is no device
// behind it: calls do nothing and give the default of their type; an object-typed field is a bridge
// object with no device behind it either.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        internal string className { get; private set; }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Default<ReturnType>();
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Default<ReturnType>();
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return Default<FieldType>();
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Default<FieldType>();
        }

        public void Set<FieldType>(string fieldName, FieldType val)
        {
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
        }

        static T Default<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>A Java interface implemented in C#; nothing on the Java side calls it here.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }
    }
}
