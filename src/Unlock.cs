/*
 * Each Unlock is one lock on the box. SetLockInfo builds its code wheels from a LockInfo, and
 * clicking the lock zooms the camera in and hides the others. A correct code from the GUI button
 * starts a 20-frame animation that lifts lockingMech. That animation records the unlock in Main's
 * game data and saves it. Once the camera is back, the lock gets a Rigidbody, falls for 60 frames
 * and is destroyed, and the lid opens if no other lock remains. The static flags are shared by
 * every lock so that only one can be zoomed, unlocking or falling at a time.
 */
using UnityEngine;
using TMPro;

public class Unlock : MonoBehaviour
{
    public Transform lockingMech;

    /// <summary>
    /// unlocking is true from a correct guess until doneUnlocking. unlocked stays true afterwards,
    /// and counter counts the frames of the lift animation.
    /// </summary>
    private bool unlocking = false;
    private bool unlocked = false;
    private int counter = 0;

    /// <summary>
    /// Where the camera returns to; it is captured at Start and again on each zoom-in.
    /// </summary>
    private Vector3 oldCameraLocation;

    private bool zoomedIn = false;

    public float smoothTime = 0.1f;
    /// <summary>
    /// SmoothDamp state, shared by both the zoom-in and the zoom-out movement.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    private Vector3 targetCameraPosition;

    public Unlock[] allLocks;

    /// <summary>
    /// Recounted in doneUnlocking as the other enabled locks still present; zero means this lock is
    /// the last one.
    /// </summary>
    private int locksLeft = 0;

    public TextMeshPro lockText;
    /// <summary>
    /// Up to five code wheels. Those beyond the lock's key length are destroyed by SetLockInfo, so
    /// later code checks them for null.
    /// </summary>
    public GameObject[] codes;

    public LockInfo info;
    /// <summary>
    /// These flags are static, so while any lock is unlocking, unlocked or falling, OnMouseOver on
    /// every lock ignores clicks.
    /// </summary>
    public static bool lockisUnlocking = false;
    public static bool lockIsUnlocked = false;
    public static bool lockisFalling = false;

    /// <summary>
    /// -1 means idle. Otherwise it is the number of frames left before the fallen lock is
    /// destroyed.
    /// </summary>
    public int fallingCounter = -1;

    GameObject zoomOn;

    // Use this for initialization
    void Start()
    {
        oldCameraLocation = Camera.main.transform.position;

        allLocks = FindObjectsOfType<Unlock>();

        locksLeft = allLocks.Length;

        // Empty child placed 0.1 above the lock in local space; the zoomed camera moves near it
        // and looks at it.
        zoomOn = new GameObject();
        zoomOn.transform.parent = this.transform;
        zoomOn.transform.localRotation = Quaternion.identity;
        zoomOn.transform.localPosition = Vector3.zero;
        zoomOn.transform.localScale = Vector3.one;

        zoomOn.transform.localPosition = new Vector3(0, .1f, 0);
    }

    /// <summary>
    /// Joins the current option of each remaining wheel. For example, wheels showing "B" and "7"
    /// give "B7", which CrackedCode compares with info.key.
    /// </summary>
    public string getSelectedCode()
    {
        string ret = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            if (codes[i] != null)
            {
                CodeScript temp = codes[i].gameObject.GetComponent<CodeScript>();
                ret += temp.options[temp.pos];
            }
        }
        return ret;
    }

    /// <summary>
    /// Called by SceneScript. Wheel c is kept only if keyTypes has an entry for it. Its arrow
    /// children are pointed at its CodeScript, and its options and displayed starting value come
    /// from the key type.
    /// </summary>
    public void SetLockInfo(LockInfo lockInfo)
    {
        info = lockInfo;
        lockText.SetText("#\n" + info.number);

        for (int c = 0; c < 5; c++)
        {
            if (c >= lockInfo.keyTypes.Length)
            {
                Destroy(codes[c].gameObject);
            }
            else
            {
                ArrowScript[] arrowScripts = codes[c].gameObject.GetComponentsInChildren<ArrowScript>();
                CodeScript script = codes[c].gameObject.GetComponent<CodeScript>();
                foreach (ArrowScript temp in arrowScripts)
                {
                    temp.script = script;
                }
                if (info.keyTypes[c] == LockInfo.ALPHA_KEY)
                {
                    script.options = new string[26];
                    for (int ii = 0; ii < 26; ii++)
                    {
                        script.options[ii] = ((char)('A' + ii)).ToString();
                    }
                    codes[c].gameObject.GetComponent<TextMeshPro>().SetText("A");
                }
                else if (info.keyTypes[c] == LockInfo.ALPHA_NUMERIC_KEY)
                {
                    script.options = new string[36];
                    for (int ii = 0; ii < 36; ii++)
                    {
                        if (ii < 26)
                        {
                            script.options[ii] = ((char)('A' + ii)).ToString();
                        }
                        else
                        {
                            // For indices 26 to 35 this gives '0' to '9'; for example, 30 yields
                            // '4'.
                            script.options[ii] = ((char)('0' + ii - 26)).ToString();
                        }
                    }
                    codes[c].gameObject.GetComponent<TextMeshPro>().SetText("A");
                }
                else if (info.keyTypes[c] == LockInfo.NUMERIC_KEY)
                {
                    script.options = new string[10];
                    for (int ii = 0; ii < 10; ii++)
                    {
                        script.options[ii] = ((char)('0' + ii)).ToString();
                    }
                    codes[c].gameObject.GetComponent<TextMeshPro>().SetText("0");
                }
            }    
        }
    }

    /// <summary>
    /// Sets both the instance flag, which Update uses to animate, and the static flag, which blocks
    /// clicks on other locks.
    /// </summary>
    private void BeginUnlock()
    {
        unlocking = true;
        lockisUnlocking = true;
        Main.singleton.audioSource.PlayOneShot(Main.singleton.openLockSound);
    }

    private bool CrackedCode()
    {
        return info.key.Equals(getSelectedCode());
    }

    /// <summary>
    /// A left click zooms in only when no lock is busy and Main is not switching boxes. Every other
    /// enabled lock is deactivated while zoomed.
    /// </summary>
    private void OnMouseOver()
    {
        if (Main.singleton.wantsToQuit)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && !zoomedIn && !lockisFalling && !lockisUnlocking && !lockIsUnlocked)
        {
            if (Input.GetMouseButtonDown(0) && !zoomedIn && !FindObjectOfType<Main>().switchingBoxes)
            {
                foreach (Unlock unlock in allLocks)
                {
                    if (unlock != null && unlock.enabled)
                    {
                        if (unlock != this)
                        {
                            unlock.gameObject.SetActive(false);
                        }
                    }
                }

                Camera camera = Camera.main;
                oldCameraLocation = camera.transform.position;
                Vector3 newCameraLocation = zoomOn.transform.position;
                // The camera stops a seventh of the lock's forward vector beyond the zoomOn point.
                newCameraLocation += (this.transform.forward / 7);

                targetCameraPosition = newCameraLocation;

                zoomedIn = true;
            }
        }
    }

    /// <summary>
    /// While zoomed, this draws Go Back, Try To Unlock, the lock number and any hint; otherwise it
    /// shows the game name. Sizes and positions go through Main.ScaleXValue and ScaleYValue. The
    /// styles are fetched from GUI.skin and edited in place.
    /// </summary>
    void OnGUI()
    {
        if (zoomedIn && !Main.singleton.wantsToQuit)
        {
            GUIStyle style = GUI.skin.GetStyle("Button");
            style.fontSize = Main.ScaleXValue(24);
            style.normal.textColor = Color.white;

            if (GUI.Button(new Rect(Main.ScaleXValue(10), Main.ScaleYValue(10), Main.ScaleXValue(200), Main.ScaleYValue(50)), "Go Back", style))
            {
                // Clearing zoomedIn makes Update glide the camera back to oldCameraLocation.
                zoomedIn = false;
                foreach (Unlock unlock in allLocks)
                {
                    if (unlock != null && unlock.enabled)
                    {
                        if (unlock != this)
                        {
                            unlock.gameObject.SetActive(true);
                        }
                    }
                }
            }

            if (GUI.Button(new Rect(Main.ScaleXValue(760), Main.ScaleYValue(525), Main.ScaleXValue(175), Main.ScaleYValue(50)), "Try To Unlock", style))
            {
                if (CrackedCode())
                {
                    BeginUnlock();
                }
                else
                {
                    Main.singleton.audioSource.PlayOneShot(Main.singleton.wrongSound);
                }
            }

            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.fontSize = Main.ScaleXValue(24);
            labelStyle.normal.textColor = Color.white;

            GUI.Label(new Rect(Main.ScaleXValue(430), Main.ScaleYValue(10), Main.ScaleXValue(100), Main.ScaleYValue(50)), "Lock #" + info.number, labelStyle);

            if (info.hint.Length != 0)
            {
                GUI.Label(new Rect(Main.ScaleXValue(0), Main.ScaleYValue(60), Main.ScaleXValue(960), Main.ScaleYValue(550)), "Hint: " + info.hint, labelStyle);
            }
        }
        else if (!zoomedIn)
        {
            string name = Main.singleton.gameName;

            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.fontSize = Main.ScaleXValue(24);
            labelStyle.normal.textColor = Color.white;

            GUI.Label(new Rect(Main.ScaleXValue(0), Main.ScaleYValue(10), Main.ScaleXValue(960), Main.ScaleYValue(50)), name, labelStyle);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The falling countdown runs first and returns early, so the camera is not moved and the
        // Rigidbody is not added again while the lock falls.
        if (Main.singleton.wantsToQuit)
        {
            return;
        }
        if (fallingCounter > 0)
        {
            fallingCounter--;
            // At zero the static flags are cleared so other locks become clickable again. If
            // locksLeft is 0 the lid opens before this lock is destroyed.
            if (fallingCounter == 0)
            {
                lockisFalling = false;
                lockIsUnlocked = false;
                if (locksLeft == 0)
                {
                    OpenBox open = GameObject.FindWithTag("Lid").GetComponent<OpenBox>();
                    open.OpenLid();
                }
                Destroy(this.gameObject);
            }
            return;
        }
        if (zoomedIn)
        {
            Camera.main.transform.position = Vector3.SmoothDamp(Camera.main.transform.position, targetCameraPosition, ref velocity, smoothTime);
            Camera.main.transform.LookAt(zoomOn.transform);
        }
        else
        {
            Camera.main.transform.position = Vector3.SmoothDamp(Camera.main.transform.position, oldCameraLocation, ref velocity, smoothTime);
            Camera.main.transform.LookAt(this.gameObject.transform);

            // The drop waits until the camera is within 0.01 of its resting point. The Rigidbody
            // then lets physics pull the lock down.
            if (unlocked)
            {
                var dist = (Camera.main.transform.position - oldCameraLocation).magnitude;
                if (dist < 0.01)
                {
                    this.gameObject.AddComponent<Rigidbody>();
                    Main.singleton.audioSource.PlayOneShot(Main.singleton.fallingSound);
                    fallingCounter = 60;
                    lockisFalling = true;
                }
            }
        }
        if (unlocking)
        {
            counter++;
            Vector3 temp = lockingMech.transform.position;
            // The mechanism rises by Time.deltaTime / 20 each frame for 20 frames; at 60 fps that
            // totals about 0.017 units.
            temp.y += (Time.deltaTime / 20);
            lockingMech.transform.position = temp;
            if (counter >= 20)
            {
                doneUnlocking();
            }
        }
    }

    /// <summary>
    /// Marks the first Main.locks entry equal to info as unlocked and saves the games. It then ends
    /// the zoom and reactivates the other locks, counting them into locksLeft. lockIsUnlocked stays
    /// true until the fall finishes, which keeps clicks blocked.
    /// </summary>
    private void doneUnlocking()
    {
        if (Main.singleton.currentGameInfo != null)
        {
            for (int i = 0; i < Main.singleton.locks.Length; i++)
            {
                if (Main.singleton.locks[i] == info)
                {
                    Main.singleton.currentGameInfo.unlocked[i] = true;
                    Main.singleton.SavePastGames();
                    break;
                }
            }
        }
        else
        {
            Debug.Log("Why is this null!?!");
        }
        unlocking = false;
        lockisUnlocking = false;
        zoomedIn = false;
        unlocked = true;
        lockIsUnlocked = true;
        locksLeft = 0;
        foreach (Unlock unlock in allLocks)
        {
            if (unlock != null && unlock.enabled)
            {
                if (unlock != this)
                {
                    unlock.gameObject.SetActive(true);
                    locksLeft++;
                }
            }
        }
    }
}
