// Stand-in for the Unity engine's services (UnityEngine, Unity 4 API): Social, which forwards to the active
// platform, and the Java bridge to an Android device. No device runs here: each construction and call is
// logged and answered by a new object standing for its result (a string field answers its own name).
using System;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
}

namespace UnityEngine {

	public static class Social {
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}

	public class AndroidJavaObject {
		readonly string name;

		AndroidJavaObject(string name, string line) {
			this.name = name;
			if (line != null) Engine.Log("android: " + line);
		}

		public AndroidJavaObject(string className, params object[] args) : this(className, "new " + className + "(" + Join(args) + ")") {
		}

		protected AndroidJavaObject(string className) : this(className, "class " + className) {
		}

		public T GetStatic<T>(string fieldName) {
			return Answer<T>(fieldName, null);
		}

		public T Call<T>(string methodName, params object[] args) {
			return Answer<T>(methodName, args);
		}

		public void Call(string methodName, params object[] args) {
			Answer<object>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			return Answer<T>(methodName, args);
		}

		T Answer<T>(string member, object[] args) {
			Engine.Log("android: " + name + "." + member + (args == null ? "" : "(" + Join(args) + ")"));
			if (typeof(T) == typeof(string)) return (T)(object)member;
			return (T)(object)new AndroidJavaObject(name + "." + member, (string)null);
		}

		static string Join(object[] args) {
			return string.Join(", ", args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).name : a.ToString().Replace("\n", "\\n")));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}
}
