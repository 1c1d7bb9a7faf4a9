// Stand-in for Unity's smaller pieces: Debug, Time, Input, yield instructions, WWW, audio, Animator,
// ParticleSystem, SpriteRenderer, Camera and the Android bridge (which is never taken here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class Debug {
		/// <summary>
		/// Writes to standard error with a level prefix, where Unity writes to its console and log
		/// file.
		/// </summary>
		public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
	}

	public class Time {
		public static float time { get { return (float)Player.sTime; } }
		public static float deltaTime { get { return Player.sDeltaTime; } }
	}

	public enum KeyCode {
		Escape = 27,
	}

	public class Input {
		/// <summary>
		/// Only Escape can ever report a press, on the frame PressEscape set, and every other key
		/// gives false, unlike Unity, which reports real key presses.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && Player.sEscapeFrame == Player.sFrame; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour mOwner;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal double mWaitUntil;
		internal int mWaitFrame;
		internal bool mDone;

		internal Coroutine() { }
	}

	// file:// URLs are read from disk at once, http(s):// ones with HttpClient in the background.
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient sHttp = new HttpClient();
		readonly Task mTask;
		byte[] mBytes;
		string mError;

		public WWW(string url) {
			try {
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
					Uri uri;
					mBytes = File.ReadAllBytes(Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.LocalPath : url.Substring(7));
				} else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
					mTask = Task.Run(async () => {
						try {
							mBytes = await sHttp.GetByteArrayAsync(url);
						} catch (Exception e) {
							mError = e.Message;
						}
					});
				} else {
					mError = "unsupported URL " + url;
				}
			} catch (Exception e) {
				mError = e.Message;
			}
		}

		bool isDone { get { return mTask == null || mTask.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public byte[] bytes { get { return isDone && mBytes != null ? mBytes : new byte[0]; } }
		public string error { get { return isDone ? mError : null; } }
		// Nothing native to release here.
		public void Dispose() { }
	}

	// Records what it played (clip names) in `played`.
	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public List<string> played = new List<string>();

		/// <summary>
		/// Stays true after Play until Stop, while in Unity it turns false once a clip that does
		/// not loop has finished.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = clip != null;
			if (clip != null) {
				played.Add(clip.name);
			}
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip) {
			if (clip != null) {
				played.Add(clip.name);
			}
		}
	}

	public struct AnimatorClipInfo { }

	// Records triggers, bools and the played state; one clip plays once a state has been played.
	public class Animator : Behaviour {
		public List<string> triggers = new List<string>();
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public string state;
		float mSpeed = 1;

		public float speed { get { return mSpeed; } set { mSpeed = value; } }

		public void Play(string stateName) { state = stateName; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
			return state != null || triggers.Count > 0 ? new AnimatorClipInfo[1] : new AnimatorClipInfo[0];
		}
	}

	public sealed class ParticleSystem : Component {
		/// <summary>
		/// Play and Pause have empty bodies, while Unity's start and pause the emission of
		/// particles.
		/// </summary>
		public void Play() { }
		public void Pause() { }
	}

	public sealed class SpriteRenderer : Component {
		public Sprite sprite { get; set; }
	}

	public sealed class Camera : Behaviour {
		static Camera sMain;

		// Created on first use.
		public static Camera main {
			get {
				if (sMain == null) {
					GameObject go = new GameObject("Main Camera");
					go.tag = "MainCamera";
					sMain = go.AddComponent<Camera>();
				}
				return sMain;
			}
		}
	}

	public class AndroidJavaObject {
		internal AndroidJavaObject() { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw new NotSupportedException("no Android player here"); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw new NotSupportedException("no Android player here"); }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) { throw new NotSupportedException("no Android player here: " + className); }
	}
}
