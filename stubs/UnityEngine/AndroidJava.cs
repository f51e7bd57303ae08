// stand-in of UnityEngine.AndroidJavaObject, AndroidJavaClass and JavaVM: no Java side, calls are logged and answered by UnityHost.JavaAnswers
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// No Java object is created here: every call and field read is only logged and answered from
	/// UnityHost.JavaAnswers, else with a new handle object or the type's default, whereas Unity
	/// calls a real Java object through JNI.
	/// </summary>
	public class AndroidJavaObject
	{
		internal string sClass;
		internal string sWhat;

		public AndroidJavaObject(string className, params object[] args) { sClass = className; sWhat = className; }

		public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public FieldType Get<FieldType>(string fieldName) { return Answer<FieldType>(fieldName, new object[0]); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName, new object[0]); }

		public override string ToString() { return sWhat; }

		//logs "java: Class.member(args)"; the answer is the registered one, else a handle for an object, else the default
		T Answer<T>(string sMember, object[] args)
		{
			string sKey = sClass + "." + sMember;
			Debug.Write("java: " + sKey + "(" + string.Join(", ", (args ?? new object[0]).Select(Arg)) + ")");
			Func<object[], object> f;
			if (UnityHost.JavaAnswers.TryGetValue(sKey, out f))
			{
				object o = f(args);
				if (o == null) return default(T);
				if (o is T) return (T)o;
				return (T)Convert.ChangeType(o, typeof(T), CultureInfo.InvariantCulture);
			}
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				AndroidJavaObject h = new AndroidJavaObject(sClass);
				h.sWhat = sKey;
				return (T)(object)h;
			}
			return default(T);
		}

		static string Arg(object a)
		{
			if (a == null) return "null";
			if (a is bool) return (bool)a ? "true" : "false";
			return Convert.ToString(a, CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class JavaVM
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
