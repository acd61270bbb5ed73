// A plain stand-in for the Unity engine, which is not rebuilt here: only the members that the
// game's scripts call, plus what src/Program.cs needs to play the engine's part. There is no sound
// device, so an AudioSource prints a line when it starts or stops a sound.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
				if (component is T found)
					return found;
			return null;
		}

		// Calls the parameterless method of that name, public or not, on every component in the
		// order they were added.
		public void SendMessage(string methodName)
		{
			bool taken = false;
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (method == null)
					continue;
				taken = true;
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			if (!taken)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Component
	{
		public GameObject gameObject;

		public AudioSource audio
		{
			get { return gameObject.GetComponent<AudioSource>(); }
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class AudioClip
	{
		public string name;
		public float length;

		// A blank clip: it holds no samples, only its name and length.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;

		public void Play()
		{
			playing = true;
			Console.WriteLine(gameObject.name + (loop ? " loops " : " plays ") + clip.name);
		}

		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine(gameObject.name + " plays " + clip.name);
		}

		public void Stop()
		{
			if (playing)
				Console.WriteLine(gameObject.name + " stops " + clip.name);
			playing = false;
		}
	}

	public static class Time
	{
		// Set by the frame loop to the length of the frame.
		public static float deltaTime;
	}

	public static class Input
	{
		// Set by the frame loop to the keys that went down this frame.
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}

	public enum KeyCode
	{
		A, D, S, W, I, P,
		LeftArrow, RightArrow, UpArrow, DownArrow,
		Keypad0, Keypad4, Keypad5, Keypad6, Keypad8, KeypadEnter,
		Space, Period, Escape
	}

	public static class Mathf
	{
		public static float Floor(float f)
		{
			return MathF.Floor(f);
		}

		public static float Min(float a, float b)
		{
			return Math.Min(a, b);
		}

		public static float Max(float a, float b)
		{
			return Math.Max(a, b);
		}
	}

	public static class Random
	{
		// Uniform in [0, 1).
		public static float value
		{
			get { return System.Random.Shared.NextSingle(); }
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Application
	{
		// The frame loop ends when this is raised.
		public static event Action quitting;

		public static void Quit()
		{
			quitting?.Invoke();
		}
	}
}
