/*
 * Turns a quick horizontal swipe on the first touch into the static direction. Update looks for a
 * new swipe only while direction is None, so a detected swipe stays until Open is assigned again.
 * A run enables input only after the N2O guide has been shown.
 */
using UnityEngine;

public enum DirectionState
{
    /// <summary>
    /// None is 0 and Left and Right are -1 and 1, so the non-None values work as a sign.
    /// </summary>
    None,
    Left = -1,
    Right = 1
}

public class MyInput : MonoBehaviour,IGameRun
{
    private float beginTime;
    private float beginPosX;

    public float minDistance = 32;
    public float maxDuration = .7f;

    private static bool open = false;
    public static bool Open
    {
        set
        {
            // Assigning Open, whether true or false, also clears any pending direction.
            open = value;
            direction = DirectionState.None;
        }
    }

    public static DirectionState direction;

    void Awake()
    {
        Add();
    }

    void Update()
    {

        if (open && direction == DirectionState.None
          && Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                // realtimeSinceStartup ignores the time scale, so swipe timing still works while
                // the game is slowed or paused.
                beginTime = Time.realtimeSinceStartup;
                beginPosX = Input.touches[0].position.x;
            }
            else
            {
                float distance = Input.touches[0].position.x - beginPosX;
                // A swipe counts only when it moves more than minDistance pixels within
                // maxDuration seconds. For example, 40 px in 0.3 s gives a direction, while 20 px
                // does not.
                if (Time.realtimeSinceStartup - beginTime < maxDuration
                    && Mathf.Abs(distance) > minDistance)
                {
                    beginTime = Time.realtimeSinceStartup;
                    beginPosX = Input.touches[0].position.x;
                    direction = distance > 0 ? DirectionState.Right : DirectionState.Left;
                }
            }
        }

    }

    public void InitGameRun()
    {
        if ((bool)PlayerGuid.guidN2O)
        {
            Open = true;
        }
    }

    public void Add()
    {
        GameRunContainer.Add(this);
    }

    public void Remove()
    {
        GameRunContainer.Remove(this);
    }
}
