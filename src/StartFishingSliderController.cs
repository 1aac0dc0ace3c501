/*
 * Runs the casting aim bar. The first Casting call shows the slider and places a target at a
 * random x near the centre. Update sweeps the slider and scrubs the SliderMove animation with it.
 * The second call hides the bar, tells GameController whether the slider was on the target, and
 * starts the reel sound a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartFishingSliderController : MonoBehaviour {
    public float targetWidth = 60f;
    public float sliderWidth = 300f;
    public float sliderSpeed = 1f;

    private float deltaY = 28;
    private float deltaX = 20;
    private float deltaZRot = 25;

    public Slider slider;
    public Animation anim;
    private GameObject sliderGO;
    public Image targetImage;
    private Vector2 targetPos;
    private Vector2 defaultPos;
    private Vector3 tempV3;
    private float modif = 1f;

    private void Awake()
    {
        sliderGO = slider.gameObject;
        defaultPos = targetImage.GetComponent<RectTransform>().anchoredPosition;
    }

    private void SetTargetPosition()
    {

        targetPos = defaultPos;
        // With the defaults (target 60, slider 300) x is drawn from 130 to 170 and then centred to
        // -20 to 20.
        targetPos.x = Random.Range(targetWidth/2f+sliderWidth/3,sliderWidth-targetWidth/2f - sliderWidth / 3) - sliderWidth/2f;
        // The target drops with distance from centre, e.g. x 20 lowers it by 28·40/330 ≈ 3.4.
        targetPos.y = defaultPos.y - deltaY * (Mathf.Abs(targetPos.x)*2f/ (sliderWidth + targetWidth / 2f));
        targetImage.GetComponent<RectTransform>().anchoredPosition = targetPos;
        // The tilt grows with x, e.g. x 20 gives -25·40/240 ≈ -4.2 degrees around z.
        targetImage.GetComponent<RectTransform>().eulerAngles = -Vector3.forward * deltaZRot * (targetPos.x * 2 / (sliderWidth - targetWidth));
        slider.value = 0;
    }

    private bool CheckIsInTarget()
    {
        // The slider value is mapped onto the same centred axis, value·300 − 150, and must lie
        // strictly within half a target width of it; value 0.6 gives 30, inside a target at 10. A
        // hit also shows the perfect-throw text.
        if (slider.value * sliderWidth - sliderWidth / 2f > targetPos.x - targetWidth / 2f && slider.value * sliderWidth - sliderWidth / 2f < targetPos.x + targetWidth / 2f)
        {
            GameController.instance.gameMenu.ShowPerfectThrowText();
            return true;
        }
        return false;
    }

    public void Casting()
    {
        if (!sliderGO.activeSelf)
        {
            sliderGO.SetActive(true);
            SetTargetPosition();
        }
        else
        {
            EndCast();
        }
    }

    private void Update()
    {
        if (sliderGO.activeSelf)
        {
            // modif flips at the ends so the value bounces between 0 and 1.
            if (slider.value >= 1)
            {
                modif = -1;
            }
            else if (slider.value <= 0)
            {
                modif = 1;
            }
            slider.value += modif*Time.deltaTime*sliderSpeed;
            // The animation time follows the slider value, so the clip is posed by position rather
            // than played.
            anim["SliderMove"].time = slider.value;
        }
    }

    private void EndCast()
    {
        sliderGO.SetActive(false);
        GameController.instance.EndCasting(CheckIsInTarget());
        Invoke("StartReelAudio", 1);
    }

    private void StartReelAudio()
    {
        AudioController.PlayReelAudio(1.2f);
    }
}
