/// <summary>
/// Four clip types by name, with Loop as the default zero value.
/// </summary>
public enum LWFAnimationClipType
{
	Loop, PlayOnce, Stop, DelayStart
}
