/*
 * Drives one beast door on the world map. SetState shows or hides the shield, gate, padlock, name,
 * icon and unlock button to match a DoorStates value. StartOpeningAnimation begins a timed unlock
 * sequence that Update finishes in two phases, both keyed on the UI time source. First the pulse
 * clips play until ShieldDoorPulse ends; then the padlock and explosion effects borrowed from the
 * map page play, and once padlock_anim has run its length the door switches to Selected and
 * reports to the world map page. The particle systems it uses are fields of map and are reparented
 * under this door each time.
 */
using UnityEngine;

public class UIBeastDoor : MonoBehaviour
{
    public UIButton unlockButton;
    public UIButton doorButton;

    public enum DoorStates
    {
        ComingSoon,
        Available,
        OpeningAnimating,
        Opened,
        Selected,
    };

    public WorldGame.WorldType worldType;

    public DoorStates doorState;

    public UnityEngine.Color beastColor;

    protected GameObject ShieldSelected;
    protected GameObject ShieldNormal;

    protected GameObject Mark;
    protected GameObject ComingSoonObj;

    protected GameObject IconBeast;

    protected Animation GateAnim;
    protected Animation PadlockAnim;
    protected Animation Light;
    
    protected SpriteRenderer BeastName;

    protected SpriteRenderer BeastSymbol;
    protected SpriteRenderer BeastSymbolRight;
    protected SpriteRenderer BeastSymbolGhost;

    protected ParticleSystem DoorExplosion;
    protected ParticleSystem PadlockBreak;

    /// <summary>
    /// Set only by StartOpeningAnimation; together with the OpeningAnimating state it gates the
    /// timed sequence in Update.
    /// </summary>
    protected bool openingAnimationStarted = false;

    protected Vector3 openedNamePos = new Vector3(0, -0.75f, 0);
    protected Vector3 closedNamePos = new Vector3(0, -1f, 0);

    /// <summary>
    /// Both times use -1 to mean the phase is not running; Update checks for a value above zero
    /// before comparing elapsed time.
    /// </summary>
    protected float startOpeningTime = -1f;
    protected float fxOpeningTime = -1f;

    public UIWorldMapPage map;

    private void Awake()
    {
        // Children are found by fixed path, so renaming a child object in the door's hierarchy
        // makes these lookups fail.
        ShieldSelected = transform.FindChild("Shield/Selected").gameObject;
        ShieldNormal = transform.FindChild("Shield/Normal").gameObject;
        Mark = transform.FindChild("Mark").gameObject;
        ComingSoonObj = transform.FindChild("ComingSoon").gameObject;

        IconBeast = transform.FindChild("IconBeast").gameObject;

        ComingSoonObj.GetComponentInChildren<UITextField>().text = LocalizationsManager.GetLocaleString("coming_soon");

        BeastSymbol = transform.FindChild("Shield/Gate/shield_gate_left/icon_map").GetComponent<SpriteRenderer>();
        BeastSymbolRight = transform.FindChild("Shield/Gate/shield_gate_right/icon_map").GetComponent<SpriteRenderer>();
        
        BeastName = transform.FindChild("IconName").GetComponent<SpriteRenderer>();
        Light = transform.FindChild("Shield/Light").GetComponent<Animation>();

        GateAnim = transform.FindChild("Shield/Gate").GetComponent<Animation>();
        PadlockAnim = transform.FindChild("Shield/Padlock").GetComponent<Animation>();

        doorButton = transform.FindChild("DoorButton").GetComponent<UIButton>();
    }

    void OnEnable()
    {
        // SetState needs these references, so Awake is run here if they are still unset.
        if (ShieldSelected == null)
            Awake();

        SetState(doorState);
    }

    void Update()
    {
        float delta = UIManager.Instance.UITimeSource.DeltaTime;
        float time = UIManager.Instance.UITimeSource.TotalTime;
        if (doorState == DoorStates.OpeningAnimating && openingAnimationStarted)
        {
            // Phase one ends once the pulse clip's length has elapsed: started at 10.0 with a 1.2
            // length, this fires on the first frame after 11.2.
            if (startOpeningTime > 0 && (time - startOpeningTime) > GateAnim["ShieldDoorPulse"].length)
            {
                map.PadlockFX.gameObject.SetActive(true);
                // Each effect is drawn one sorting order above the sprite it covers, then parented
                // to the gate at its local origin so it sits on this door.
                map.PadlockFX.renderer.sortingOrder = PadlockAnim.transform.FindChild("padlock").GetComponent<SpriteRenderer>().sortingOrder + 1;
                map.PadlockFX.transform.parent = GateAnim.transform;
                map.PadlockFX.transform.localPosition = Vector3.zero;
                map.PadlockFX.Play();

                map.DoorExplosionFX.gameObject.SetActive(true);
                map.DoorExplosionFX.renderer.sortingOrder = GateAnim.transform.FindChild("shield_gate_left").GetComponent<SpriteRenderer>().sortingOrder + 1;
                map.DoorExplosionFX.transform.parent = GateAnim.transform;
                map.DoorExplosionFX.transform.localPosition = Vector3.zero;
                map.DoorExplosionFX.Play();

                PadlockAnim.Play("padlock_anim");
                GateAnim.Play("ShieldDoorExplosion");

                // Clearing the start time stops phase one from repeating; recording fxOpeningTime
                // starts phase two from this frame.
                startOpeningTime = -1f;
                
                fxOpeningTime = time;

                IconBeast.gameObject.SetActive(true);
                IconBeast.GetComponent<Animation>().Play();
            }
            // Phase two: after the padlock clip length has passed the door becomes Selected, and
            // fxOpeningTime is reset first so this block runs only once.
            if (fxOpeningTime > 0 && (time - fxOpeningTime) >= PadlockAnim["padlock_anim"].length)
            {
                fxOpeningTime = -1f;
                SetState(DoorStates.Selected);

                // The active page is looked up here rather than through map, and is passed the
                // door's lowercased object name.
                UIWorldMapPage worldMapPage = Manager<UIManager>.Get().ActivePage.GetComponent<UIWorldMapPage>();
                worldMapPage.DoorAnimPlayed(gameObject.name.ToLower());
            }
        }
    }

    public void StartOpeningAnimation()
    {
        // The state is assigned directly rather than through SetState, so the closed-door visuals
        // stay up while the pulse clips play; only the unlock button is hidden.
        doorState = DoorStates.OpeningAnimating; 
        unlockButton.gameObject.SetActive(false);
        openingAnimationStarted = true;

        startOpeningTime = UIManager.Instance.UITimeSource.TotalTime;

        GateAnim.Play("ShieldDoorPulse");
        PadlockAnim.Play("PadlockPulse");
    }

    public void SetState(DoorStates s)
    {
        this.doorState = s;

        // Only ComingSoon and Available dim the name to half alpha; every other state keeps it
        // opaque.
        float alpha = 1f;
        switch(s)
        {
            case DoorStates.ComingSoon:
                alpha = 0.5f;
            break;

            case DoorStates.Available:
                alpha = 0.5f;
            break;       
            
            case DoorStates.Opened:
            break;
            
            case DoorStates.Selected:
            break;           
        }

        ShieldSelected.SetActive(s == DoorStates.Selected);
        ShieldNormal.SetActive(s != DoorStates.Selected);

        BeastSymbol.gameObject.SetActive(s == DoorStates.Available);

        if(BeastSymbolRight != null)
            BeastSymbolRight.gameObject.SetActive(s == DoorStates.Available);

        // The name is moved up to openedNamePos and shown only once the door is Opened or
        // Selected.
        BeastName.transform.localPosition = (s == DoorStates.Opened || s == DoorStates.Selected) ? openedNamePos : closedNamePos;
        BeastName.color = new Color(BeastName.color.r, BeastName.color.g, BeastName.color.b, alpha);
        BeastName.gameObject.SetActive(s == DoorStates.Opened || s == DoorStates.Selected);

        IconBeast.SetActive(s == DoorStates.Opened || s == DoorStates.Selected);
        Light.gameObject.SetActive(s == DoorStates.Selected);

        ComingSoonObj.SetActive(s == DoorStates.ComingSoon);

        // Padlock and gate are visible only while the door is still closed, whether ComingSoon or
        // Available.
        PadlockAnim.gameObject.SetActive(s == DoorStates.Available || s == DoorStates.ComingSoon);
        GateAnim.gameObject.SetActive(s == DoorStates.Available || s == DoorStates.ComingSoon);

        Mark.SetActive(false);

        // The unlock button appears only for an Available door, and never for a door object named
        // nanook in any letter case.
        unlockButton.gameObject.SetActive(s == DoorStates.Available  && (!gameObject.name.ToLower().Equals("nanook")));

        // Selecting moves the map's single SelectedFX under this door's selected shield, clears
        // its old particles and tints it with beastColor, so the door selected last holds the
        // effect.
        if(doorState == DoorStates.Selected)
        {
            map.SelectedFX.gameObject.SetActive(true);
            map.SelectedFX.Clear();
            map.SelectedFX.transform.parent = ShieldSelected.transform;
            map.SelectedFX.startColor = beastColor;
            map.SelectedFX.transform.localPosition = Vector3.zero;
            map.SelectedFX.Play();
        }
    }
}
