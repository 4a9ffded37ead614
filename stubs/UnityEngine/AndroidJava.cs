// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity's Java bridge): there is no Java here, so a call returns the default unless whoever does the device's part has put in `answers` what that named Java method does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>();

        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            Func<object[], object> answer;
            return answers.TryGetValue(methodName, out answer) ? (T)answer(args) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }
}
