/*
 * Scrolls the level-select panel sideways with mouse or touch drags. OnMouseDrag moves it
 * directly, OnMouseUp turns the last drag step into a fling speed, and LateUpdate applies that
 * speed each frame, slows it, and once it is slow keeps it coasting until a ray from the menu
 * camera hits layer 12, where it stops. Local x stays between -169 and 0.15, and pixel movement is
 * scaled by screen width against 1920.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour {
    float mLast;
    float mCur;
    Vector3 speed;
    GameObject cam;
    public bool spy;
    float camDist;
    public bool canSlowdown;
    float offset = 2.7f;
    /// <summary>
    /// Speed below which the stop check starts; it is also the minimum speed kept while coasting.
    /// </summary>
    public float calibrateLimit;
    /// <summary>
    /// Step taken off the fling speed each frame, toward zero.
    /// </summary>
    public float slowdownValue;

    float screenWidth;
    float ratio;
    // Use this for initialization
    void Start () {
        screenWidth = Screen.width;
        // Gives the same world motion for the same share of screen width: a 960-pixel-wide screen
        // gives 0.5.
        ratio = screenWidth / 1920;
        canSlowdown = true;
        cam = GameObject.FindGameObjectWithTag("MenuCamera");
        mLast = Input.mousePosition.x;
        StarControl.pook = "WTF";
	
	}
	
	void LateUpdate () {
	    camDist = Mathf.Abs(cam.transform.position.x - transform.position.x - offset);

        // Fling movement only runs while inside this range; the clamp below pulls it back from
        // overshoots.
        if (transform.localPosition.x <= 0.15f)
        {
            if (transform.localPosition.x >= -170)
            {
                transform.Translate(speed);

                // Decay is a fixed step per frame, not scaled by frame time.
                if (canSlowdown)
                {
                    if (speed.x > 0)
                    {
                        speed.x -= slowdownValue;
                    }
                    else if (speed.x < 0)
                    {
                        speed.x += slowdownValue;
                    }
                }

                // When slow, a hit on layer 12 within 10 units of the camera stops the panel; a
                // miss turns off decay and keeps at least calibrateLimit in the same direction, so
                // the panel keeps going until a layer-12 object is in front of the camera.
                if (Mathf.Abs(speed.x) <= calibrateLimit)
                {
                    int mask = 1 << 12;
                    if (Physics.Raycast(cam.transform.position, cam.transform.forward, 10, mask))
                    {
                        canSlowdown = true;
                        speed.x = 0;
                    }
                    else
                    {
                        canSlowdown = false;
                        if (speed.x > 0)
                        {
                            speed.x = Mathf.Max(calibrateLimit, speed.x);
                        }
                        else if (speed.x < 0)
                        {
                            speed.x = Mathf.Min(-calibrateLimit, speed.x);
                        }
                    }
                }
                Vector3 temp = transform.localPosition;
                temp.x = Mathf.Min(temp.x, 0.15f);
                temp.x = Mathf.Max (temp.x, -169);
                transform.localPosition = temp;
            }
        }
    }

    /// <summary>
    /// A press halts any fling and sets a new drag baseline.
    /// </summary>
    void OnMouseDown()
    {
        speed = Vector3.zero;
        mLast = Input.mousePosition.x;
    }

    void OnMouseUp()
    {
        canSlowdown = true;
        mCur = Input.mousePosition.x;
        // mLast was updated on the last drag frame, so the fling uses only the final movement: 100
        // pixels on a 1920-wide screen gives 2 units per frame.
        speed = new Vector3(mCur - mLast, 0, 0) / 50f;
        speed = speed * ratio;
    }
    void OnMouseDrag()
    {
        mCur = Input.mousePosition.x;
        float delta = mCur - mLast;
        // A step is taken only if it keeps x within bounds; a step that would cross is skipped,
        // not shortened.
        if (delta > 0)
        {
            if (transform.localPosition.x < 0.15f - delta / 50f * ratio)
            {
                transform.Translate((new Vector3(delta, 0, 0) / 50f) * ratio);
            }
        }
        else if (delta < 0)
        {
            if (transform.localPosition.x > -169f - delta / 50f * ratio)
            {
                transform.Translate((new Vector3(delta, 0, 0) / 50f) * ratio);
            }
        }
        mLast = mCur;
    }
}
