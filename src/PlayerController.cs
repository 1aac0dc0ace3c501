/*
 * Runs one fishing cast for the player. While the bobber sits in the rod, Update pins it to the
 * rod tip and casts a ray from the camera onto the Water layer to place the aim marker.
 * StartFishing locks player control and schedules BobberShot, which frees the bobber, notes the
 * fish spot last hit and launches the bobber at the marker. StopFishing reels in with a spring
 * joint under slowed time. DestroyJoint, three seconds later, puts the bobber back and restores
 * time. The shared flags isFishing and isBobberInRod, and the last ray hit, carry the cast between
 * these steps.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using vvof;

public class PlayerController : MonoBehaviour {

    public Animator anim;
    public bool isFishing;
    [HideInInspector]
    public GameObject rod;
    [HideInInspector]
    public GameObject bobber;
    [HideInInspector]
    public Rigidbody bobberRigidbody;
    [HideInInspector]
    public Rigidbody anchorBody;
    [HideInInspector]
    public Transform rodTransform;
    [HideInInspector]
    public Transform bobberTransform;
    [HideInInspector]
    public Transform AnchorOnRod;
    [HideInInspector]
    public Transform AnchorOnBobber;
    public LineRenderer FishingLine;
    public BobbersController bobberController;

    /// <summary>
    /// Shadows the inherited transform property and is assigned in Start.
    /// </summary>
    private Transform transform;
    public Transform flowDirectionTransform;
    private Camera cameraMain;
    private Transform cameraTransform;
    private Vector3 startCamPosition;
    private Quaternion startCamRotation;
    private Transform cameraParent;
    public bool isNeedLookToFish;
    private FPSController fpsController;
    public Transform MarkerTransform;
    private GameObject MarkerGO;
    public GameObject RodPlaceGO;

    /// <summary>
    /// While true, Update pins the bobber to the rod tip, collapses the line and lets aiming run.
    /// </summary>
    [HideInInspector]
    public bool isBobberInRod = true;
    public float flowForce = 0.05f;

    /// <summary>
    /// Degrees of field of view removed per LookCameraToFish call, and restored as this times
    /// lookCount.
    /// </summary>
    private float fieldOfViewChanged = 20;

    private Vector3 fishPosition;

    private float dist = -1f;

    /// <summary>
    /// zeroYZ times forward.x plus zeroXY times forward.z drops the vertical part of a direction,
    /// e.g. forward (0.6, 0.3, 0.74) becomes (0.6, 0, 0.74).
    /// </summary>
    private Vector3 zeroYZ = new Vector3(1, 0, 0);
    private Vector3 zeroXY = new Vector3(0, 0, 1);

    private float bobberForceX = 3500;
    private float bobberForceY = 500;
    /// <summary>
    /// Holds the last aim ray result; once isFishing is set the ray stops, so BobberShot reads the
    /// hit from the last idle frame.
    /// </summary>
    private RaycastHit hit;
    private float agleT;

    public FishPrefab fishObject = new FishPrefab();

    private bool isNeedLongerLine;

    private Vector3 tempV3;

    private SpringJoint bobberJoint;
    private Transform curFishTransform;
    /// <summary>
    /// How many zoom-ins are applied, capped at 2 and reset by StopLookCameraToFish.
    /// </summary>
    private int lookCount;

    private void Awake()
    {
        MarkerGO = MarkerTransform.gameObject;
    }

    private void Start()
    {
        fpsController = GetComponent<FPSController>();
        transform = GetComponent<Transform>();
        cameraMain = Camera.main;
        cameraTransform = cameraMain.transform;
        startCamPosition = cameraTransform.localPosition;
        startCamRotation = cameraTransform.localRotation;
        cameraParent = cameraTransform.parent;
        SelectMaxFishLevel();
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.B))
        {
            
            // Holding B calls this every frame, but StopFishing acts only once per cast because it
            // needs isFishing true and no joint yet.
            StopFishing();
        }
        if (isBobberInRod)
        {
            bobberTransform.position = rodTransform.position;
        }
        if (AnchorOnRod && AnchorOnBobber)
        {
            DrawFishingLine();
            // While a fish is attached and the bobber controller may not emit, the bobber drifts
            // along the flow direction and the fish is held at fishPosition facing it; the force
            // is skipped when time is paused.
            if (!bobberController.isCanEmit && curFishTransform)
            {
                if (Time.timeScale > 0)
                    bobberRigidbody.AddForce(flowDirectionTransform.forward * flowForce);
                curFishTransform.position = fishPosition;
                curFishTransform.LookAt(bobberTransform);
            }
        }
        if (isNeedLookToFish)
        {
            // With a second child under the bobber anchor and no cast running, the camera follows
            // that child instead of the anchor.
            if (AnchorOnBobber.childCount > 1 && !isFishing)
            {
                cameraTransform.LookAt(AnchorOnBobber.GetChild(1));
            }
            else
            {
                cameraTransform.LookAt(AnchorOnBobber);

            }
        }
        if (!isFishing && isBobberInRod)
        {
            Debug.DrawRay(cameraTransform.position,cameraTransform.forward*35,Color.yellow);
            // The ray reaches 35 units and tests only the Water layer; a miss hides the marker and
            // sets dist to -1.
            if (Physics.Raycast(cameraTransform.position,cameraTransform.forward,out hit,35,1<<LayerMask.NameToLayer("Water")))
            {
                MarkerTransform.position = hit.point;
                SetActiveMarker(true);
                dist = Vector3.Distance(transform.position, MarkerTransform.position);
            }
            else
            {
                SetActiveMarker(false);
                dist = -1;
            }

        }
    }

    /// <summary>
    /// Squares the flight time from (A²/4)T⁴ − v²T² + d² = 0, taking the larger root, and uses the
    /// apex height A·T²/8 to get the launch angle in degrees. For d 10, v 15 and g 9.81 this gives
    /// T ≈ 2.98 s, h ≈ 10.9 and about 77°. When v⁴ &lt; A²d², the square root is of a negative
    /// number and the result is NaN.
    /// </summary>
    public float AgleBalistic(float distance, float speedBullet)
    {
        float A = Physics.gravity.magnitude;
        float tmp = Mathf.Pow(speedBullet, 4) - 4 * (-A * A / 4f) * (-distance * distance);
        float t = (-speedBullet * speedBullet - Mathf.Sqrt(tmp)) / (-A * A / 2f);
        t = Mathf.Sqrt(t);
        float h = A * t * t / 8f;

        float angle = 180 * (Mathf.Atan(4 * h / distance) / Mathf.PI);

        return angle;
    }

    void SetActiveMarker(bool isActive)
    {
        MarkerGO.SetActive(isActive);
    }

    public void SetActiveLongerLine(bool isActive)
    {
        isNeedLongerLine = isActive;
    }

    void DrawFishingLine()
    {
        // In flight the third point sits 1 mm above the bobber. With the longer line it sits 0.2
        // units past the bobber, along the rod-to-bobber direction, and that point becomes
        // fishPosition.
        if (!isBobberInRod)
        {
            FishingLine.SetPosition(0, AnchorOnRod.position);
            FishingLine.SetPosition(1, AnchorOnBobber.position);
            FishingLine.SetPosition(2, AnchorOnBobber.position + Vector3.up * 0.001f);
            if (isNeedLongerLine)
            {
                fishPosition = AnchorOnBobber.position + (AnchorOnBobber.position - AnchorOnRod.position).normalized * 0.2f;
                FishingLine.SetPosition(2, fishPosition);
            }
        }
        else
        {
            // All three points on the rod tip make the line zero length while the bobber is in the
            // rod.
            FishingLine.SetPosition(0, AnchorOnRod.position);
            FishingLine.SetPosition(1, AnchorOnRod.position);
            FishingLine.SetPosition(2, AnchorOnRod.position);
        }
    }

    private void FixedUpdate()
    {
    }

    private void MoveCameraToFish()
    {
        // The camera is parented to the bobber and glides over one second to a point 0.05 behind
        // it, along the player's horizontal facing, and 0.02 up.
        tempV3 = zeroYZ * transform.forward.x + zeroXY * transform.forward.z;
        cameraTransform.SetParent(bobberTransform);
        cameraTransform.DOLocalMove(-tempV3 * 0.05f + Vector3.up * 0.02f, 1f);
    }

    public void StartFishing()
    {
        // Guards against a second start while a cast runs; possible fish are cleared before the
        // new cast records its spot.
        if (!isFishing)
        {
            RodPlaceGO.SetActive(true);
            ZeroPosibleFish();
            SetActiveLongerLine(false);
            fpsController.SetActiveControl(false);
            isFishing = true;
            anim.SetTrigger("Fishing");
            // The bodies are fetched at the throw, so that a cancel before the launch finds them.
            if (!anchorBody)
            {
                anchorBody = AnchorOnRod.GetComponent<Rigidbody>();
            }
            if (!bobberRigidbody)
            {
                bobberRigidbody = bobber.GetComponent<Rigidbody>();
            }
            // The launch is delayed 0.9 s by name, so StopFishing can cancel it with CancelInvoke.
            Invoke("BobberShot", 0.9f);
            SetActiveMarker(false);
        }
    }

    private void BobberShot()
    {
        // Clearing this stops Update from pinning the bobber, so physics moves it.
        isBobberInRod = false;

        // The fish spot that the aim last hit, if any, is where a fish can bite.
        if (hit.collider && hit.collider.GetComponent<FishSpot>())
        {
            AddPosibleFish(hit.collider.GetComponent<FishSpot>().fishId);
        }

        bobberRigidbody.mass = 1;
        bobberRigidbody.isKinematic = false;
        // Scaling the velocity by 0.9 shortens a dragless level throw to about 81% of the marker
        // distance, since range grows with speed squared.
        var s = BallisticVel(MarkerTransform, 30);
        bobberRigidbody.velocity = s * 0.9f;
        LookCameraToFish();
        Invoke("MoveCameraToFish", 0.3f);
    }

    private void SetJoint()
    {
        // The spring pulls the bobber toward the rod anchor body, which reels it in; the joint's
        // presence also blocks a second StopFishing until DestroyJoint removes it.
        bobberJoint = bobber.AddComponent<SpringJoint>();
        bobberJoint.spring = 13;
        bobberJoint.anchor = new Vector3(0, 0, 0.002f);
        bobberJoint.autoConfigureConnectedAnchor = false;
        bobberJoint.connectedAnchor = Vector3.zero;
        bobberJoint.connectedBody = anchorBody;
    }

    /// <summary>
    /// For a level target 10 units away at 30°, dir gets height 10·tan30 ≈ 5.77 and speed
    /// √(10·9.81/sin60) ≈ 10.64 along that elevation. A target 1 unit higher adds 1/tan30 ≈ 1.73 to
    /// the distance used.
    /// </summary>
    private Vector3 BallisticVel(Transform target, float angle)
    {
        var dir = target.position - transform.position; // get target direction
        var h = dir.y; // get height difference
        dir.y = 0; // retain only the horizontal direction
        var dist = dir.magnitude; // get horizontal distance
        var a = angle * Mathf.Deg2Rad; // convert angle to radians
        dir.y = dist * Mathf.Tan(a); // set dir to the elevation angle
        dist += h / Mathf.Tan(a); // correct for small height differences
        // calculate the velocity magnitude
        var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));

        return vel * dir.normalized;
    }

    public void StopFishing()
    {
        if (isFishing && !bobberJoint)
        {
            // A cancel with B ends the whole cast: the launch, the camera move to the bobber and
            // the bite that it left pending do not follow.
            CancelInvoke("BobberShot");
            CancelInvoke("MoveCameraToFish");
            GameController.instance.CancelInvoke("SetFishPesk");

            GameController.instance.gameMenu.SetFishingButtonText("Start");

            // The reel-in runs at half speed until DestroyJoint sets the scale back to 1.
            TimeScaleController.instance.SetTempTimeScale(0.5f);
            TimeScaleController.instance.ApplyTempTimeScale();

            SetJoint();

            // Drag 4 and mass 3 damp the spring pull; DestroyJoint resets drag to 0.
            bobberRigidbody.drag = 4;
            StartCoroutine(HardSpring(10));
            bobberRigidbody.mass = 3;

            // The reset runs three seconds later and clears the joint, the fish and the slow
            // motion together.
            Invoke("DestroyJoint", 3f);
            anim.SetTrigger("EndFishing");
            fpsController.SetActiveControl(true);
            isFishing = false;
            cameraTransform.SetParent(cameraParent);
            cameraTransform.DOKill();
            cameraTransform.DOLocalMove(startCamPosition, 0.1f);
            cameraTransform.rotation = startCamRotation;
            bobberController.SetTextMesh(string.Empty);
            Invoke("StopReelAudio",0.2f);
        }
    }

    private void StopReelAudio()
    {
        AudioController.StopReelAudio();
    }

    private System.Collections.IEnumerator HardSpring(int count)
    {
        WaitForSeconds time = new WaitForSeconds(0.2f);
        for (int i = 0; i < count; i++)
        {
            yield return time;
        }
    }

    public void SetFish(int i)
    {
        // The index picks from FishData's prefab array. The fish goes under the bobber anchor at
        // fishPosition, where Update then holds it.
        var FishGO = Instantiate(FishData.instance.fishesPrefabs[i]);
        curFishTransform = FishGO.transform;
        curFishTransform.SetParent(AnchorOnBobber);
        curFishTransform.position = fishPosition;
    }

    public void LookCameraToFish()
    {
        // Only the first call stores the camera rotation that StopLookCameraToFish restores; a
        // third call changes nothing.
        if (lookCount < 2)
        {
            lookCount += 1;
            isNeedLookToFish = true;
            cameraMain.DOFieldOfView(cameraMain.fieldOfView - fieldOfViewChanged, 1);
            if(lookCount==1)
                startCamRotation = cameraTransform.localRotation;
        }
    }

    private void StopLookCameraToFish()
    {
        isNeedLookToFish = false;
        // Widens by 20 per applied zoom, e.g. two zooms from 60 to 20 return to 60.
        cameraMain.DOFieldOfView(cameraMain.fieldOfView + fieldOfViewChanged*lookCount, 1);
        cameraTransform.localRotation = startCamRotation;
        lookCount = 0;

    }

    private void DestroyJoint()
    {
        // Re-pins the bobber and makes it kinematic after the joint goes, then frees the fish,
        // resets drag and time, and clears the game's cast flag.
        RodPlaceGO.SetActive(false);
        StopLookCameraToFish();
        Destroy(bobberJoint);
        isBobberInRod = true;
        bobberRigidbody.isKinematic = true;
        bobberController.isCanEmit = true;
        if (curFishTransform)
        {
            Destroy(curFishTransform.gameObject);
        }
        bobberRigidbody.drag = 0;
        TimeScaleController.instance.SetTempTimeScale(1f);
        TimeScaleController.instance.ApplyTempTimeScale();
        GameController.instance.isCast = false;
    }

    public void ShakeBobber()
    {
        // Dips 0.03 in 0.1 s, then rises 0.02 from that point, so each shake leaves the bobber
        // 0.01 lower.
        if (isFishing)
            bobberRigidbody.DOMoveY(bobberTransform.position.y - 0.03f, 0.1f).OnComplete(()=>
            {
                bobberRigidbody.DOMoveY(bobberTransform.position.y + 0.02f, 0.01f);
            });
    }

    #region BiteFishChance

    private List<GameObject> randomList = new List<GameObject>();
    private List<int> randomListInt = new List<int>();
    [HideInInspector]
    public int maxFishLevel = -1;

    public void AddPosibleFish(int i)
    {
        // Duplicates are kept, so a spot added twice is twice as likely in GetRandomPosibleFishId.
        randomListInt.Add(i);
    }

    private void SelectMaxFishLevel()
    {
        // chanceToFish.Length counts every element of the 2D array, so dividing by 8 gives its
        // column count only when it has eight rows. maxFishLevel ends as the last column with a
        // positive chance for the selected rod, or stays -1.
        for (int i = 0; i < FishData.instance.chanceToFish.Length/8f; i++)
        {
            if (FishData.instance.chanceToFish[PlayerData.instance.selectedRodId, i] > 0)
            {
                maxFishLevel = i;
            }
        }
    }

    public bool GetIsHavePosibleFish()
    {
        return randomList.Count > 0 || randomListInt.Count>0;
    }

    public int GetRandomPosibleFishId()
    {
        if (randomListInt.Count > 0)
        {
            // Picks uniformly over entries, or returns -1 when none were added.
            return randomListInt[Random.Range(0, randomListInt.Count)];
        }
        return -1;
    }

    public void ZeroPosibleFish()
    {
        randomList = new List<GameObject>();
        randomListInt = new List<int>();
    }

    #endregion

    public void MoveBobber(float dir)
    {

        // Moves the bobber against the player's facing by half of dir, e.g. dir 0.2 brings it 0.1
        // closer, then reports the new position for emission.
        bobberTransform.position -= transform.forward*(dir/2f);
        bobberController.EmitMove(bobberTransform.position);
    }

    public void TurnBobber()
    {
        // Shifts the bobber against the player's right by the menu's swipeTurn times 0.01.
        bobberTransform.position -= transform.right* GameController.instance.gameMenu.swipeTurn * 0.01f;
        bobberController.EmitMove(bobberTransform.position);
    }


}

[System.Serializable]
public class FishPrefab : SerializableDictionary<FishData.FishFlag, GameObject>{}
