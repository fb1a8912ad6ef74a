/*
 * Runs a physical dice throw: a set of mode flags picks which dice to spawn, a touch gesture, a
 * shake or a timer throws them, and polling waits for them to stop before the result is published.
 * SetRollDiceMode is the entry point. It switches the playlist, camera, HUD and input recognisers,
 * and in ORDER mode it schedules AutoRoll as a fallback. OnSwipe, OnTap, OnShake and AutoRoll each
 * compute a spawn point, direction and strength and hand them to Roll. Roll spawns the dice and
 * starts the Rolling poll, which passes control to fireDiceResult once Dice reports it has
 * stopped.
 */
using System;
using UnityEngine;

public class DiceController : MonoBehaviour
{
    public delegate void OnDiceResult(DiceSidesSet rollResult);
    public delegate void OnDiceOrderResult(int value);

    public event OnDiceResult onDiceResult;
    public event OnDiceOrderResult onDiceOrderResult;

    /// <summary>
    /// Set by the first Awake and exposed through Get. Later instances destroy themselves, so Get
    /// returns the first controller that woke, or null before any Awake has run.
    /// </summary>
    private static DiceController instance;
    public static DiceController Get { get { return instance; } }

    /// <summary>
    /// Flag set: each single die has its own bit and the composite members OR them together. For
    /// example, UGERALT sets all three universal and all three geralt bits, and Roll spawns six
    /// dice. IDLE is zero and is the only mode that counts as inactive.
    /// </summary>
    public enum Mode
    {
        IDLE = 0,
        YARPEN = 1 << 0,
        TRIS = 1 << 1,
        DANDELION = 1 << 2,
        GERALT_1 = 1 << 3,
        GERALT_2 = 1 << 4,
        GERALT_3 = 1 << 5,
        GERALT = GERALT_1 | GERALT_2 | GERALT_3,
        UNIVERSAL_1 = 1 << 6,
        UNIVERSAL_2 = 1 << 7,
        UNIVERSAL_3 = 1 << 8,
        UNIVERSAL = UNIVERSAL_1 | UNIVERSAL_2 | UNIVERSAL_3,
        AUTO = 1 << 9,
        DEBUG = 1 << 10,
        ORDER = 1 << 11,
        NONE = 1 << 12,
        ANY = 1 << 13,
        UYARPEN = UNIVERSAL | YARPEN,
        UGERALT = UNIVERSAL | GERALT,
        UTRIS = UNIVERSAL | TRIS,
        UDANDELION = UNIVERSAL | DANDELION,        
        ALL = UNIVERSAL | GERALT | TRIS | DANDELION,
    }
    public GameObject diceSpawnPoint;
    public Camera diceCamera;
    public UIRollStage stage;
    public Mode mode { get; private set; }
    public Action onRoll;
    /// <summary>
    /// Uses exact equality, so a composite mode only matches itself: with mode UGERALT,
    /// IsRollDiceMode(Mode.GERALT) is false.
    /// </summary>
    public bool IsRollDiceMode(Mode mode)
    {
        return this.mode == mode;
    }

    /// <summary>
    /// True from the start of Roll until fireDiceResult accepts a settled result, and it stays true
    /// while a roll is polled again.
    /// </summary>
    public bool isRolling;
    //spawn points
    public Vector2 minSpawnPint = new Vector2(-23f, -33f);
    public Vector2 maxSpawnPint = new Vector2(23f, 9f);

    /// <summary>
    /// Seconds that ORDER mode waits before AutoRoll throws on the player's behalf.
    /// </summary>
    public float orderRollWaitTimeout = 10f;

    //internal
    private bool tapLock = false;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            // Destroys the whole GameObject, not only this component.
            Destroy(gameObject);
        }
    }

    public void SetRollDiceMode(Mode mode, bool changePlayList = true)
    {
        // Entering the current mode again returns at once, so the playlist, camera and pending
        // timers are left as they were.
        if (this.mode == mode)
        {
            Debug.LogWarning("skip SetRollDiceMode, alredy in mode: " + mode);
            return;
        }
            this.mode = mode;

        if (changePlayList)
        {
            PlaylistSwitcher.Get.ChangeTo(isActive ? "Battle" : "Game");
        }

        stage.SetVisible(isOrder);

        BoardCameraController.Get.SetActionMode(isActive);
        if (isActive)
        {
            HUDController.Get.showRollDice();
            // The recognisers turn on one second later, while the inactive branch calls the same
            // method at once to turn them off.
            Invoke("SetInputRecognisers", 1f);
        }
        else
        {
            // With no argument this cancels every pending Invoke on this component, including a
            // scheduled SetInputRecognisers, the Rolling poll, fireDiceResult and UnlockTap, so a
            // roll still in flight stops reporting.
            CancelInvoke();
            HUDController.Get.renderEmpty();
            Dice.Clear();
            // Drops every onDiceResult subscriber, so listeners have to subscribe again for each
            // active phase.
            onDiceResult = null;
            SetInputRecognisers();
        }

        BoardCameraController.Get.SetCameraGestures(!isActive);

        // Any earlier AutoRoll timer is cleared first, so only the timer set for the new mode can
        // fire.
        CancelInvoke("AutoRoll");
        if (isOrder)
        {
            Invoke("AutoRoll", orderRollWaitTimeout);
        }
    }

    private bool isActive
    {
        get
        {
            return mode != Mode.IDLE;
        }
    }

    private bool isOrder
    {
        get
        {
            return mode == Mode.ORDER;
        }
    }

    private bool isAuto
    {
        get
        {
            return (mode & Mode.AUTO) == Mode.AUTO;
        }
    }
    /// <summary>
    /// Gestures are enabled only when the mode is active and not AUTO. Enabling also raises tapLock
    /// for 0.1 s, so OnTap swallows a tap that arrives just as input opens instead of starting a
    /// roll.
    /// </summary>
    void SetInputRecognisers()
    {
        var enable = isActive && !isAuto;
        tapLock = enable;
        if (tapLock)
        {
            Invoke("UnlockTap", 0.1f);
        }

        GetComponent<FastSwipeRecognizer>().enabled = enable;
        GetComponent<ShakeRecognizer>().enabled = enable;
        GetComponent<TapRecognizer>().enabled = enable;
    }

    void UnlockTap()
    {
        tapLock = false;
    }

    /// <summary>
    /// Random throw: with the default bounds x falls in [-23, 23] and y in [-33, 9]. The push
    /// points sideways, against the sign of x, so a die spawned at x = 10 is pushed toward negative
    /// x. Force keeps only the direction, and magnitude 1..3 doubles to 2..6, which the clamp
    /// raises to 20.
    /// </summary>
    public void AutoRoll()
    {
        var touch = Vector3.zero;
        touch.z = diceSpawnPoint.transform.position.z;
        touch.x = UnityEngine.Random.Range(minSpawnPint.x, maxSpawnPint.x);
        touch.y = UnityEngine.Random.Range(minSpawnPint.y, maxSpawnPint.y);

        var move = new Vector3((1f + (UnityEngine.Random.value * 2f)) * Mathf.Sign(touch.x) * -1f, 0, 0);
        float magnitude = 1f + (UnityEngine.Random.value * 2f);
        Roll(touch, move, magnitude);
    }

    /// <summary>
    /// Returns the material for the first bit found, in this order: universal 1-3, geralt 1-3,
    /// yarpen, tris, dandelion. So UGERALT gives d6-universal-1, and modes with none of these bits,
    /// such as IDLE, ORDER or DEBUG, give null.
    /// </summary>
    public string materialNameByMode(Mode mode)
    {
        if ((mode & Mode.UNIVERSAL_1) != 0)
        {
            return "d6-universal-1";
        }
        else if ((mode & Mode.UNIVERSAL_2) != 0)
        {
            return "d6-universal-2";
        }
        else if ((mode & Mode.UNIVERSAL_3) != 0)
        {
            return "d6-universal-3";
        }
        else if ((mode & Mode.GERALT_1) != 0)
        {
            return "d6-geralt-1";
        }
        else if ((mode & Mode.GERALT_2) != 0)
        {
            return "d6-geralt-2";
        }
        else if ((mode & Mode.GERALT_3) != 0)
        {
            return "d6-geralt-3";
        }
        else if ((mode & Mode.YARPEN) != 0)
        {
            return "d6-yarpen-1";
        }
        else if ((mode & Mode.TRIS) != 0)
        {
            return "d6-tris-1";
        }
        else if ((mode & Mode.DANDELION) != 0)
        {
            return "d6-dandelion-1";
        }
        return null;
    }

    /// <summary>
    /// Spawns one die per set bit, all with the same spawn point and force, so UNIVERSAL throws
    /// three. ORDER adds three red dice and DEBUG adds four fixed ones. The Dice component is
    /// disabled while the dice spawn and enabled again before polling starts.
    /// </summary>
    void Roll(Vector3 spawnPoint, Vector3 move, float magnitude)
    {
        // A manual throw cancels the pending ORDER fallback.
        CancelInvoke("AutoRoll");
        isRolling = true;
        if (onRoll != null)
        {
            onRoll();
        }

        var dice = GetComponent<Dice>();
        dice.enabled = false;
        // Old dice are cleared so the result reflects only this throw.
        Dice.Clear();

        if ((mode & Mode.UNIVERSAL_1) != 0)
            Dice.Roll("1d6", "d6-universal-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.UNIVERSAL_2) != 0)
            Dice.Roll("1d6", "d6-universal-2", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.UNIVERSAL_3) != 0)
            Dice.Roll("1d6", "d6-universal-3", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.GERALT_1) != 0)
            Dice.Roll("1d6", "d6-geralt-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.GERALT_2) != 0)
            Dice.Roll("1d6", "d6-geralt-2", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.GERALT_3) != 0)
            Dice.Roll("1d6", "d6-geralt-3", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.YARPEN) != 0)
            Dice.Roll("1d6", "d6-yarpen-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.TRIS) != 0)
            Dice.Roll("1d6", "d6-tris-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.DANDELION) != 0)
            Dice.Roll("1d6", "d6-dandelion-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);

        if ((mode & Mode.ORDER) != 0)
        {
            Dice.Roll("1d6", "d6-red", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
            Dice.Roll("1d6", "d6-red", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
            Dice.Roll("1d6", "d6-red", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
        }

        if ((mode & Mode.DEBUG) != 0)
        {
            Dice.Roll("1d6", "d6-yarpen-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
            Dice.Roll("1d6", "d6-universal-1", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
            Dice.Roll("1d6", "d6-universal-2", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
            Dice.Roll("1d6", "d6-universal-3", spawnPoint, Force(move, magnitude), diceSpawnPoint.transform);
        }
        else
        {
            // Gestures stay off until SetInputRecognisers runs again, while in DEBUG they stay on,
            // so another throw can start while dice are still moving.
            GetComponent<FastSwipeRecognizer>().enabled = false;
            GetComponent<ShakeRecognizer>().enabled = false;
            GetComponent<TapRecognizer>().enabled = false;
        }

        dice.enabled = true;
        // Polls every 0.1 s after a 0.5 s delay.
        InvokeRepeating("Rolling", 0.5f, 0.1f);
    }

    /// <summary>
    /// Keeps only the x/y direction of move. Strength is twice the magnitude, clamped to [20, 40],
    /// so an adjusted swipe distance of 15 gives 30 and one of 50 gives 40. A zero move normalizes
    /// to zero and gives no push.
    /// </summary>
    Vector3 Force(Vector3 move, float magnitude)
    {
        return new Vector3(move.x, move.y, 0f).normalized * Mathf.Clamp(magnitude * 2f, 20f, 40f);
    }

    void OnShake()
    {
        AutoRoll();
    }

    /// <summary>
    /// Projects the swipe onto the scene and moves the spawn point to the edge opposite the swipe:
    /// a leftward swipe starts at max x and an upward one at min y. If the ray hits nothing, the
    /// spawn point stays at the world origin.
    /// </summary>
    void OnSwipe(SwipeGesture gesture)
    {
        var ray = diceCamera.ScreenPointToRay(gesture.Position);
        RaycastHit hit;
        var touch = Vector3.zero;
        if (Physics.Raycast(ray, out hit))
        {
            touch = hit.point;
            touch.z = diceSpawnPoint.transform.position.z;
            touch.x = Mathf.Clamp(touch.x, minSpawnPint.x, maxSpawnPint.x);
            touch.y = Mathf.Clamp(touch.y, minSpawnPint.y, maxSpawnPint.y);

            if ((gesture.Direction & FingerGestures.SwipeDirection.Left) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.UpperLeftDiagonal) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.LowerLeftDiagonal) != 0)
            {
                touch.x = maxSpawnPint.x;
            }
            if ((gesture.Direction & FingerGestures.SwipeDirection.Right) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.UpperRightDiagonal) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.LowerRightDiagonal) != 0)
            {
                touch.x = minSpawnPint.x;
            }

            if ((gesture.Direction & FingerGestures.SwipeDirection.Up) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.UpperLeftDiagonal) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.UpperRightDiagonal) != 0)
            {
                touch.y = minSpawnPint.y;
            }
            if ((gesture.Direction & FingerGestures.SwipeDirection.Down) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.LowerRightDiagonal) != 0 || (gesture.Direction & FingerGestures.SwipeDirection.LowerLeftDiagonal) != 0)
            {
                touch.y = maxSpawnPint.y;
            }
        }

        var move = gesture.Move;
        // The gesture library converts the pixel distance first, and Force then clamps it.
        float magnitude = FingerGestures.GetAdjustedPixelDistance(move.magnitude);
        Roll(touch, move, magnitude);
    }

    void OnTap(TapGesture gesture)
    {
        // A tap during the 0.1 s lock uses up the lock and is otherwise ignored.
        if (tapLock)
        {
            CancelInvoke("UnlockTap");
            tapLock = false;
            return;
        }

        var ray = diceCamera.ScreenPointToRay(gesture.Position);
        RaycastHit hit;
        var touch = Vector3.zero;
        if (Physics.Raycast(ray, out hit))
        {
            touch = hit.point;
            touch.z = diceSpawnPoint.transform.position.z;
            touch.x = Mathf.Clamp(touch.x, minSpawnPint.x, maxSpawnPint.x);
            touch.y = Mathf.Clamp(touch.y, minSpawnPint.y, maxSpawnPint.y);
        }

        // Same random sideways push as AutoRoll, but from the tapped point.
        var move = new Vector3((1f + (UnityEngine.Random.value * 2f)) * Mathf.Sign(touch.x) * -1f, 0, 0);
        float magnitude = 1f + (UnityEngine.Random.value * 2f);
        Roll(touch, move, magnitude);
    }

    /// <summary>
    /// Once Dice reports it has stopped, polling ends and the result is read 0.5 s later.
    /// </summary>
    void Rolling()
    {        
        if (!Dice.rolling)
        {
            CancelInvoke("Rolling");
            Invoke("fireDiceResult", 0.5f);
        }
    }

    void fireDiceResult()
    {
        // If the dice started moving again in that half second, polling resumes instead of
        // reporting.
        if (Dice.rolling)
        {
            InvokeRepeating("Rolling", 0.5f, 0.1f);
            return;
        }
        isRolling = false;
        if ((mode & Mode.ORDER) != 0)
        {
            // ORDER reports a single number from Dice.Value rather than side objects.
            if (onDiceOrderResult != null)
                onDiceOrderResult(Dice.Value(string.Empty));
        }
        else
        {
            var values = Dice.ValueList(string.Empty);
            DiceSidesSet set = new DiceSidesSet();
            try
            {
                foreach (var dice in values)
                {
                    // Each rolled value is turned into a side object by the converter registered
                    // under that die's key. A missing key or a throwing converter lands in the
                    // catch, which polls again.
                    var func = DiceRollConverter.Get.dices[dice.Key];
                    set.diceSet.Add(func(dice.Value));
                }
            }
            catch (Exception) //invalid state (side fall on edge) or canceled roll
            {
                InvokeRepeating("Rolling", 0.5f, 0.1f);
                return;
            }

            if (onDiceResult != null)
                onDiceResult(set);
        }
    }
}
