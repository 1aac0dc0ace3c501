/*
 * Runs a timing minigame. A slider sweeps back and forth across a row of zones, each randomly
 * marked good (green) or bad (red). Each catch press maps the slider value to a zone, counts a
 * good or bad try, and re-rolls the zones. After tryCounts presses, EndSlides hides the catch
 * button and the panel is closed. SpawnSlides starts a round and enables the sweep three seconds
 * later; tries are only reset by ZeroTries.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderController : MonoBehaviour {

    public GameObject SlidesGO;
    public Action EndSlides;

    public float width = 600;
    public float goodChance = 0.3f;

    public Transform zoneContainer;
    private float cellWidth;
    private RectTransform[] zoneTransforms;
    private Image[] zoneImages;

    private bool[] cellsGoodness;

    public int tryCounts = 3;
    public Slider slider;
    private int currentTry = 0;
    public int goodTries = 0;
    public int badTries = 0;

    public GameObject cathButtonGO;

    public float slidesTextInfoLifeTime = 1;

    public GameObject slidesInfoTextGO;
    private Transform slidesInfoTextTransform;

    private Vector3 tempV3;
    private Vector2 tempV2;
    private float tempFloat;
    private Color tempColor;
    private GradientLeftRight grad;

    public float speedKoef = 1f;

    private bool isNeedGo = false;
    private bool isUpMove = true;
    private int tempInt;

    private Transform spawnedSlidesInfoTextTransform;
    private Text spawnedSlidesInfoText;
    private string infoText = string.Empty;

    private void Awake()
    {
        // The default end action only hides the catch button; other code may replace the delegate.
        EndSlides = () =>
        {
            cathButtonGO.SetActive(false);
        };
        zoneTransforms = new RectTransform[zoneContainer.childCount];
        zoneImages = new Image[zoneContainer.childCount];
        cellsGoodness = new bool[zoneContainer.childCount];
        for (int i = 0; i < zoneContainer.childCount; i++)
        {
            zoneTransforms[i] = zoneContainer.GetChild(i).GetComponent<RectTransform>();
            zoneImages[i] = zoneContainer.GetChild(i).GetComponent<Image>();
        }
        tempV2 = slider.GetComponent<RectTransform>().sizeDelta;
        tempV2.x = width;
        slider.GetComponent<RectTransform>().sizeDelta = tempV2;
        cathButtonGO.SetActive(false);
        slidesInfoTextTransform = slidesInfoTextGO.transform;
    }

    private void Start()
    {
        SetActiveSlidesGO(false);
    }

    public void SpawnSlides()
    {
        currentTry = 0;
        SetActiveSlidesGO(true);
        SetZones();
        StartCoroutine(SetHandler());
    }

    private void SetZones()
    {
        // Zones split width evenly and are centred on it, e.g. width 600 with nine zones gives
        // 66.7-wide cells centred from -266.7 to 266.7.
        cellWidth = width / (zoneTransforms.Length);
        tempInt = 0;
        for (int i = 0; i < zoneTransforms.Length; i++)
        {
            tempV3 = zoneTransforms[i].localPosition;
            tempV3.x = cellWidth * i - width/2f + cellWidth / 2f;

            zoneTransforms[i].localPosition = tempV3;

            tempV2 = zoneTransforms[i].sizeDelta;
            tempV2.x = cellWidth;
            zoneTransforms[i].sizeDelta = tempV2;

            // The last zone is forced good when no earlier zone was, so each layout has at least
            // one good zone.
            if (UnityEngine.Random.value < goodChance || (i >= zoneTransforms.Length-1 && tempInt == 0))
            {

                tempColor = Color.green;
                tempColor.a = 0.6f;
                zoneImages[i].color = tempColor;
                cellsGoodness[i] = true;
                tempInt++;
            }
            else
            {
                tempColor = Color.red;
                tempColor.a = 0.6f;
                zoneImages[i].color = tempColor;
                cellsGoodness[i] = false;
            }
            // Only the two end zones get the gradient.
            if(i==0 || i == zoneTransforms.Length - 1)
                SetGradient(i);
        }
    }

    private void SetGradient(int id)
    {
        // Fades the zone from transparent on the left to its own colour on the right.
        grad = zoneTransforms[id].GetComponent<GradientLeftRight>();
        grad.rightColor = zoneImages[id].color;
        tempColor = grad.rightColor;
        tempColor.a = 0;
        grad.leftColor = tempColor;
    }

    private System.Collections.IEnumerator SetHandler()
    {
        // The sweep and the button start three seconds after the panel shows.
        yield return new WaitForSeconds(3f);
        isNeedGo = true;
        cathButtonGO.SetActive(true);
    }


    private void Update()
    {
        if (isNeedGo)
        {
            // The value rises, then falls, at speedKoef per second and flips at the ends; at 1 a
            // full sweep takes about a second.
            if (isUpMove)
            {
                slider.value += Time.deltaTime * speedKoef;
                if (slider.value >= 1)
                    isUpMove = false;
            }
            else
            {
                slider.value -= Time.deltaTime * speedKoef;
                if (slider.value <= 0)
                    isUpMove = true;
            }
        }
    }

    public void OnCatchButtonClick()
    {
        // The zone is the floor of value times zone count; values of 9 or more become 8, e.g. with
        // nine zones 0.5 picks zone 4 and 1.0 picks zone 8.
        tempFloat = slider.value*zoneTransforms.Length;
        if (tempFloat >= 9f)
        {
            tempFloat = 8f;
        }
        tempInt = Mathf.FloorToInt(tempFloat);
        if (cellsGoodness[tempInt])
        {
            goodTries += 1;
            SpawnSlidesInfoText("Good");
        }
        else
        {
            badTries += 1;
            SpawnSlidesInfoText("Bad");
        }
        currentTry += 1;
        // On the last try the sweep stops and resets to 0; otherwise a fresh layout is drawn for
        // the next try.
        if (currentTry >= tryCounts)
        {
            EndSlides.Invoke();
            slider.value = 0;
            isNeedGo = false;
            SetActiveSlidesGO(false);

        }
        else SetZones();
    }

    public void ZeroTries()
    {
        goodTries = 0;
        badTries = 0;
    }

    private void SpawnSlidesInfoText(string s)
    {
        // Clones the template text beside it, raises it 100 units over its lifetime and destroys
        // it at the end.
        var t = Instantiate(slidesInfoTextGO);

        spawnedSlidesInfoTextTransform = t.transform;
        spawnedSlidesInfoTextTransform.SetParent(slidesInfoTextTransform.parent);
        spawnedSlidesInfoTextTransform.position = slidesInfoTextTransform.position;

        spawnedSlidesInfoText = t.GetComponent<Text>();
        spawnedSlidesInfoText.text = s;
        spawnedSlidesInfoTextTransform.DOLocalMoveY(spawnedSlidesInfoTextTransform.localPosition.y + 100, slidesTextInfoLifeTime);
        Destroy(t, slidesTextInfoLifeTime);
    }

    public void SetActiveSlidesGO(bool isActive)
    {
        SlidesGO.SetActive(isActive);
    }
}
