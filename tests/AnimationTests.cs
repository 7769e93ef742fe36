using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// LWFSprite on the LWF stand-in, by direct calls, with the flags files written here.
public class AnimationTests
{
	/// <summary>
	/// The assertions on currentFrame fit Walk spanning frames 1 to 6 and Jump 7 to 9. The event
	/// lines name frame 4 before frame 2, so the first test can show that events still fire in
	/// frame order.
	/// </summary>
	const string WalkAndJump = "ADDITIONALCOLORS,0,0\nWalk,1,6\nEVENT|Walk|second,4,0\nEVENT|Walk|first,2,0\nJump,7,3\n";
	List<string> seen = new List<string>();

	public AnimationTests()
	{
		Engine.Clear();
	}

	/// <summary>
	/// Swaps Console.Error for a StringWriter, so anything the stub Debug writes ends up in the
	/// returned string. ToolTests uses it too. The finally restores the real writer even when the
	/// action throws, because later tests share the console.
	/// </summary>
	public static string ErrorsOf(Action action)
	{
		TextWriter error = Console.Error;
		StringWriter captured = new StringWriter();
		Console.SetError(captured);
		try
		{
			action();
		}
		finally
		{
			Console.SetError(error);
		}
		return captured.ToString();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Each step is 1/60 s, so 60 calls advance one second of game time.
			Engine.RunFrame(1f / 60f);
		}
	}

	LWFSprite Sprite(string folder, string flags, string trackFlags = null)
	{
		// The sprite gets its paths relative to Resources and without extension, while the files
		// are written with .txt and .bytes. The movie file is left empty.
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
		Directory.CreateDirectory(dir);
		if (flags != null)
		{
			File.WriteAllText(Path.Combine(dir, "Flags.txt"), flags);
		}
		if (trackFlags != null)
		{
			File.WriteAllText(Path.Combine(dir, "TrackFlags.txt"), trackFlags);
		}
		File.WriteAllText(Path.Combine(dir, "Movie.bytes"), "");
		GameObject gameObject = new GameObject(folder);
		// The object is inactive when the component is added, so paths, trackObject and all three
		// callbacks are set before SetActive(true) turns it on.
		gameObject.SetActive(false);
		LWFSprite sprite = gameObject.AddComponent<LWFSprite>();
		sprite.animationFlagsPath = folder + "/Flags";
		sprite.animationBytesPath = folder + "/Movie";
		sprite.animationTextureFolder = folder + "/";
		sprite.trackObject = trackFlags != null;
		sprite.animationStartDelegate += a => seen.Add("start " + a);
		sprite.animationEventDelegate += e => seen.Add("event " + e);
		sprite.animationCompleteDelegate += a => seen.Add("complete " + a);
		gameObject.SetActive(true);
		return sprite;
	}

	[Fact]
	public void FlagsFileAnimationsPlayQueueFireEventsInFrameOrderAndEndTheirLoops()
	{
		LWFSprite sprite = Sprite("Anim", WalkAndJump);
		Assert.True(sprite.useAdditionalColor);
		sprite.PlayAnimation("Walk", LWFAnimationClipType.PlayOnce);
		// Jump loops twice once Walk ends: 6 Walk frames plus 2×3 Jump frames fit well inside 60.
		// Seen holds a single complete Jump, after the last loop, not one per loop.
		sprite.QueueAnimation("Jump", LWFAnimationClipType.Loop, 2);
		sprite.SetDefaultAnimation("Walk");
		Frames(60);
		Assert.Equal(new[] { "start Walk", "event first", "event second", "complete Walk", "start Jump", "complete Jump" }, seen);
		Assert.Equal("Jump", sprite.currentAnimation);
		Assert.Equal(9, sprite.currentFrame);
		Assert.Equal("Walk", sprite.defaultAnimation);
		// A second sprite on the same folder reads the flags again and still gets the colour flag.
		Assert.True(Sprite("Anim", WalkAndJump).useAdditionalColor);
	}

	[Fact]
	public void MissingFlagsFileLogsAnErrorAndLeavesNoAnimations()
	{
		LWFSprite sprite = null;
		// The lambda assigns sprite, so the next call can use it after the load error.
		Assert.Contains("Failed to load <NoFlags/Flags>", ErrorsOf(() => sprite = Sprite("NoFlags", null)));
		Assert.Contains("<Walk> animation info does not exist", ErrorsOf(() => sprite.PlayAnimation("Walk", LWFAnimationClipType.Loop)));
		Frames(2);
		Assert.Null(sprite.currentAnimation);
	}

	[Fact]
	public void StopClipLandsOnItsFrameWithinTheRangeAndPlayResumesIt()
	{
		LWFSprite sprite = Sprite("StopAt", WalkAndJump);
		sprite.PlayAnimation("Walk", LWFAnimationClipType.Stop, 3);
		Frames(10);
		Assert.Equal(3, sprite.currentFrame);
		Assert.False(sprite.isPlaying);
		// A stop frame past the clip's end lands on its last frame, 6.
		sprite.PlayAnimation("Walk", LWFAnimationClipType.Stop, 50);
		Frames(2);
		Assert.Equal(6, sprite.currentFrame);
		sprite.SetAnimationFrame(4);
		sprite.Play();
		Frames(10);
		Assert.Contains("complete Walk", seen);
		// Resuming from frame 4 skips the event on frame 2.
		Assert.DoesNotContain("event first", seen);
		sprite.Stop();
		Assert.Equal("None", sprite.currentAnimation);
		Assert.False(sprite.isPlaying);
	}

	[Fact]
	public void DelayedStartWaitsItsFramesAndSpeedScalesPlayback()
	{
		LWFSprite sprite = Sprite("Delay", WalkAndJump);
		sprite.PlayAnimation("Walk", LWFAnimationClipType.DelayStart, 6);
		// With a delay of 6, twelve frames are not enough to finish Walk, but 24 are.
		Frames(12);
		Assert.DoesNotContain("complete Walk", seen);
		Frames(12);
		Assert.Contains("complete Walk", seen);
		seen.Clear();
		// At double speed the six Walk frames finish within seven engine frames.
		sprite.SetAnimationSpeed(2f);
		sprite.PlayAnimation("Walk", LWFAnimationClipType.PlayOnce);
		Frames(7);
		Assert.Contains("complete Walk", seen);
	}

	[Fact]
	public void TrackingInfoGivesThePositionAndRotationOfTheCurrentFrame()
	{
		// Each tracking line holds a frame, x, y and a rotation in radians. Frame 1 gives (0.5,
		// 2), and π becomes 180 degrees on z. Frame 2 has no line, so the position reads as zero.
		LWFSprite sprite = Sprite("Track", WalkAndJump, "1,0.5,2,3.14159265\n4,1,-1,0\n");
		sprite.PlayAnimation("Walk", LWFAnimationClipType.Stop, 1);
		Frames(1);
		Assert.Equal(new Vector3(0.5f, 2f, 0f), sprite.GetTrackedItemPosition());
		Assert.Equal(180f, sprite.GetTrackedItemRotation().z, 3);
		sprite.SetAnimationFrame(2);
		Assert.Equal(Vector3.zero, sprite.GetTrackedItemPosition());
	}
}
