/*
 * Drives a grid-walking golem that moves along its child transform's flattened facing through a
 * CharacterController and probes forward, back, left and right with raycasts to decide when it is
 * blocked. The integer state in _state chooses what Update does each frame, and setState both
 * stores the new state and runs that state's entry work: it recomputes movement, starts a push,
 * zeroes speed, prepares a reposition or reports a loss to the game manager. Other objects drive
 * transitions through the public methods: fallingGolem starts a two-stage drop, boulderIsFalling
 * parks the golem, isOnFrame and leavesFrame set the reposition target, and accelerate and
 * decelerate scale speed for the golem and any boulder it is pushing. _delta is a single timer
 * shared by the rotate, fall and reposition phases and is reset on each transition.
 */
using UnityEngine;

public class CGolem : MonoBehaviour
{
    /// <summary>
    /// State ids compared against _state in Update and setState; they are plain static ints, so any
    /// int can be passed to setState, and a value with no branch simply leaves the golem idle.
    /// </summary>
    public static int STATE_WALKING = 0;
    public static int STATE_PUSHING = 1;
    public static int STATE_FALLING = 2;
    public static int STATE_WAIT = 3;
    public static int STATE_START = 4;
    public static int STATE_ROTATE = 5;
    public static int STATE_REPOSITION = 6;
    public static int STATE_VERTICAL_FALL= 7;
    public static int STATE_LOST = 8;
    public float _rotationThreshold = 1f;
    public float _speed =0.5f;
    public float _rayDistance = 1.2f;
    /// <summary>
    /// Side probes reach farther than the default forward probe: 1.5 against 1.2, or 1.05 while
    /// accelerated.
    /// </summary>
    private float _rayDistanceLateral = 1.5f;
    public float _mySpeed = 3;
    public float _rotationSpeed = 0.5f;
    public LayerMask _interactiveMask;
    private int _state;
    private Vector3 _accel;
    private Vector3 _vel;
    private Collider _col;
    private CharacterController _ctrl;
    private Rigidbody _rb;
    /// <summary>
    /// Child whose world position is the origin of every probe ray and whose forward vector,
    /// flattened onto the XZ plane, sets the walking direction.
    /// </summary>
    [SerializeField] private Transform _childrenPos;
    private Vector3 movement;
    private bool wallfwrd;
    private bool wallright;
    private bool wallleft;
    /// <summary>
    /// Vector3.zero doubles as "no target" here, so a reposition target at the world origin is
    /// treated as none in setState.
    /// </summary>
    private Vector3 _repoTo = Vector3.zero;
    private bool _needsRepo;
    public float _openTime= 1;
    public float _fallTime = 2;
    private float _delta;
    /// <summary>
    /// Boulder currently being pushed, kept so accelerate and decelerate can pass the speed change
    /// on to it.
    /// </summary>
    private CBoulder _boulder;
    private bool _needsMoving;
    private Vector3 _fallingPos;
    private Vector3 _initialPos;

    private Quaternion _initialRotation;
    private Quaternion _finalRotation;



    /// <summary>
    /// Looks up its components and registers with both manager singletons, so CGameManager.Inst and
    /// CTilemapManager.Inst must already exist when the golem awakes.
    /// </summary>
    private void Awake()
    {
        _col = GetComponent<Collider>();
        _ctrl = GetComponent<CharacterController>();
        _rb = GetComponent<Rigidbody>();

        CGameManager.Inst.leaveGolem(this);
        CTilemapManager.Inst.leaveGolem(this);
        // Forces the base speed to 3 whatever the inspector holds; decelerate treats 3 as the
        // floor it never divides below.
        _mySpeed = 3;
    }

    void Start()
    {
       _delta = 0;
        movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
         // Entering STATE_START zeroes the movement just computed, so the golem stands still until
         // the first Update switches it to walking, which recomputes movement.
         setState(STATE_START);
    }
    // Update is called once per frame
    void Update()
    {

        // While turning, no movement or probing happens; the body's rotation is interpolated
        // between the child's world rotations captured before and after the turn in moveSelf.
        if (_state == STATE_ROTATE)
        {
            _delta += Time.deltaTime;

            // Clamping lets the lerp factor reach exactly 1, so the end test below is met; with
            // _rotationSpeed 0.5 the turn finishes once 0.5 s of frame time has accumulated.
            _delta= Mathf.Clamp(_delta, 0, _rotationSpeed);
            transform.rotation = Quaternion.Lerp(_initialRotation, _finalRotation, _delta / _rotationSpeed);
            if(transform.rotation== _finalRotation)
            {
                _delta = 0;
                movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
                setState(STATE_WALKING);
            }

            return;
        }

        // Boxed in on all four sides, the golem drops back to STATE_START, which stops it; the
        // probes are repeated every frame, and once any side opens, START moves straight on to
        // walking in the same frame. hitForward can switch to pushing as a side effect, but it
        // only runs here when the back probe already reports a wall.
        if (hitBack() && hitForward() && hitLeft() && hitRight())
        {
            setState(STATE_START);
            
            return;
        }

        if (_state == STATE_START)
        {
            setState(STATE_WALKING);
        }
        // moveSelf may change the state, for example to STATE_ROTATE or STATE_PUSHING, and the
        // checks below then see the new value in this same frame.
        if (_state == STATE_WALKING)
        {
            moveSelf();
        }
        if (_state == STATE_WAIT)
        {
            return;
        }
        if (_state == STATE_PUSHING)
        {
            return;
        }

        // First fall stage: slide from the captured position to half a unit below the target over
        // _openTime seconds. Vector3.Lerp clamps its factor, so the end position is reached once
        // _delta is at least _openTime.
        if (_state == STATE_FALLING)
        {
            _delta += Time.deltaTime;

            transform.position = Vector3.Lerp(_initialPos, _fallingPos, _delta / _openTime);
            if (transform.position == _fallingPos)
            {
                Debug.Log("_delta es 1");
                _initialPos = _fallingPos;
                // Chains a one-unit vertical drop; for a fallingGolem target of (2,0,3) the first
                // stage ends at (2,-0.5,3) and the second at (2,-1.5,3).
                _fallingPos = new Vector3(_fallingPos.x, _fallingPos.y - 1, _fallingPos.z);

                _delta = 0;
                setState(STATE_VERTICAL_FALL);
            }
            return;
           
        }
        // Second fall stage, lasting _fallTime seconds; reaching the end enters STATE_LOST, which
        // notifies the game manager.
        if (_state == STATE_VERTICAL_FALL)
        {
            Debug.Log("deberia estar cayendo");
            _delta += Time.deltaTime;

            transform.position = Vector3.Lerp(_initialPos, _fallingPos, _delta / _fallTime);
            if (transform.position == _fallingPos)
            {
                setState(STATE_LOST);
                
            }
                return;
        }
        // Eases toward _repoTo over the _openTime chosen when the state was entered, then clears
        // the pending target and resumes walking.
        if (_state == STATE_REPOSITION)
        {
            _delta += Time.deltaTime;

            transform.position = Vector3.Lerp(_initialPos, _repoTo, _delta / _openTime);
            // Uses a strict greater-than, so the reposition ends on the first frame after the full
            // duration has passed, by which point the lerp already sits at _repoTo.
            if(_delta / _openTime > 1)
            {
                _needsRepo = false;
                _delta = 0;
                _repoTo = Vector3.zero;
                setState(STATE_WALKING);
            }
        }


    }

    /// <summary>
    /// Moves for one frame, then probes three sides; a wall ahead picks a turn, starts STATE_ROTATE
    /// and snaps the golem to the centre of its cell.
    /// </summary>
    private void moveSelf()
    {
        _ctrl.Move(movement * Time.deltaTime);
        wallfwrd = hitForward();
        wallright = hitRight();
        wallleft = hitLeft();
        if (wallfwrd)
        {
            float x, z;
            _initialRotation = _childrenPos.rotation;
            // In each branch the child is rotated only to read the target rotation and is then put
            // back, so the visible turn happens gradually in Update. Movement is recomputed again
            // when the rotation completes.
            if (!wallleft && !wallright){

                // Random.Range with int arguments excludes its upper bound, so this yields only 1
                // or 2, an even choice between a +90 and a -90 degree turn.
                int random = Random.Range(1, 3);
                if (random == 1)
                {
                    _childrenPos.Rotate(Vector3.up, 90f);
                    _finalRotation = _childrenPos.rotation;
                    _childrenPos.rotation = _initialRotation;
                    setState(STATE_ROTATE);

                    movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
                }
                else
                {
                    if(random == 2)
                    {
                        _childrenPos.Rotate(Vector3.up, -90f);
                        _finalRotation = _childrenPos.rotation;
                        _childrenPos.rotation = _initialRotation;
                        setState(STATE_ROTATE);

                        movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
                    }
                }

            }
            else if (!wallleft && wallright)
            {
                // Right side blocked and left open, so the golem turns -90 degrees about up, away
                // from the right-hand wall.
                _childrenPos.Rotate(Vector3.up, -90f);
                _finalRotation = _childrenPos.rotation;
                _childrenPos.rotation = _initialRotation;
                setState(STATE_ROTATE);

                movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
            }
            else if (!wallright && wallleft)
            {
                _childrenPos.Rotate(Vector3.up, 90f);
                _finalRotation = _childrenPos.rotation;
                _childrenPos.rotation = _initialRotation;
                setState(STATE_ROTATE);

                movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
            }
            else
            {
                // Blocked ahead and on both sides, so the golem turns around.
                _childrenPos.Rotate(Vector3.up, 180f);
                _finalRotation = _childrenPos.rotation;
                _childrenPos.rotation = _initialRotation;
                setState(STATE_ROTATE);
                movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
            }

            // Snaps to the cell centre and forces height to 0; for example, x 2.87 becomes 2.5 and
            // z -0.2 becomes -0.5.
            x = Mathf.Floor(transform.position.x) + 0.5f;
            z = Mathf.Floor(transform.position.z) + 0.5f;

            transform.position = new Vector3(x, 0, z);
            
        }
    }

    /// <summary>
    /// Runs on entry to STATE_PUSHING; it casts forward against _interactiveMask only, unlike the
    /// probe rays, which use no mask.
    /// </summary>
    private void golemPush()
    {
        RaycastHit hit;
        Physics.Raycast(_childrenPos.position, _childrenPos.forward, out hit, _rayDistance, _interactiveMask);
        if (hit.collider.gameObject.GetComponent<CBoulder>()!= null)
        {
             _boulder = hit.collider.gameObject.GetComponent<CBoulder>().getBoulderLeaveGolem(this);
            // Pushes with half the golem's movement vector; at speed 3 the boulder receives a
            // vector of length 1.5.
            _boulder.getPushed(movement/2);
        }
        else
        {
            // With no boulder ahead, the golem resumes walking and forgets any boulder it held.
            setState(STATE_WALKING);
            _boulder = null;

        }
    }

    /// <summary>
    /// Only stores the request; it is read when STATE_REPOSITION is entered.
    /// </summary>
    public void isOnFrame(bool aNeedsRepo, Vector3 repoTo)
    {
        _needsRepo = aNeedsRepo;
        _repoTo = repoTo;
    }

    /// <summary>
    /// Clears the pending flag, but drops the stored target only while pushing.
    /// </summary>
    public void leavesFrame()
    {
        _needsRepo = false;
        if(_state == STATE_PUSHING)
        {
            _repoTo = Vector3.zero;
        }

    }
    public int getState()
    {
        return _state;
    }

    /// <summary>
    /// Reports whether a blocking object is ahead within _rayDistance. A boulder that can move
    /// forward counts as clear and puts the golem into STATE_PUSHING.
    /// </summary>
    private bool hitForward()
    {
        RaycastHit hit;
        Physics.Raycast(_childrenPos.position, _childrenPos.forward, out hit, _rayDistance);
        Debug.DrawRay(_childrenPos.position, _childrenPos.forward * hit.distance, Color.blue);       
        if (hit.collider != null)
        {

            Object wall = hit.collider.gameObject.GetComponent(typeof(CWall));
            Object door = hit.collider.gameObject.GetComponent(typeof(CDoorObject));
            Object frame = hit.collider.gameObject.GetComponent(typeof(CFrameObject));
            Object fallingWall = hit.collider.gameObject.GetComponent(typeof(CFallingWall));
            // The boulder check runs first, so an object carrying both a boulder and a wall
            // component is judged only as a boulder.
            if (hit.collider.gameObject.GetComponent(typeof(CBoulder)) != null)
            {
                if (hit.collider.gameObject.GetComponent<CBoulder>().isMovable(_childrenPos.forward))
                {
                    setState(STATE_PUSHING);


                    return false;
                }


                return true;
            }
            // Falling walls and frames block only while their BoxCollider is solid; set as a
            // trigger, they let the golem pass.
            if (fallingWall != null)
            {
                if(hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                return true;
            }
            if (frame != null)
            {
                BoxCollider frameCollider = hit.collider.gameObject.GetComponent<BoxCollider>();
                Debug.DrawRay(_childrenPos.position, _childrenPos.forward * hit.distance, Color.red);

                if (frameCollider.isTrigger)
                {
                    return false;
                }
                return true;
            }
            // Walls and doors always block; any other collider hit counts as open.
            if ((wall != null) || (door != null))
            {
                return true;
            }
            return false;
        }
        Debug.DrawRay(_childrenPos.position, _childrenPos.forward * _rayDistance, Color.green);
        return false;

    }

    /// <summary>
    /// Same classification looking backwards, except that a movable boulder only counts as open and
    /// never starts a push.
    /// </summary>
    private bool hitBack()
    {
        RaycastHit hit;
        Physics.Raycast(_childrenPos.position, -_childrenPos.forward, out hit, _rayDistance);
        Debug.DrawRay(_childrenPos.position, _childrenPos.forward * hit.distance, Color.blue);
        if (hit.collider != null)
        {

            Object wall = hit.collider.gameObject.GetComponent(typeof(CWall));
            Object door = hit.collider.gameObject.GetComponent(typeof(CDoorObject));
            Object frame = hit.collider.gameObject.GetComponent(typeof(CFrameObject));
            Object fallingWall = hit.collider.gameObject.GetComponent(typeof(CFallingWall));

            if (hit.collider.gameObject.GetComponent(typeof(CBoulder)) != null)
            {
                if (hit.collider.gameObject.GetComponent<CBoulder>().isMovable(-_childrenPos.forward))
                {
                    return false;
                }


                return true;
            }
            if (fallingWall != null)
            {
                if (hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                return true;
            }
            if (frame != null)
            {
                if (hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                else { return true; }
            }
            if ((wall != null) || (door != null))
            {
                Debug.DrawRay(_childrenPos.position, _childrenPos.forward * hit.distance, Color.red);

                return true;
            }
            Debug.DrawRay(_childrenPos.position, _childrenPos.forward * hit.distance, Color.cyan);

            return false;
        }
        Debug.DrawRay(_childrenPos.position, _childrenPos.forward * _rayDistance, Color.green);
        return false;

    }

    /// <summary>
    /// Same rules to the right over the longer lateral distance; a boulder that can move right
    /// counts as open.
    /// </summary>
    private bool hitRight()
    {
        RaycastHit hit;
        Physics.Raycast(_childrenPos.position, _childrenPos.right, out hit, _rayDistanceLateral);
        if (hit.collider != null)
        {

            Object wall = hit.collider.gameObject.GetComponent(typeof(CWall));
            Object door = hit.collider.gameObject.GetComponent(typeof(CDoorObject));
            Object frame = hit.collider.gameObject.GetComponent(typeof(CFrameObject));

            if (hit.collider.gameObject.GetComponent(typeof(CBoulder)) != null)
            {
                if (hit.collider.gameObject.GetComponent<CBoulder>().isMovable(_childrenPos.right))
                {
                    return false;
                }


                return true;
            }
            if (hit.collider.gameObject.GetComponent(typeof(CFallingWall)) != null)
            {
                if (hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                return true;
            }

            if (frame != null)
            {
                if (hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                else { return true; }
            }
            if ((wall != null) || (door != null))
            {
                Debug.DrawRay(_childrenPos.position, _childrenPos.right * hit.distance, Color.red);

                return true;
            }
            Debug.DrawRay(_childrenPos.position, _childrenPos.right * hit.distance, Color.cyan);

            return false;
        }
        Debug.DrawRay(_childrenPos.position, _childrenPos.right * _rayDistance, Color.green);
        return false;

    }

    /// <summary>
    /// Mirror of hitRight, probing along the child's left over the lateral distance.
    /// </summary>
    private bool hitLeft()
    {
        RaycastHit hit;
       
        Physics.Raycast(_childrenPos.position, -_childrenPos.right, out hit, _rayDistanceLateral);

        if (hit.collider != null)
        {

            Object wall = hit.collider.gameObject.GetComponent(typeof(CWall));
            Object door = hit.collider.gameObject.GetComponent(typeof(CDoorObject));
            Object frame = hit.collider.gameObject.GetComponent(typeof(CFrameObject));

            if (hit.collider.gameObject.GetComponent(typeof(CBoulder)) != null)
            {
                if (hit.collider.gameObject.GetComponent<CBoulder>().isMovable(-_childrenPos.right))
                {
                    return false;
                }


                return true;
            }
            if (hit.collider.gameObject.GetComponent(typeof(CFallingWall)) != null)
            {
                if (hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                return true;
            }

            if (frame != null)
            {
                if (hit.collider.gameObject.GetComponent<BoxCollider>().isTrigger)
                {
                    return false;
                }
                else { return true; }
            }
            if ((wall != null) || (door != null))
            {
                Debug.DrawRay(_childrenPos.position, -_childrenPos.right * hit.distance, Color.red);


                return true;
            }

            Debug.DrawRay(_childrenPos.position, -_childrenPos.right * hit.distance, Color.cyan);

            return false;
        }
        Debug.DrawRay(_childrenPos.position, -_childrenPos.right * _rayDistance, Color.green);
        return false;
    }

    /// <summary>
    /// Applies aDir as a displacement for this call, without frame-time scaling.
    /// </summary>
    public void getDragged(Vector3 aDir)
    {
        _ctrl.Move(aDir);
    }

    /// <summary>
    /// Captures the current position as the start of the first fall stage before switching state.
    /// </summary>
    public void fallingGolem(Vector3 pos)
    {
        
        _fallingPos = new Vector3(pos.x, pos.y - 0.5f, pos.z);
        _initialPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        setState(STATE_FALLING);

    }

    /// <summary>
    /// STATE_WAIT zeroes movement, and Update returns early in that state, so the golem stays put
    /// until something else sets a new state.
    /// </summary>
    public void boulderIsFalling()
    {
        setState(STATE_WAIT);
    }

    /// <summary>
    /// Stores the state and then runs its entry work; the branches return early except for
    /// STATE_REPOSITION, which falls through to the STATE_LOST check.
    /// </summary>
    public void setState(int aState)
    {
        _state = aState;

        // Movement is the child's forward with y dropped and renormalized, so speed stays at
        // _mySpeed even if the child is tilted.
        if (_state == STATE_WALKING)
        {
            
            movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;

           
            return;
        }
        if (_state == STATE_PUSHING)
        {
            golemPush();
            return;
        }
        if (_state == STATE_FALLING)
        {
            // Zeroing speed means later accelerate or decelerate calls keep movement at zero.
            _mySpeed = 0;
            return;
        }

        // STATE_WAIT and STATE_START both halt the golem by zeroing movement without touching
        // _mySpeed.
        if (_state == STATE_WAIT)
        {
            movement = Vector3.zero;
            return;

        }

        if (_state == STATE_START)
        {
            movement = Vector3.zero;
            return;
        }
        // Without a pending target, the golem steps back 0.15 units along its forward axis in 0.1
        // s; with one, it moves to the target in 0.5 s.
        if (_state == STATE_REPOSITION)
        {
            _delta = 0;
            if(!_needsRepo || _repoTo == Vector3.zero)
            {
                _initialPos = transform.position;
                _repoTo = transform.position - transform.forward*0.15f;

                // _openTime is also the duration of the first fall stage, so the value set here
                // carries over to any later fall.
                _openTime = 0.1f;
            }
            else
            {
                _openTime = 0.5f;
                _initialPos = transform.position;
            }
        }

        // Reported on each entry to STATE_LOST, which Update reaches once at the end of a vertical
        // fall.
        if(_state == STATE_LOST)
        {
            CGameManager.Inst.golemFell();
        }
       

    }

    /// <summary>
    /// Triples speed, shortens the turn time and the forward probe, and passes the change to the
    /// pushed boulder; repeated calls compound, 3 to 9 to 27.
    /// </summary>
    public void accelerate()
    {
        _mySpeed *= 3;
        _rotationSpeed = 0.2f;
        _rayDistance = 1.05f;
        movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
        if(_boulder != null)
        {
            _boulder.accelerate();
        }
    }
    public void decelerate()
    {
        // Dividing only when speed is not 3 keeps the base speed as the floor: 9 returns to 3,
        // while 3 stays at 3. A speed zeroed by a fall is not 3, and 0 divided by 3 stays 0.
        if (_mySpeed != 3)
        {
            _mySpeed /= 3;
        }
            
        _rotationSpeed = 0.5f;
        _rayDistance = 1.2f;
        movement = (new Vector3(_childrenPos.forward.x, 0, _childrenPos.forward.z)).normalized * _mySpeed;
        if (_boulder != null)
        {
            _boulder.decelerate();
        }


    }


}
