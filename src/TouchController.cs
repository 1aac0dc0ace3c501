/*
 * Detects four-way swipes from pointer press and release, and raises delegates that by default
 * play a swipe sound and log the direction. A swipe needs more than neededDelta pixels of
 * movement, and horizontal movement is tested before vertical. Releases count only while
 * Time.timeScale is above 0 and GameController.instance.swipeShowNow is true.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public System.Action MoveLeft, MoveRight, MoveUp, MoveDown;

    public float neededDelta = 100;
    private Vector3 startTouchPosition;
    private float timeToRetouch = 0.8f, timer;
    private bool isDown = false;

    void Awake()
    {
        MoveLeft = () =>
        {
            AudioController.PlaySwipeAudio();
            Debug.Log("moveLeft");
        };

        MoveRight = () =>
        {
            AudioController.PlaySwipeAudio();
            Debug.Log("moveRight");
        };

        MoveUp = () =>
        {
            AudioController.PlaySwipeAudio();
            Debug.Log("moveUp");
        };

        MoveDown = () =>
        {
            AudioController.PlaySwipeAudio();
            Debug.Log("moveDown");
        };
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isDown)
        {
            timer += Time.deltaTime;
        }

        // While the pointer is held, the start point resets every timeToRetouch seconds (0.8), so
        // a slow drag measures only its most recent stretch.
        if (Input.GetMouseButtonDown(0) || timer >= timeToRetouch)
        {
            isDown = true;
            startTouchPosition = Input.mousePosition;
            timer = 0;
        }
        else if (Input.GetMouseButtonUp(0) && Time.timeScale > 0 && GameController.instance.swipeShowNow)
        {
            isDown = false;
            // For example, with neededDelta 100, pressing at x 500 and releasing at x 380 gives
            // 120, which exceeds 100, so MoveLeft runs.
            if (startTouchPosition.x - Input.mousePosition.x > neededDelta)
            {
                MoveLeft();
            }
            else if (startTouchPosition.x - Input.mousePosition.x < -neededDelta)
            {
                MoveRight();
            }
            else if (startTouchPosition.y - Input.mousePosition.y > neededDelta)
            {
                // Screen y grows upward, so a positive start-minus-end value means the pointer
                // moved down.
                MoveDown();
            }
            else if (startTouchPosition.y - Input.mousePosition.y < -neededDelta)
            {
                MoveUp();
            }
        }
    }
}
