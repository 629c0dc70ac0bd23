/*
 * A collectible villager that registers with CGameManager in Awake and bobs between two heights
 * 0.5 units apart over 0.5 seconds each way. Start randomly chooses which end is the raised one
 * and the starting direction. When any object carrying a CGolem touches its trigger, it is marked
 * taken, reported to the manager and destroyed.
 */
using UnityEngine;

public class CVillager : MonoBehaviour
{
    public LayerMask _interactiveMask;

    //Collider
    private Collider _col;

    //Components
    private CharacterController _ctrl;


    [SerializeField]
    private Transform _childrenPos;

    //Movement
    private Vector3 movement;
    private float _delta;
    /// <summary>
    /// Seconds for one full rise or fall, and also the upper clamp for _delta.
    /// </summary>
    private float _openTime = 0.5f;

    //State Machine
    public static int STATE_UP = 0;
    public static int STATE_DOWN = 1;
    public static int STATE_TAKEN = 2;

    /// <summary>
    /// Holds one of the STATE_ values. Only STATE_TAKEN has an effect in setState.
    /// </summary>
    private int _state;

    //SmoothMovement
    private Vector3 _initialPos;
    private Vector3 _finalPos;

    void Awake()
    {
        _col = GetComponent<Collider>();
        _ctrl = GetComponent<CharacterController>();

        CGameManager.Inst.newVillagerCreated(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // The child's forward vector flattened onto the XZ plane and normalised.
        movement = new Vector3(_childrenPos.forward.x,0,_childrenPos.forward.z).normalized;

        //Up & Down
        switch (Random.Range(0, 2))
        {
            case 0:
                _initialPos = transform.position;
                _finalPos = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
                break;
            case 1:
                _initialPos = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
                _finalPos = transform.position;
                break;
        }
        // Starts randomly in STATE_UP or STATE_DOWN. With _delta at 0, a start in STATE_DOWN snaps
        // to _initialPos on the first frame and turns to STATE_UP.
        _state = Random.Range(0,2);
    }

    // Update is called once per frame
    void Update()
    {

        if(_state == STATE_UP)
        {
            // _delta moves between 0 and _openTime and drives the lerp. For example, a _delta of
            // 0.25 puts the villager halfway, 0.25 units along.
            _delta += Time.deltaTime;
            _delta = Mathf.Clamp(_delta, 0, _openTime);
            transform.position = Vector3.Lerp(_initialPos, _finalPos, _delta / _openTime);
            if (transform.position == _finalPos)
            {
                setState(STATE_DOWN);
            }

        }

        // This is not an else branch, so a switch to STATE_DOWN above starts moving back within
        // the same frame.
        if (_state == STATE_DOWN)
        {
            _delta -= Time.deltaTime;
            _delta = Mathf.Clamp(_delta, 0, _openTime);
            transform.position = Vector3.Lerp(_initialPos,_finalPos,_delta/_openTime);
            if (transform.position == _initialPos)
            {
                setState(STATE_UP);
            }

        }
    }

    public void setState(int aState)
    {
        _state = aState;
        if(_state == STATE_TAKEN)
        {
            // The collider and this component are disabled first, so no further trigger or Update
            // runs before the deferred Destroy takes effect.
            gameObject.GetComponent<BoxCollider>().enabled = false;
            this.enabled = false;
            CGameManager.Inst.villagerPickedUp(gameObject);
            Destroy(gameObject);
        }
    }

    //Only used if child is removed (obsolete right now)
    private void moveSelf()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<CGolem>() != null)
        {
            setState(STATE_TAKEN);
        }
    }
}
