/*
 * Shared input tunables and tag names: InputController uses the finger limit and refresh interval,
 * and GameController uses the swipe distance and tap time. Tunables are mutable statics; tags are
 * constants.
 */
using UnityEngine;

public static class GHConst
{

    public static int MAX_FINGER_COUNT = 5;
    public static float PREVIOUS_POSITION_DELTA = 0.1f;

    public const string TAG_HUD = "HUD";
    public const string TAG_TOUCHABLE = "Touchable";
    public const string TAG_WALL_UP = "Wall_Up";
    public const string TAG_WALL_DOWN = "Wall_Down";
    public const string TAG_FLOOR_RIGHT = "Floor_Right";
    public const string TAG_FLOOR_LEFT = "Floor_Left";
    public const string TAG_OBSTACLE = "Obstacle";

    public static float SWIPE_DISTANCE = 0.2f;
    public static float TAP_TIME = 1.0f;


}
