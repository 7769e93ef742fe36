/*
 * LWFAnimationInfo describes frameCount frames from startFrame, with an optional animation name
 * and event list; LWFEventInfo pairs an event id with an integer start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LWFAnimationInfo {

	public int startFrame;
	public int frameCount;
	
	public string animation;
	public List<LWFEventInfo> eventList = new List<LWFEventInfo>();

	/// <summary>
	/// Leaves frames at 0, the name null and the event list empty.
	/// </summary>
	public LWFAnimationInfo()
	{
	} 
	
	public LWFAnimationInfo(int startFrame, int frameCount, string animation=null)
	{
		this.startFrame = startFrame;
		this.frameCount = frameCount;
		this.animation = animation;
	} 
}

public class LWFEventInfo {
	
	public string eventID;
	public int eventStart;

	public LWFEventInfo(string eventID, int eventStart)
	{
		this.eventID = eventID;
		this.eventStart = eventStart;
	} 
}
