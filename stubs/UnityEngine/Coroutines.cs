// Stand-in for the engine's coroutines, yield instructions and WWW (UnityEngine), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, stopped;
		object waitFor;
		int yieldFrame;
		float resumeAt;
		Coroutine waiter;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match) {
			foreach (var c in running) if (ReferenceEquals(c.owner, owner) && !c.done && match(c)) c.stopped = c.done = true;
		}

		void Advance() {
			while (true) {
				bool more = false;
				try { more = routine.MoveNext(); } catch (Exception e) { Debug.LogException(e); }
				if (stopped) return;
				if (!more) {
					done = true;
					if (waiter != null && !waiter.done) waiter.Advance();
					return;
				}
				object y = routine.Current;
				var inner = y as Coroutine;
				if (inner != null && inner.done) continue;
				if (inner != null) inner.waiter = this;
				waitFor = y;
				yieldFrame = Time.frameCount;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		// One coroutine pass.
		internal static void RunAll() {
			foreach (var c in running.ToArray()) {
				if (c.done || c.waitFor is Coroutine) continue;
				if (Time.frameCount <= c.yieldFrame) continue;
				if (c.waitFor is WaitForSeconds && Time.time < c.resumeAt) continue;
				if (c.waitFor is WWW && !((WWW)c.waitFor).isDone) continue;
				c.Advance();
			}
			running.RemoveAll(c => c.done);
		}
	}

	public class WWW : IDisposable {
		public WWW(string url) {
			this.url = url;
			if (url.StartsWith("file://")) {
				string path = url.Substring(7);
				if (File.Exists(path)) bytes = File.ReadAllBytes(path);
				else error = "Couldn't open file " + path;
			} else error = "Cannot connect to destination host";
		}
		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}
}
