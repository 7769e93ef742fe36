/*
 * Draws a trail of fifteen LineRenderer points behind a moving position and reads a swipe
 * direction from it. StartLineRender collapses every point onto one position, UpdateLineRender
 * shifts the history back one slot with the newest at index 0, and FadeLineRender pulls the tail
 * forward until all points match the head. The positions are mirrored in an array because
 * GetDirection reads them there. Awake must run first, as it fetches the LineRenderer and
 * allocates that array.
 */
using UnityEngine;
using System.Collections;

public class LineRendererScript : MonoBehaviour {


    private LineRenderer touchRenderer;
    private Vector3[] touchRendererLocation;

    public float length = 2f;

    private int RENDER_COUNT = 15;



    private void Awake()
    {
        InitLineRender();
    }

    private void InitLineRender()
    {
        touchRenderer = GetComponent<LineRenderer>();
        touchRenderer.SetVertexCount(RENDER_COUNT);
        touchRendererLocation = new Vector3[RENDER_COUNT];
        for (int i = 0; i < RENDER_COUNT; i++)
        {

            // Parks each point at height 100, one unit apart along x, until the first
            // StartLineRender.
            Vector3 target = new Vector3(i, 100, -1);
            touchRenderer.SetPosition(i, target);

        }
    }


    public void StartLineRender(Vector3 iPosition)
    {
        // Stops any running fade so it cannot overwrite the points being reset.
        StopCoroutine("FadeLineRenderEnum");
        for (int i = 0; i < RENDER_COUNT; i++)
        {
            touchRenderer.SetPosition(i, iPosition);
            touchRendererLocation[i] = iPosition;
        }

    }

    public void UpdateLineRender(Vector3 iPosition)
    {
        // Walks backwards so each slot is copied before it is overwritten.
        for (int i = RENDER_COUNT - 1; i > 0; i--)
        {
            touchRenderer.SetPosition(i, touchRendererLocation[i - 1]);
            touchRendererLocation[i] = touchRendererLocation[i - 1];
        }

        touchRenderer.SetPosition(0, iPosition);
        touchRendererLocation[0] = iPosition;
    }

    public void FadeLineRender()
    {
        StartCoroutine("FadeLineRenderEnum");
    }

    IEnumerator FadeLineRenderEnum()
    {
        // At i = 14, point 13 is copied into slot 14, and so on. At i = 1, slots 1 to 14 all hold
        // point 0.
        for (int i = RENDER_COUNT - 1; i >= 1; i--)
        {

            for (int j = 1; j <= RENDER_COUNT - i; j++)
            {
                touchRenderer.SetPosition(RENDER_COUNT - j, touchRendererLocation[i - 1]);
                touchRendererLocation[RENDER_COUNT - j] = touchRendererLocation[i - 1];
            }

            yield return new WaitForSeconds(0.05f);
        }

    }

    public JoyStickDirection GetDirection()
    {
        // Runs from the oldest point to the newest; once a fade completes, all points match,
        // giving zero and so Up.
        Vector3 delta = touchRendererLocation[0] - touchRendererLocation[RENDER_COUNT - 1];
        if (delta == Vector3.zero)
        {
            return JoyStickDirection.Up;
        }
        // With delta.x zero and delta.y nonzero, Atan gets an infinity and yields 90 degrees.
        float angle = Mathf.Abs(Mathf.Rad2Deg * Mathf.Atan(delta.y / delta.x));
        if (delta.y > 0)
        {
            if (angle > 45)
            {
                return JoyStickDirection.Up;
            }
            if (delta.x < 0)
            {
                return JoyStickDirection.Left;
            }
            return JoyStickDirection.Right;
        }
        else
        {
            if (angle > 45)
            {
                return JoyStickDirection.Down;
            }
            if (delta.x < 0)
            {
                return JoyStickDirection.Left;
            }
            return JoyStickDirection.Right;
        }
    }
}
