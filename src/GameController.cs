/*
 * Turns screen touches forwarded by InputController into tap and swipe events for static delegate
 * subscribers. Each handler converts pixels into camera-sized units. TouchMoved keeps the last
 * five positions in a ring buffer and detects a swipe when the oldest sample is far enough from
 * the newest. A touch ends as a tap only if it neither swiped nor stayed down past TAP_TIME.
 * TouchBegan must run first, since it resets the buffer and flags, and this state is shared by all
 * fingers.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{

    private static  GameController sharedInstance;
    /// <summary>
    /// Raised on a completed tap; the tap position is not passed on.
    /// </summary>
    public static System.Action TapDelegate;
    /// <summary>
    /// Raised at most once per touch, with the direction from InputController.SwipeToDirection.
    /// </summary>
    public static System.Action<JoyStickDirection> SwipeDelegate;

    public static GameController instance
    {
        get{return sharedInstance;}
    }

    // gesture
    public Camera mainCamera;
    /// <summary>
    /// Next ring slot to write; after advancing, it points at the oldest sample.
    /// </summary>
    private int currentTouchUpdate;
    private Vector3[] touchPositions;
    private int numTouchUpdates = 5;

    private float currentTapTime;
    private float tapTime;
    private bool isTapping;

    private float swipeTime;
    private float swipeDistance;
    private float swipeStartPos;
    private bool isSwiping;

    public ITappable tappables;

    void Awake()
    {
        sharedInstance = this;
        // Buffer length equals numTouchUpdates, so swipes compare positions up to four move events
        // apart.
        touchPositions = new Vector3[numTouchUpdates];

    }

    public void TouchBegan(int iTouchIndex, Vector3 iTouchPosition)
    {
        // Maps pixels to world units measured from the screen's bottom-left corner. With a 1000
        // pixel wide view, orthographic size 5 and aspect 2, the view spans 20 units and pixel 500
        // becomes 10.
        float x = iTouchPosition.x / this.mainCamera.pixelWidth * (this.mainCamera.orthographicSize * 2f * this.mainCamera.aspect);
        float y = iTouchPosition.y / this.mainCamera.pixelHeight * (this.mainCamera.orthographicSize * 2f);
        Vector3 positionInWorld = new Vector3(x, y);
		
        currentTouchUpdate = 0;
		
        // Filling every slot with the start point lets the first moves be compared against where
        // the touch began.
        for (int i = 0; i < numTouchUpdates; i++)
        {

            touchPositions[i] = positionInWorld;
        }

        isTapping = true;
        currentTapTime = 0;

        isSwiping = false;

    }

    public void TouchMoved(int iTouchIndex, Vector3 iTouchBegan, Vector3 iTouchPrevious, Vector3 iTouchCurrent)
    {
        float x = iTouchCurrent.x / this.mainCamera.pixelWidth * (this.mainCamera.orthographicSize * 2f * this.mainCamera.aspect);
        float y = iTouchCurrent.y / this.mainCamera.pixelHeight * (this.mainCamera.orthographicSize * 2f);
        Vector3 positionInWorld = new Vector3(x, y);
        touchPositions[currentTouchUpdate] = positionInWorld;

        // Advances the ring index; with five slots, index 4 wraps to 0.
        currentTouchUpdate = (currentTouchUpdate + 1) % numTouchUpdates;

        // swipe handler
        float dx = Vector3.Distance(touchPositions[currentTouchUpdate], positionInWorld);
        // isSwiping stays true until the next TouchBegan, so one touch fires at most one swipe,
        // and a swipe also cancels the tap.
        if ((dx >= GHConst.SWIPE_DISTANCE) && !isSwiping)
        {
            isSwiping = true;
            isTapping = false;

            SwipeAction(touchPositions[currentTouchUpdate], positionInWorld);
        }

        // tap handler

        if (isTapping)
        {
            if (currentTapTime >= GHConst.TAP_TIME)
            {
                isTapping = false;
            }
            else
            {
                // Tap time grows only on move calls, which InputController also sends each frame
                // for stationary touches.
                currentTapTime += Time.deltaTime;
            }
        }

    }

    public void TouchEnded(int iTouchIndex, Vector3 iTouchBegan, Vector3 iTouchPrevious, Vector3 iTouchCurrent)
    {
        float x = iTouchCurrent.x / this.mainCamera.pixelWidth * (this.mainCamera.orthographicSize * 2f * this.mainCamera.aspect);
        float y = iTouchCurrent.y / this.mainCamera.pixelHeight * (this.mainCamera.orthographicSize * 2f);
        Vector3 positionInWorld = new Vector3(x, y);

        // Fires on release only if no swipe occurred and TAP_TIME was not reached.
        if (isTapping)
        {
            TapAction(positionInWorld);
        }


    }

    void SwipeAction(Vector3 iStartPosition, Vector3 iCurrentPosition)
    {
        // Skipped when nothing has subscribed.
        if (SwipeDelegate != null)
        {
            SwipeDelegate(InputController.SwipeToDirection(iStartPosition, iCurrentPosition));
        }
    }

    void TapAction(Vector3 iCurrentPosition)
    {
        if (TapDelegate != null)
        {
            TapDelegate();
        }

    }
}
