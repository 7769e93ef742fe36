/*
 * A Unity component that plays LWF animations as clips pulled from a queue. Animation names, frame
 * ranges and frame events come from a text flags file. That file is parsed once per path into
 * static dictionaries shared by every instance. The Play and Queue methods only rearrange the
 * queue; Update starts each dequeued clip by its type, fires events as frames pass and loops,
 * holds or ends it. Update then advances the movie by scaled time, never past the clip's end
 * frame. Optional tracking data gives a position and rotation per frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class LWFSprite : LWFObject
{
	#region inspector values

	/// <summary>
	/// Read only in Awake: load, then either queue the whole movie looped or once, or stop.
	/// </summary>
	public bool loadOnStart = true;
	public bool playOnStart = true;
	public bool loopedOnStart = true;
	
	// asset file locations
	public string animationBytesPath;
	public string animationTextureFolder;
	public string animationFlagsPath;
	
	public float defaultScale = 1;
	
	public bool useAdditionalColor = false;
	public bool trackObject = false;
	
	/// <summary>
	/// Start fires when Update begins a dequeued clip. Complete fires when a PlayOnce clip or a
	/// limited Loop clip ends. Event receives the eventID of each frame event reached.
	/// </summary>
	public Action<string> animationStartDelegate;
	public Action<string> animationCompleteDelegate;
	public Action<string> animationEventDelegate;
	
	#endregion
	
	#region internal vars
	
	// animation info
	protected static Dictionary<string, Dictionary<string, LWFAnimationInfo>> allAnimations = new Dictionary<string, Dictionary<string, LWFAnimationInfo>>();
	/// <summary>
	/// Flags paths already parsed. The second set holds paths whose file had an ADDITIONALCOLORS
	/// row, so a later instance skipping the parse still turns on useAdditionalColor.
	/// </summary>
	protected static HashSet<string> allLoadedFlags = new HashSet<string>();
	protected static HashSet<string> allAdditionalColorFlags = new HashSet<string>();
	
	/// <summary>
	/// Update dequeues only when currentAnimationClip is null.
	/// </summary>
	public Queue<LWFAnimationClip> animationQueue = new Queue<LWFAnimationClip>();
	/// <summary>
	/// Multiplies Time.deltaTime both for the movie advance and for DelayStart timing.
	/// </summary>
	protected float playSpeed = 1f; // current animation play speed
	/// <summary>
	/// Reported by currentAnimation when no clip is active; Stop resets it.
	/// </summary>
	protected string lastClip = "None";

	// points for current animation
	protected int startFrame;
	protected int endFrame;
	
	/// <summary>
	/// Seconds of scaled time not yet turned into whole delay frames.
	/// </summary>
	protected float delayStartTimer = 0;
	// tracking info
	protected Dictionary<int, Vector3> trackedItemPositions;
	protected Dictionary<int, Vector3> trackedItemRotations;

	#endregion
	
	#region Public Properties
	
	// frame of current animation
	public int currentFrame
	{
		get
		{
			// Reads 0 before the movie is loaded.
			return (lwf != null ? lwf.rootMovie.currentFrame : 0);
		}
	}
	
	public bool isPlaying
	{
		get
		{
			return ( lwf!= null ? lwf.rootMovie.playing : false);
		}
	}
	
	// animation currently playing
	public LWFAnimationClip currentAnimationClip
	{
		get;
		private set;
	}
	
	public string defaultAnimation
	{
		get;
		private set;
	}
	
	public string currentAnimation
	{
		get
		{
			return (currentAnimationClip != null ? currentAnimationClip.animInfo.animation : lastClip);
		}
	}
	
	#endregion
	
	#region Properties

	/// <summary>
	/// Both flags choose the shader name in Initialize, and useLWFShader wins over
	/// useSeparateMaterials.
	/// </summary>
	public bool useSeparateMaterials = false; // using shader with rip material
	public bool useLWFShader = false;
	
	#endregion
	
	protected virtual void Awake()
	{
		transform.localScale = new Vector3(defaultScale, defaultScale, defaultScale);
		
		// If loading is skipped, lwf stays null and the parameterless play calls below enqueue
		// nothing.
		if (loadOnStart)
		{
			Initialize();
		}
		
		if (playOnStart)
		{
			if (loopedOnStart)
			{
				PlayLoopedClip();
			}
			else
			{
				PlayClipOnce();
			} 
		}
		else
		{
			Stop();
		}
	}
	
	#region Main Functions
	
	public override void Update()
	{
		// Nothing runs, not even the queue, until the movie exists and callUpdate is set.
		if (!callUpdate || lwf == null)
			return;
		
		// no clip playing, try to play one
		if (currentAnimationClip == null)
		{
			// play the next item in queue
			if (animationQueue.Count > 0)
			{
				currentAnimationClip = animationQueue.Dequeue();
			}
			
			if (currentAnimationClip != null)
			{
				startFrame = currentAnimationClip.animInfo.startFrame;
				endFrame = startFrame + currentAnimationClip.animInfo.frameCount - 1;
				
				// start the new clip
				if (currentAnimationClip.clipType == LWFAnimationClipType.Loop ||
					currentAnimationClip.clipType == LWFAnimationClipType.PlayOnce)
				{
					lwf.rootMovie.GotoAndPlay(startFrame);
				}
				else if (currentAnimationClip.clipType == LWFAnimationClipType.Stop)
				{
					// For a Stop clip, playValue is a 1-based frame within the clip. With start 10
					// and count 5, a playValue of 3 holds frame 12, 0 clamps to 10 and 9 clamps to
					// 14.
					int gotoFrame = startFrame + currentAnimationClip.playValue - 1;
					if (gotoFrame < startFrame)
						gotoFrame = startFrame;
					if (gotoFrame > endFrame)
						gotoFrame = endFrame;
					
					lwf.rootMovie.GotoFrame(gotoFrame);
					
					// clear all animation events for animations that stop before they should
					currentAnimationClip.eventQueue.Clear();
				}
				else if (currentAnimationClip.clipType == LWFAnimationClipType.DelayStart)
				{
					// A delayed clip does not move the movie yet; playValue counts delay frames
					// below.
					delayStartTimer = 0;
				}
				
				lastClip = currentAnimationClip.animInfo.animation;
				
				if (animationStartDelegate != null)
				{
					animationStartDelegate(currentAnimationClip.animInfo.animation);
				}
			}
		} // no current clip
		
		// update current clip
		if (currentAnimationClip != null)
		{
			// check for animation event or frame stop
			while (currentAnimationClip.eventQueue.Count > 0 && currentAnimationClip.eventQueue.Peek().eventStart <= currentFrame)
			{
				LWFEventInfo eventInfo = currentAnimationClip.eventQueue.Dequeue();
				
				// trigger animation event callback
				if (animationEventDelegate != null)
				{
					animationEventDelegate(eventInfo.eventID);
				}
			}
			
			// check if the animation needs to loop (frame AND play value)
			if (currentAnimationClip.clipType == LWFAnimationClipType.Loop)
			{
				// A positive playValue counts passes left: 2 restarts once, then stops and reports
				// complete. A playValue of 0 loops forever.
				if (currentFrame >= endFrame)
				{		
					// this animation has a limited number of loops
					if (currentAnimationClip.playValue > 0)
					{
						currentAnimationClip.playValue--;
						
						// reset the animation frame or stop
						if (currentAnimationClip.playValue == 0)
						{
							lwf.rootMovie.Stop();
							
							LWFAnimationClip prevClip = currentAnimationClip;
							currentAnimationClip = null;
							
							if (animationCompleteDelegate != null)
							{
								animationCompleteDelegate(prevClip.animInfo.animation);
							}
						}
						else
						{
							lwf.rootMovie.GotoAndPlay(startFrame);
							// The queue is rebuilt from eventList so the events fire again on
							// every pass.
							currentAnimationClip.eventQueue = new Queue<LWFEventInfo>(currentAnimationClip.eventList);
						}
					}
					// this animation will loop forever
					else
					{
						lwf.rootMovie.GotoAndPlay(startFrame);
						currentAnimationClip.eventQueue = new Queue<LWFEventInfo>(currentAnimationClip.eventList);
					}
				}
			}
			// check if the animation is done
			else if (currentAnimationClip.clipType == LWFAnimationClipType.PlayOnce)
			{
				// Stopping here keeps the movie on endFrame, and clearing the clip lets the next
				// update dequeue the following clip.
				if (currentFrame >= endFrame)
				{
					lwf.rootMovie.Stop();
					
					LWFAnimationClip prevClip = currentAnimationClip;
					currentAnimationClip = null;
					
					if (animationCompleteDelegate != null)
					{
						animationCompleteDelegate(prevClip.animInfo.animation);
					}
				}
			} // check for DelayStart animation
			else if(currentAnimationClip.clipType == LWFAnimationClipType.DelayStart)
			{
				// delay has completed, switch to PlayOnce mode
				if (currentAnimationClip.playValue <= 0)
				{
					currentAnimationClip.clipType = LWFAnimationClipType.PlayOnce;
					lwf.rootMovie.GotoAndPlay(startFrame);
				}
				else
				{
					// increment the delay timer by the number of frames that have gone by since last update
					float trueElapsed = Time.deltaTime * playSpeed;
					delayStartTimer += trueElapsed;
					
					// we've waited a frame or more
					if(delayStartTimer >= lwf.tick)
					{
						// test how many frames we've passed
						int numFrames = Mathf.FloorToInt(delayStartTimer / lwf.tick);
						
						// reduce the playValue (current delay counter) for each frame that has passed
						currentAnimationClip.playValue -= numFrames;
						
						// remove the timer value we used to advance the frame
						delayStartTimer -= lwf.tick * numFrames;
					}
				}
				
			} // check for DelayStart mode
			
		} // update current clip
		
		// get time that has passed and subtract it from the animation play speed
		float elapsed = Time.deltaTime * playSpeed;
		// Remaining time to the clip's end: with endFrame 14, currentFrame 12 and a 1/30 s tick,
		// it is about 0.067 s. A larger step is clamped so a fast playSpeed stops on endFrame,
		// where the Loop and PlayOnce checks catch it.
		float remainingAnimationTime = (endFrame - currentFrame) * lwf.tick;
		
		// the play speed is too fast, prevent the animation from going past the end frame
		if (elapsed > remainingAnimationTime)
		{
			UpdateLWF(remainingAnimationTime, int.MinValue, int.MinValue, false, false);
		}
		// animation update proceeds as normal, not at risk of overshooting the end frame
		else
		{
			UpdateLWF(elapsed, int.MinValue, int.MinValue, false, false);
		}
		
	} // update
	
	#endregion
	
	/// <summary>
	/// LoadAnimationInfo runs before Load because it may switch useAdditionalColor on, and that
	/// value is passed into Load.
	/// </summary>
	public virtual void Initialize()
	{
		string shader = useSeparateMaterials ? "Custom/LWFWithRip" : "LWF";
		if (useLWFShader)
			shader = "CustomizeSpriteShaderLWF";
		
		LoadAnimationInfo();
		if(trackObject)
		{
			LoadTrackingInfo();
		}
		
		Load( animationBytesPath, animationTextureFolder, string.Empty, 0f, 1e-05f, 0, null, null, true, useAdditionalColor, null, null, null, null, null, null, shader );

		lwf.FitForHeight(1);
		
		// Only matters when Initialize is called by hand on a sprite that does not load on start;
		// it leaves the sprite halted with an empty queue.
		if(!loadOnStart && !playOnStart)
		{
			Stop();
		}
	}
	
	/// <summary>
	/// Each non-blank row is split by GHTool.ParseRow into a name, a start frame and a frame count.
	/// Both numbers are converted before the name is checked, so every row, ADDITIONALCOLORS
	/// included, needs numeric second and third fields.
	/// </summary>
	public virtual void LoadAnimationInfo()
	{
		string flagsPath = animationFlagsPath;
		if (flagsPath.Length <= 0)
			return;
		
		// already loaded, don't reload it
		if (allLoadedFlags.Contains(flagsPath))
		{
			// A cached path still has to pass its additional-color flag to this instance.
			useAdditionalColor |= allAdditionalColorFlags.Contains(flagsPath);
			return;
		}
		
		TextAsset flagText = Resources.Load(flagsPath, typeof(TextAsset)) as TextAsset;
		if (flagText == null)
		{
			Debug.LogError("Error: Failed to load <" + flagsPath + ">");
			return;
		}

		// create new animation dictionary if one doesn't exist for this object
		if (!allAnimations.ContainsKey(GetAnimationID()))
		{
			allAnimations[GetAnimationID()] = new Dictionary<string, LWFAnimationInfo>();
		}
		
		string text = flagText.text;
		string[] splitLines = text.Split('\n');

        foreach (string line in splitLines)
        {
            if (line.Trim() == string.Empty) continue;

            string[] pieces = GHTool.ParseRow(line);
			string animName = pieces[0].Trim();
			int startFrame = System.Convert.ToInt32(pieces[1]);
			int frameCount = System.Convert.ToInt32(pieces[2]);

			LWFEventInfo eventInfo = null;
			// check to see if additional colors are enabled for this object
			if (animName == "ADDITIONALCOLORS")
			{
				useAdditionalColor = true;
				allAdditionalColorFlags.Add(flagsPath);
				continue;
			}
			else
			{
				// this animation has event info
				char delimiter = '|';
				string eventPrefix = "EVENT";
				if (animName.StartsWith(eventPrefix))
				{
					// An event row names itself as EVENT|animation|eventID. For example,
					// "EVENT|Shoot|Fire" attaches an event to Shoot at the row's start frame, and
					// its frame count is ignored.
					string[] eventPieces = animName.Split(delimiter);
					animName = eventPieces[1];

					// create a new eventinfo structure
					eventInfo = new LWFEventInfo(eventPieces[2], startFrame);
				}
			}
			
			// create a new animation for this object
			if (!allAnimations[GetAnimationID()].ContainsKey(animName))
			{
				allAnimations[GetAnimationID()][animName] = new LWFAnimationInfo();
			}
			LWFAnimationInfo animInfo = allAnimations[GetAnimationID()][animName];
			
			if (eventInfo != null)
			{
				animInfo.eventList.Add(eventInfo);
			}
			// add animation info to object's animation bank
			else
			{
				// If a name has several clip rows, the last one's frames win.
				animInfo.startFrame = startFrame;
				animInfo.frameCount = frameCount;
				animInfo.animation = animName;
			}
		}
		
		// sort all the events in each animation in ascending order
		foreach (string key in allAnimations[GetAnimationID()].Keys)
		{
			allAnimations[GetAnimationID()][key].eventList = allAnimations[GetAnimationID()][key].eventList.OrderBy(o => o.eventStart).ToList();
		}
		 
		allLoadedFlags.Add(flagsPath);
	}
	
	/// <summary>
	/// Sprites without a flags path share animation info by concrete type name.
	/// </summary>
	protected virtual string GetAnimationID()
	{
		if (animationFlagsPath.Length > 0)
		{
			return animationFlagsPath;
		}
		
		return GetType().ToString();
	}
	
	public virtual LWFAnimationInfo GetLWFAnimationInfo(Enum anim)
	{
		return GetLWFAnimationInfo(anim.ToString());
	}
	
	/// <summary>
	/// Logs an error and returns null when the animation is unknown or no info was loaded for this
	/// ID.
	/// </summary>
	public virtual LWFAnimationInfo GetLWFAnimationInfo(string anim)
	{
		LWFAnimationInfo info = null;
		
		if (allAnimations.ContainsKey(GetAnimationID()))
		{
			allAnimations[GetAnimationID()].TryGetValue(anim, out info);
		}
		
		if (info == null)
		{
			Debug.LogError("<" + anim + "> animation info does not exist");
		}
		
		return info;
	}
	
	public bool AnimationInfoExists(Enum anim)
	{
		// Checks silently, so it can guard a GetLWFAnimationInfo call that would otherwise log.
		if (allAnimations.ContainsKey(GetAnimationID()) && allAnimations[GetAnimationID()].ContainsKey(anim.ToString()) )
			return true;
		else
			return false;
	}
	
	// these are just used for convenience (though more manageable without the strings)
	public virtual void PlayAnimation(Enum anim, LWFAnimationClipType animType, int playValue = 0)
	{
		PlayAnimation(anim.ToString(), animType, playValue);
	}
	
	/// <summary>
	/// An unknown name only logs, and the queue and current clip are left untouched.
	/// </summary>
	public virtual void PlayAnimation(string anim, LWFAnimationClipType animType, int playValue = 0)
	{
		LWFAnimationInfo info = GetLWFAnimationInfo(anim);
		if (info != null)
		{
			LWFAnimationClip clip = new LWFAnimationClip(info, animType, playValue, info.eventList);
			PlayClip(clip);
		}
	}
	
	public virtual void QueueAnimation(Enum anim, LWFAnimationClipType animType, int playValue = 0)
	{
		QueueAnimation(anim.ToString(), animType, playValue);
	}
	
	public virtual void QueueAnimation(string anim, LWFAnimationClipType animType, int playValue = 0)
	{
		LWFAnimationInfo info = GetLWFAnimationInfo(anim);
		if (info != null)
		{
			LWFAnimationClip clip = new LWFAnimationClip(info, animType, playValue, info.eventList);
			QueueClip(clip);
		}
	}
	
	/// <summary>
	/// Covers the whole movie, frames 1 to totalFrames, and does nothing before it is loaded.
	/// </summary>
	public virtual void PlayClipOnce()
	{
		if( lwf != null)
			PlayClipOnce(1, lwf.rootMovie.totalFrames );
	}
	
	public virtual void PlayClipOnce( int startFrame, int clipLength)
	{
		PlayClipOnce( new LWFAnimationInfo(startFrame, clipLength, null));
	}
	
	public virtual void PlayClipOnce( LWFAnimationInfo animInfo)
	{
		LWFAnimationClip clip = new LWFAnimationClip(animInfo, LWFAnimationClipType.PlayOnce, 0, null);
		PlayClip(clip);
	}
	
	public virtual void PlayLoopedClip()
	{
		if( lwf != null )
			PlayLoopedClip(1, lwf.rootMovie.totalFrames);
	}
	
	public virtual void PlayLoopedClip( int startFrame, int clipLength, int numOfLoops = 0 )
	{
		PlayLoopedClip(new LWFAnimationInfo(startFrame, clipLength, null), numOfLoops);
	}
	
	/// <summary>
	/// A numOfLoops of 0 loops forever, as handled in Update.
	/// </summary>
	public virtual void PlayLoopedClip( LWFAnimationInfo animInfo, int numOfLoops = 0 )
	{
		LWFAnimationClip clip = new LWFAnimationClip(animInfo, LWFAnimationClipType.Loop, numOfLoops, null);
		PlayClip(clip);
	}
	
	/// <summary>
	/// Drops the current clip without firing its complete callback. The new clip starts on the next
	/// Update, not here.
	/// </summary>
	public virtual void PlayClip(LWFAnimationClip animClip)
	{
		ClearQueue();
		
		animationQueue.Enqueue(animClip);
		currentAnimationClip = null;
	}
	
	public virtual void PlayClips(params LWFAnimationClip[] animations)
	{
		ClearQueue();
		QueueClips(animations);
		
		currentAnimationClip = null;
	}
	
	public virtual void QueueClip(LWFAnimationClip animClip)
	{
		animationQueue.Enqueue(animClip);
	}
	
	public virtual void QueueClips(params LWFAnimationClip[] animations)
	{
		for (int i = 0; i < animations.Length; i++)
		{
			QueueClip(animations[i]);
		}
	}

	public virtual void SetAnimationSpeed(float speed = 1)
	{
		playSpeed = speed;
	}
	
	/// <summary>
	/// Only the queue is cleared. The current clip's loop and end checks still apply from the new
	/// frame, and the next Update's advance moves the movie on.
	/// </summary>
	public virtual void SetAnimationFrame(int frame)
	{
		if( lwf != null)
				lwf.rootMovie.GotoFrame(frame);
		ClearQueue();
	}
	
	/// <summary>
	/// A held Stop clip becomes PlayOnce, so it plays from its held frame to its end and reports
	/// complete. A DelayStart clip skips its remaining delay and starts from its first frame.
	/// </summary>
	public virtual void Play()
	{
		// change current animation play type
		if (currentAnimationClip != null)
		{
			if (currentAnimationClip.clipType == LWFAnimationClipType.Stop)
			{
				currentAnimationClip.clipType = LWFAnimationClipType.PlayOnce;
			}
			else if(currentAnimationClip.clipType == LWFAnimationClipType.DelayStart)
			{
				currentAnimationClip.clipType = LWFAnimationClipType.PlayOnce;
				lwf.rootMovie.GotoFrame(startFrame);
			}
		}

		if (lwf != null)
			lwf.rootMovie.Play();
	}
	
	/// <summary>
	/// Halts the movie and forgets both the queue and the current clip without calling any
	/// callback.
	/// </summary>
	public virtual void Stop()
	{
		if( lwf != null)
			lwf.rootMovie.Stop();
		
		ClearQueue();
		
		currentAnimationClip = null;
		lastClip = "None";
	}
	
	public virtual void ClearQueue()
	{
		animationQueue.Clear();
	}
	
	public virtual void SetDefaultAnimation(Enum anim)
	{
		SetDefaultAnimation(anim.ToString());
	}
	
	public virtual void SetDefaultAnimation(string anim)
	{
		defaultAnimation = anim;
	}
	
	#region LWF Tool Tracking Functions
	
	/// <summary>
	/// Reads the texture folder's TrackFlags file. Each row gives a frame, x, y and a rotation in
	/// radians, stored as degrees about Z, and a repeated frame keeps its last row.
	/// </summary>
	public void LoadTrackingInfo()
	{
		string trackingInfoPath = animationTextureFolder + "TrackFlags";
		TextAsset trackInfo = Resources.Load(trackingInfoPath, typeof(TextAsset)) as TextAsset;
		if (trackInfo == null)
		{
			Debug.LogError("Can't load LWF track flags");
			return;
		}
		
		
		string text = trackInfo.text;
		String[] splitLines = text.Split('\n');
		
		trackedItemPositions = new Dictionary<int, Vector3>();
		trackedItemRotations = new Dictionary<int, Vector3>();
		
		for (int i = 0; i < splitLines.Length; i++)
		{
			string line = splitLines[i];
			if (line.Trim() == string.Empty) continue;
			
			String[] pieces = GHTool.ParseRow(line);
			
			int frame = System.Convert.ToInt32(pieces[0]);
			float posX = (float) System.Convert.ToDouble(pieces[1]);  
            float posY = (float) System.Convert.ToDouble(pieces[2]);  
            float rot = (float) System.Convert.ToDouble(pieces[3]);  
			trackedItemPositions[frame] = new Vector3(posX, posY, 0);
			trackedItemRotations[frame] = Vector3.forward * rot * Mathf.Rad2Deg;
			
		}
	}
	
	public Vector3 GetTrackedItemPosition()
	{
		if (trackObject)
		{
			Vector3 pos;
			// A frame with no row gives Vector3.zero, the default for the out value.
			trackedItemPositions.TryGetValue(currentFrame, out pos);
			return pos;
		}
		return Vector3.zero;
	}
	
	public Vector3 GetTrackedItemRotation()
	{
		if (trackObject)
		{
			Vector3 rot;
			trackedItemRotations.TryGetValue(currentFrame, out rot);
			return rot;
		}
		return Vector3.zero;
	}
	
	#endregion
}
