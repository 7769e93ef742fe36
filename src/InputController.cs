/*
 * Polls Unity touches each frame, plus the left mouse button in the editor, and forwards begin,
 * move and end events with pixel positions to GameController.instance. It records where each
 * finger began and refreshes a per-finger previous position at most every PREVIOUS_POSITION_DELTA
 * seconds, then passes both with move and end events. Fingers are indexed by fingerId into arrays
 * one longer than the finger limit, and the mouse uses the extra last slot. Start must run before
 * the first Update because it creates those arrays. The static SwipeToDirection helper sorts a
 * swipe vector into four directions.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    private static  InputController sharedInstance;
    /// <summary>
    /// Overwritten from GHConst.MAX_FINGER_COUNT in Start, so an inspector value has no effect.
    /// </summary>
    public int maxFingerCount;

    protected Vector3[] touchBeginPositions;
    protected Vector3[] previousTouchPositions;

    /// <summary>
    /// Countdown to the next previous-position refresh; at or below zero, the next TouchesUpdate
    /// refreshes.
    /// </summary>
    private float prevPositionTimer;

    public static InputController instance
    {
        get{return sharedInstance;}
    }
    
    /// <summary>
    /// Becomes true only in the editor, where the mouse stands in for a finger.
    /// </summary>
    public bool ENABLE_MOUSE
    {
        get;
        private set;
    }
    
    void Awake()
    {
        sharedInstance = this;
        this.ENABLE_MOUSE = false;
    }
    // Use this for initialization
    void Start()
    {
        maxFingerCount = GHConst.MAX_FINGER_COUNT;
        // One extra slot: with 5 fingers, indexes 0 to 4 take fingerIds and index 5 is the mouse.
        touchBeginPositions = new Vector3[maxFingerCount + 1];
        previousTouchPositions = new Vector3[maxFingerCount + 1];
        
        if (Application.isEditor)
        {
            ENABLE_MOUSE = true;
        }
        
    }
    
    // Update is called once per frame
    void Update()
    {
        TouchesUpdate();
        
        // Decremented after TouchesUpdate, so a refresh happens on the first frame and then each
        // time the interval runs down.
        if (prevPositionTimer >= 0.0f)
        {
            prevPositionTimer -= Time.deltaTime;
        }
    }


    protected void TouchesUpdate()
    {
        // Decided once per frame for every finger and the mouse together.
        bool bUpdatePrevious = false;
        if (prevPositionTimer <= 0.0f)
        {
            bUpdatePrevious = true;
            prevPositionTimer = GHConst.PREVIOUS_POSITION_DELTA;
        }

        // Only the first maxFingerCount touches are read, so a sixth simultaneous touch is
        // ignored.
        int nTouchCount = Input.touchCount;
        // Ios have maximu count of 5
        if (nTouchCount > maxFingerCount)
            nTouchCount = maxFingerCount;


        for (int i = 0; i < nTouchCount; i++)
        {

            Touch touch = Input.GetTouch(i);

            // fingerId, not the loop index, picks the slot, so a finger keeps its slot while
            // others lift. The bounds checks drop ids past the arrays.
            int nIndex = touch.fingerId;
            Vector3 newPosition = touch.position;

            if (touch.phase == TouchPhase.Began && nIndex < touchBeginPositions.Length)
            {
                touchBeginPositions[nIndex] = newPosition;
                TouchBegan(nIndex, newPosition);
                // Set after TouchBegan, so early move events carry the start point until the next
                // refresh.
                previousTouchPositions[nIndex] = newPosition;



            }
            else if (touch.phase == TouchPhase.Stationary ||
                     touch.phase == TouchPhase.Moved)
            {
                if (bUpdatePrevious && nIndex < previousTouchPositions.Length)
                {
                    previousTouchPositions[nIndex] = newPosition;
                }

                TouchMoved(nIndex, newPosition);


            }
            else if (touch.phase == TouchPhase.Ended)
            {
                TouchEnded(nIndex, newPosition);


            }
        }

        // For debugging
        if (ENABLE_MOUSE)
        {
            // The mouse uses the spare last array slot.
            int nIndex = maxFingerCount;
            Vector3 newPosition = Input.mousePosition;

            // Button down, held and released map to begin, move and end; a held button sends a
            // move every frame even without motion.
            if (Input.GetMouseButtonDown(0))
            {

                touchBeginPositions[nIndex] = newPosition;
                TouchBegan(nIndex, newPosition);
                previousTouchPositions[nIndex] = newPosition;


            }
            else if (Input.GetMouseButton(0))
            {
                if (bUpdatePrevious)
                {
                    previousTouchPositions[nIndex] = newPosition;
                }

                TouchMoved(nIndex, newPosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {

                TouchEnded(nIndex, newPosition);
            }




        }
    }

    /// <summary>
    /// Passes raw pixel positions; GameController converts them to world units.
    /// </summary>
    protected void TouchBegan(int iTouchIndex, Vector3 iTouchPosition)
    {
        GameController.instance.TouchBegan(iTouchIndex, iTouchPosition);
    }

    protected void TouchMoved(int iTouchIndex, Vector3 iTouchPosition)
    {
        // Drops fingers whose fingerId lies past the arrays.
        if (iTouchIndex < touchBeginPositions.Length && iTouchIndex < previousTouchPositions.Length)
        {
            GameController.instance.TouchMoved(iTouchIndex, touchBeginPositions[iTouchIndex],
                                               previousTouchPositions[iTouchIndex], iTouchPosition);
        }
    }

    protected void TouchEnded(int iTouchIndex, Vector3 iTouchPosition)
    {
        if (iTouchIndex < touchBeginPositions.Length && iTouchIndex < previousTouchPositions.Length)
        {
            GameController.instance.TouchEnded(iTouchIndex, touchBeginPositions[iTouchIndex],
                                               previousTouchPositions[iTouchIndex], iTouchPosition);
        }
    }

    /// <summary>
    /// Sorts a swipe by its angle from horizontal: above 45 degrees it is Up or Down by the sign of
    /// y, otherwise Left or Right by the sign of x. Example: delta (3, 4) is 53.1 degrees and gives
    /// Up; (4, -3) is 36.9 degrees and gives Right; exactly 45 counts as horizontal.
    /// </summary>
    static public JoyStickDirection SwipeToDirection(Vector2 iStartPosition, Vector2 iCurrentPosition)
    {
        Vector2 delta = iCurrentPosition - iStartPosition;

        // Abs folds the angle into 0 to 90 degrees, so the quadrant comes from the sign tests
        // below.
        float angle = Mathf.Abs(Mathf.Rad2Deg * Mathf.Atan(delta.y / delta.x));
        JoyStickDirection direction = JoyStickDirection.None;

        // Zero y counts as upward and zero x as rightward in these sign tests.
        if (delta.y >= 0)
        {
            if (delta.x >= 0)
            {
                if (Mathf.Abs(angle) > 45.0f)
                {
                    direction = JoyStickDirection.Up;
                }
                else
                {
                    direction = JoyStickDirection.Right;
                }

            }
            else
            {
                if (Mathf.Abs(angle) > 45.0f)
                {
                    direction = JoyStickDirection.Up;
                }
                else
                {
                    direction = JoyStickDirection.Left;
                }
            }
        }
        else
        {

            if (delta.x >= 0)
            {
                if (Mathf.Abs(angle) > 45.0f)
                {
                    direction = JoyStickDirection.Down;
                }
                else
                {
                    direction = JoyStickDirection.Right;
                }

            }
            else
            {
                if (Mathf.Abs(angle) > 45.0f)
                {
                    direction = JoyStickDirection.Down;
                }
                else
                {
                    direction = JoyStickDirection.Left;
                }
            }
        }
        return direction;
    }



}
