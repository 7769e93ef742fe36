// Stand-in for Unity's Input: touches, mouse and keys that a host feeds, each for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { B, UpArrow, DownArrow, LeftArrow, RightArrow }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}

	public static class Input
	{
		static List<Touch> touches = new List<Touch>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseHeld;
		static bool mouseWasHeld;
		public static Vector3 mousePosition;

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseHeld && !mouseWasHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !mouseHeld && mouseWasHeld;
		}

		// Feeding, for the next frame only.
		public static void AddTouch(Touch touch)
		{
			touches.Add(touch);
		}

		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		// The left button stays as set until set again.
		public static void SetMouseButton(bool held)
		{
			mouseHeld = held;
		}

		internal static void EndFrame()
		{
			// Touches last one frame here, unlike Unity, where a held finger stays listed with
			// phase Stationary until it lifts.
			touches.Clear();
			keysDown.Clear();
			mouseWasHeld = mouseHeld;
		}
	}
}
