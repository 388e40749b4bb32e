// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java VM on this platform, so each call fails as it does off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;

        internal AndroidJavaObject(string className) { m_className = className; }

        Exception NoJava() => new InvalidOperationException("AndroidJavaObject " + m_className + ": no Java VM on " + Application.platform);

        public T GetStatic<T>(string fieldName) { throw NoJava(); }

        public void CallStatic(string methodName, params object[] args) { throw NoJava(); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
