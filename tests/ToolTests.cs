using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// LineRendererScript, GHTool and LTBezier by direct calls, as a caller would make them.
public class ToolTests
{
	public ToolTests()
	{
		Engine.Clear();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame(1f / 60f);
		}
	}

	static LineRendererScript Trail()
	{
		GameObject gameObject = new GameObject("Trail");
		// The LineRenderer is added first, so LineRendererScript finds it on the same object.
		gameObject.AddComponent<LineRenderer>();
		return gameObject.AddComponent<LineRendererScript>();
	}

	[Fact]
	public void SwipeTrailFollowsTheTouchFadesAndGivesItsDirection()
	{
		LineRendererScript trail = Trail();
		LineRenderer line = trail.GetComponent<LineRenderer>();
		// Before any touch, point 14 already sits at (14, 100, -1). After a start and updates it
		// holds the start point, while point 0 holds the newest one.
		Assert.Equal(new Vector3(14f, 100f, -1f), line.GetPosition(14));
		trail.StartLineRender(new Vector3(0f, 0f));
		for (int i = 1; i <= 3; i++)
		{
			trail.UpdateLineRender(new Vector3(i, 0.5f * i));
		}
		Assert.Equal(new Vector3(3f, 1.5f), line.GetPosition(0));
		Assert.Equal(new Vector3(0f, 0f), line.GetPosition(14));
		// From (0, 0) to (3, 1.5) is wider than high, so the direction is Right.
		Assert.Equal(JoyStickDirection.Right, trail.GetDirection());
		trail.FadeLineRender();
		// Fading pulls the line toward its newest point over about a second: unfinished after 30
		// frames, collapsed after 60. The zero-length line then reads as Up.
		Frames(30);
		Assert.NotEqual(new Vector3(3f, 1.5f), line.GetPosition(14));
		Frames(30);
		Assert.Equal(new Vector3(3f, 1.5f), line.GetPosition(14));
		Assert.Equal(JoyStickDirection.Up, trail.GetDirection());
	}

	[Fact]
	public void TrailDirectionCountsExactly45AsHorizontalAndARestartStopsTheFade()
	{
		LineRendererScript trail = Trail();
		trail.StartLineRender(new Vector3(0f, 0f));
		trail.UpdateLineRender(new Vector3(-1f, -1f));
		Assert.Equal(JoyStickDirection.Left, trail.GetDirection());
		trail.UpdateLineRender(new Vector3(-1f, -3f));
		// (-1, -1) lies exactly at 45 degrees and reads as Left; (-1, -3) is steeper and reads as
		// Down.
		Assert.Equal(JoyStickDirection.Down, trail.GetDirection());
		trail.FadeLineRender();
		Frames(6);
		// Starting a new line six frames into the fade stops it: after 60 more frames, point 14
		// still holds the new start (5, 5).
		trail.StartLineRender(new Vector3(5f, 5f));
		trail.UpdateLineRender(new Vector3(5f, 8f));
		Frames(60);
		Assert.Equal(new Vector3(5f, 5f), trail.GetComponent<LineRenderer>().GetPosition(14));
	}

	[Fact]
	public void TweensScaleAfterTheirDelayCompleteAndStop()
	{
		GameObject box = new GameObject("Box");
		GHTool.ScaleTo(box, new Vector3(3f, 3f, 3f), 1f);
		Frames(30);
		// Scaling from 1 to 3 over 1 s reaches about 2 after 30 frames and the end value after 61.
		Assert.Equal(2f, box.transform.localScale.x, 1);
		Frames(31);
		Assert.Equal(3f, box.transform.localScale.y);
		int completed = 0;
		GHTool.Scale(box, new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f), 0.5f, 0.25f, LeanTweenType.linear, () => completed++);
		// Scale sets its from value at once, dropping the box from 3 to 1. The scale holds at 1
		// for 14 frames, then reaches 2, and the callback has run once by frame 54.
		Assert.Equal(1f, box.transform.localScale.x);
		Frames(14);
		Assert.Equal(1f, box.transform.localScale.x);
		Frames(40);
		Assert.Equal(2f, box.transform.localScale.x);
		Assert.Equal(1, completed);
		GHTool.ScaleTo(box, new Vector3(5f, 5f, 5f), 1f);
		Frames(10);
		// StopTween freezes the scale where it is.
		GHTool.StopTween(box);
		float stopped = box.transform.localScale.x;
		Frames(30);
		Assert.Equal(stopped, box.transform.localScale.x);
		GameObject panel = new GameObject("Panel", typeof(RectTransform));
		// An object with a RectTransform scales the same way, down to 0.
		GHTool.ScaleTo(panel, new Vector3(0f, 0f, 0f), 0.5f, LeanTweenType.linear);
		Frames(31);
		Assert.Equal(0f, panel.GetComponent<RectTransform>().localScale.x);
	}

	[Fact]
	public void ChangeSpriteLoadsFromResourcesAndAMissingPathLeavesTheSprite()
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Icons");
		Directory.CreateDirectory(dir);
		// An empty png under Resources is enough for ChangeSprite, loading by path without
		// extension, to give a sprite named after the file. A missing path keeps the previous
		// sprite.
		File.WriteAllBytes(Path.Combine(dir, "star.png"), new byte[0]);
		Image image = new GameObject("Icon").AddComponent<Image>();
		GHTool.ChangeSprite(image, "Icons/star");
		Assert.Equal("star", image.sprite.name);
		GHTool.ChangeSprite(image, "Icons/missing");
		Assert.Equal("star", image.sprite.name);
		SpriteRenderer renderer = new GameObject("Renderer").AddComponent<SpriteRenderer>();
		GHTool.ChangeSprite(renderer, "Icons/star");
		Assert.Equal("star", renderer.sprite.name);
	}

	[Fact]
	public void NumbersAndTimesAreFormattedForDisplay()
	{
		// 1234567 shows as 1.23M, 125 s as minutes and seconds with an s suffix, and 4500 s as
		// 1h15m.
		Assert.Equal("1.23M", GHTool.ShowDoubleInShortString(1234567));
		Assert.Equal("02:05s", GHTool.ShowTimeIn_HHMM_AND_MMSS(125));
		Assert.Equal("1h15m", GHTool.ShowTimeIn_HHh_MMm(4500));
		Assert.Equal("1d 02:03:04", GHTool.ShowTimeSpan(new TimeSpan(1, 2, 3, 4)));
		Assert.Equal("26:03:04", GHTool.ShowTimeSpanHoursMinutesSeconds(new TimeSpan(26, 3, 4)));
		Assert.Equal("1:02:03", GHTool.ShowTimeSpanHoursMinutesSecondsNoLeadingZero(new TimeSpan(1, 2, 3)));
		Assert.Equal("26:03", GHTool.ShowTimeSpanHoursMinutes(new TimeSpan(26, 3, 0)));
		// 13:05 is written as 01:05pm.
		Assert.Equal("01:05pm", GHTool.ShowTimeSpanHoursMinutesAMPM(new TimeSpan(13, 5, 0)));
	}

	[Fact]
	public void ShortNumbersHandleSignSmallValuesAndErrors()
	{
		Assert.Equal("-1.50K", GHTool.ShowDoubleInShortString(-1500));
		// 0.5 shows as 0 and 999.9 as 999, cut rather than rounded up to 1.00K. NaN and infinity
		// get their own markers.
		Assert.Equal("0", GHTool.ShowDoubleInShortString(0.5));
		Assert.Equal("999", GHTool.ShowDoubleInShortString(999.9));
		Assert.Equal("1.00B", GHTool.ShowDoubleInShortString(1e9));
		Assert.Equal("???", GHTool.ShowDoubleInShortString(double.NaN));
		Assert.Equal("***", GHTool.ShowDoubleInShortString(double.PositiveInfinity));
	}

	[Fact]
	public void TimeFormatsSwitchAtAnHourAndADay()
	{
		Assert.Equal("59:59s", GHTool.ShowTimeIn_HHMM_AND_MMSS(3599));
		// From 3600 s the first format switches to hours and minutes with an m suffix. The h/m
		// format leaves out zero minutes.
		Assert.Equal("01:00m", GHTool.ShowTimeIn_HHMM_AND_MMSS(3600));
		Assert.Equal("59m", GHTool.ShowTimeIn_HHh_MMm(3599));
		Assert.Equal("1h", GHTool.ShowTimeIn_HHh_MMm(3600));
		Assert.Equal("23:59:59", GHTool.ShowTimeSpan(new TimeSpan(23, 59, 59)));
		// The day prefix appears only from one full day on, and noon counts as pm.
		Assert.Equal("1d 00:00:00", GHTool.ShowTimeSpan(TimeSpan.FromDays(1)));
		Assert.Equal("12:00pm", GHTool.ShowTimeSpanHoursMinutesAMPM(new TimeSpan(12, 0, 0)));
		Assert.Equal("11:59am", GHTool.ShowTimeSpanHoursMinutesAMPM(new TimeSpan(11, 59, 0)));
	}

	[Fact]
	public void RowsEnumsDictionariesAndListsAreParsed()
	{
		// The quoted field keeps its comma and loses its quotes.
		Assert.Equal(new[] { "a", "b,c", "d" }, GHTool.ParseRow("a,\"b,c\",d")[0..3]);
		Assert.Equal(JoyStickDirection.Left, GHTool.GetEnum(typeof(JoyStickDirection), "Left"));
		Dictionary<string, object> data = new Dictionary<string, object> { { "n", "5" }, { "b", true }, { "f", "1.5" }, { "d", "2026-01-02" }, { "s", "text" } };
		Assert.Equal(5, GHTool.GetIntFromDict("n", data));
		Assert.True(GHTool.GetBoolFromDict("b", data));
		Assert.Equal(1.5f, GHTool.GetFloatFromDict("f", data));
		Assert.Equal(new DateTime(2026, 1, 2), GHTool.GetDateTimeFromDict("d", data));
		Assert.Equal("text", GHTool.GetStringFromDict("s", data));
		Assert.Equal(5, GHTool.ConvertToIntDictionary(data)["n"]);
		Assert.True(GHTool.ConvertToBoolDictionary(data)["b"]);
		Assert.Equal(new DateTime(2026, 1, 2), GHTool.ConvertToTimeDictionary(data)["d"]);
		List<object> list = new List<object> { "1.5", 2, "true" };
		// As a number "true" becomes 0, as an int "1.5" becomes 0, and as a bool only "true" is
		// true, 2 giving false. Unparsable items in a string list become 0.
		Assert.Equal(new[] { 1.5, 2, 0 }, GHTool.ConvertToDoubleList(list));
		Assert.Equal(new[] { 0, 2, 0 }, GHTool.ConvertToIntList(list));
		Assert.Equal(new[] { false, false, true }, GHTool.ConvertToBoolList(list));
		Assert.Equal(new[] { 1.5, 0 }, GHTool.ParseStringToListDouble("1.5,x"));
		Assert.Equal(new[] { 1, 0, 3 }, GHTool.ParseStringToListInt("1,x,3"));
	}

	[Fact]
	public void MissingKeysWarnANullDictionaryLogsAnErrorAndUnknownEnumsAreNull()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		int value = 1;
		// A missing key logs its name and returns 0. Passing false as GetStringFromDict's third
		// argument logs nothing.
		Assert.Contains("Key does not exist in Dictionary data:x", AnimationTests.ErrorsOf(() => value = GHTool.GetIntFromDict("x", data)));
		Assert.Equal(0, value);
		Assert.Equal("", AnimationTests.ErrorsOf(() => GHTool.GetStringFromDict("x", data, false)));
		float number = 1f;
		// A null dictionary logs a different message and also gives 0.
		Assert.Contains("Dictionary data is null for x", AnimationTests.ErrorsOf(() => number = GHTool.GetFloatFromDict("x", null)));
		Assert.Equal(0f, number);
		// An unknown enum name gives null rather than throwing.
		Assert.Null(GHTool.GetEnum(typeof(JoyStickDirection), "Sideways"));
	}

	[Fact]
	public void QuotedFieldsKeepTheirCommasAndEmptyFieldsStay()
	{
		string[] row = GHTool.ParseRow("\"x,y,z\",,end,\"q\"");
		// The empty field between commas stays "". The array runs past the four fields, with null
		// at index 4.
		Assert.Equal(new[] { "x,y,z", "", "end", "q", null }, row[0..5]);
	}

	[Fact]
	public void BezierPointIsPlacedByArcLength()
	{
		// The end points are repeated as control points on a straight 3-unit line, so the length
		// is 3.
		LTBezier bezier = new LTBezier(new Vector3(0f, 0f), new Vector3(0f, 0f), new Vector3(3f, 0f), new Vector3(3f, 0f), 0.001f);
		Assert.Equal(3f, bezier.length, 2);
		// point spaces by arc length. The plain cubic 3·(3t²−2t³) would put t 0.25 at x 0.47, but
		// the result is 0.75, a quarter of the length; at 0.5 both give 1.5.
		Assert.Equal(0.75f, bezier.point(0.25f).x, 2);
		Assert.Equal(1.5f, bezier.point(0.5f).x, 2);
	}
}
