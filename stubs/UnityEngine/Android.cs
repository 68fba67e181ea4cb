// Stand-in for the Android device under the engine: AndroidJavaObject and AndroidJavaClass play the
// app's Android side. Every call is shown with its class, method and arguments (a Java object as its
// class; a C# dictionary, which JNI cannot take, throws as on the device); typed calls answer
// the type's default (false, 0, an empty string), so nothing reads as purchased. A bridge object
// keeps the game-object and callback-method names it is given. Billing answers unpaid: Alipay's pay
// calls back PAY_FAIL and its login calls back LOGIN_FAIL with 4000 (no Alipay client here). Callbacks
// arrive a frame later through the named object, as UnitySendMessage delivers them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		readonly string className;
		string gameObjectName = string.Empty, callbackMethodName = string.Empty;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
		}

		public void Call(string methodName, params object[] args) {
			Answer<object>(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args) {
			return Answer<T>(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args) {
			Answer<object>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			return Answer<T>(methodName, args);
		}

		public T GetStatic<T>(string fieldName) {
			return Default<T>(fieldName);
		}

		public void Dispose() {
		}

		T Answer<T>(string method, object[] args) {
			List<string> shown = new List<string>();
			foreach (object a in args) shown.Add(Show(a));
			Host.Print("[device] " + className + "." + method + "(" + string.Join(", ", shown) + ")");
			if (method == "setGameObjectName") gameObjectName = (string)args[0];
			else if (method == "setCallbackMethodName") callbackMethodName = (string)args[0];
			else if (method == "getGameObjectName") return (T)(object)gameObjectName;
			else if (method == "getCallbackMethodName") return (T)(object)callbackMethodName;
			else if (method == "pay" && className.EndsWith(".AndroidAlipayPay")) CallBack("PAY_FAIL", "4000");
			else if (method == "login" && className.EndsWith(".AndroidAlipayAuth")) CallBack("LOGIN_FAIL", "4000");
			return Default<T>(method);
		}

		void CallBack(string state, string args) {
			string simpleName = className.Substring(className.LastIndexOf('.') + 1);
			Host.SendNativeMessage(gameObjectName, callbackMethodName, simpleName + "-##-" + state + "-##-" + args);
		}

		T Default<T>(string member) {
			if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
			return default(T);
		}

		static string Show(object a) {
			if (a is string s) return "\"" + s + "\"";
			if (a is AndroidJavaObject o) return o.className;
			if (a is IDictionary) throw new Exception("JNI: Unknown argument type '" + a.GetType() + "'");
			return a == null ? "null" : a.ToString();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}
}
