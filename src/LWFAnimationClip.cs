/*
 * Holds one playable clip: its frame range and name in animInfo, a clip type, an integer
 * playValue, and its events kept as both a list and a queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LWFAnimationClip {

	public LWFAnimationInfo animInfo;
	public LWFAnimationClipType clipType;
	public int playValue;
	public List<LWFEventInfo> eventList = new List<LWFEventInfo>();
	public Queue<LWFEventInfo> eventQueue = new Queue<LWFEventInfo>();

	
	/// <summary>
	/// Events are copied into a new list and a new queue in the same order; when events is null
	/// both stay empty.
	/// </summary>
	public LWFAnimationClip(LWFAnimationInfo animInfo, LWFAnimationClipType clipType, int playValue=0, List<LWFEventInfo> events=null)
	{
		this.animInfo = animInfo;
		this.clipType = clipType;
		this.playValue = playValue;
		if (events != null)
		{
			this.eventList = new List<LWFEventInfo>(events);
			this.eventQueue = new Queue<LWFEventInfo>(events);
		}
	}

	/// <summary>
	/// Builds an LWFAnimationInfo from the frame range, with no animation name and no events.
	/// </summary>
	public LWFAnimationClip(int startFrame, int frameCount, LWFAnimationClipType clipType, int playValue=0)
		: this(new LWFAnimationInfo(startFrame, frameCount), clipType, playValue)
	{

	}
}
