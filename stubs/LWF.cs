// Stand-in for the LWF runtime that LWFSprite extends: a movie of numbered frames at 30 a second.
// No rendering: the bytes file is only checked for, and no art is read, so the movie has no last frame.
using UnityEngine;

namespace LWF
{
	public class Movie
	{
		public int currentFrame = 1;
		public bool playing = true;
		public int totalFrames;
		internal float elapsed;

		public void GotoAndPlay(int frame)
		{
			GotoFrame(frame);
			playing = true;
		}

		public void GotoFrame(int frame)
		{
			currentFrame = frame;
			playing = false;
			elapsed = 0f;
		}

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class LWF
	{
		public Movie rootMovie = new Movie();
		public float tick = 1f / 30f;

		public void FitForHeight(float height)
		{
		}

		// Moves a playing movie on by the whole frames that the time covers.
		public void Exec(float time)
		{
			if (!rootMovie.playing || time <= 0f)
				return;
			rootMovie.elapsed += time;
			int frames = Mathf.FloorToInt(rootMovie.elapsed / tick);
			rootMovie.elapsed -= frames * tick;
			rootMovie.currentFrame += frames;
		}
	}
}

public class LWFObject : MonoBehaviour
{
	public LWF.LWF lwf;
	public bool callUpdate;

	public void Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate, int renderQueueOffset,
		Camera camera, object cameraObject, bool autoUpdate, bool useAdditionalColor, object textureLoader, object textureUnloader,
		object textureFactory, object fontFactory, object handler, object lwfCallback, string shaderName)
	{
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("LWF: can't load <" + path + ">");
			return;
		}
		lwf = new LWF.LWF();
		callUpdate = true;
	}

	public void UpdateLWF(float tick, int pointX, int pointY, bool press, bool release)
	{
		lwf.Exec(tick);
	}

	public virtual void Update()
	{
		if (callUpdate && lwf != null)
			UpdateLWF(Time.deltaTime, int.MinValue, int.MinValue, false, false);
	}
}
