/*
 * Drives a pushable boulder through idle, pushed, aligning and falling states and drags the golem
 * that grabbed it along. getBoulderLeaveGolem records the golem, and getPushed starts a
 * CharacterController slide that runs each frame until isMovable reports a blocker, which sends
 * the golem to STATE_REPOSITION. fallingBoulder instead slides the boulder over _openTime to a
 * spot half a unit below the given position. It then sinks the boulder one more unit, releases the
 * golem to walking and returns to idle.
 */
using UnityEngine;

public class CBoulder : MonoBehaviour
{
    public static int STATE_IDLE=0;
    public static int STATE_PUSHED=1;
    public static int STATE_ALIGNING=2;
    public static int STATE_FALLING=3;

    private int _state;
    private bool _isMovable;
    public float _openTime=1;
    public float _fallTime=2;
    [SerializeField]
    private Transform _childrenPos;

    private CharacterController _ctrl;
    private CGolem _golem=null;
    private float _delta=0;
    private float _delta2=0;
    private Vector3 _fallingPos;
    private Vector3 _initialPos;
    private Vector3 pushingDir;
    private Vector3 _pushingMov;
    private void Awake()
    {
        _ctrl=GetComponent<CharacterController>();
    }
    void Start()
    {
        
    }
    /// <summary>
    /// Casts 1.05 units from _childrenPos along the given direction: a wall, door or other boulder
    /// in reach makes the boulder unmovable, and anything else or nothing makes it movable. While
    /// aligning, it instead casts 1.4 units backward, calls boulderIsFalling on a golem found
    /// there, and always answers false.
    /// </summary>
    public bool isMovable(Vector3 aDirection)
    {
        // Stored for the aligning branch, which looks back along the push.
        pushingDir=-aDirection.normalized;
        RaycastHit hit;
        Physics.Raycast(_childrenPos.position,aDirection.normalized,out hit,1.05f);
        if(getState()!=STATE_ALIGNING)
        {
            if(hit.collider!=null)
            {
                Object door = hit.collider.gameObject.GetComponent(typeof(CDoorObject));
                Object thing = hit.collider.gameObject.GetComponent(typeof(CWall));
                Object thing2 = hit.collider.gameObject.GetComponent(typeof(CBoulder));
                if(thing!=null||thing2!=null)
                {
                    _isMovable=false;
                }
                else if(door!=null)
                {
                    _isMovable=false;
                }
                else
                {
                    _isMovable=true;
                }
            }
            else
            {
                _isMovable=true;    
            }
        }
        else
        {
            Physics.Raycast(_childrenPos.position,pushingDir,out hit,1.4f);
            Debug.DrawRay(_childrenPos.position,pushingDir*hit.distance,Color.green);            
            if(hit.collider!=null)
            {
            Object golem = hit.collider.gameObject.GetComponent(typeof(CGolem));
            if(golem!=null)
                {
                hit.collider.gameObject.GetComponent<CGolem>().boulderIsFalling();
            }
            
            }
            _isMovable=false;
        }
        return _isMovable;
    }

    void Update()
    {
        if(_state==STATE_ALIGNING)
        {
            // The slide lasts _openTime, whether or not x and z already match, then the sink starts.
            if(_delta<_openTime)
            {
                _delta+=Time.deltaTime;
                _delta=Mathf.Clamp(_delta,0,_openTime);
                Debug.DrawLine(_initialPos,_fallingPos,Color.red);
                //Se le pasa la diferencia de distancia
                Vector3 pos=transform.position;
                transform.position= Vector3.Lerp(_initialPos,_fallingPos,_delta/_openTime);
                // The golem gets only this frame's displacement; _golem must have been set through
                // getBoulderLeaveGolem before aligning or pushing, or this throws.
                _golem.getDragged(transform.position-pos);
            }
            else
            {
                setState(STATE_FALLING);
            }
        }
        if(_state==STATE_FALLING)
        {
            // The sink also lasts _openTime; for example, with _openTime 1, after 0.5 seconds the
            // boulder is half a unit down.
            _delta2+=Time.deltaTime;
            _delta2=Mathf.Clamp(_delta2,0,_openTime);
            transform.position= Vector3.Lerp(_fallingPos,new Vector3(_fallingPos.x,_fallingPos.y-1,_fallingPos.z),_delta2/_openTime);
            // The end is reached once _delta2 clamps at _openTime, because Lerp then returns the
            // end point exactly.
            if(transform.position==new Vector3(_fallingPos.x,_fallingPos.y-1,_fallingPos.z))
            {
                _golem.setState(CGolem.STATE_WALKING);
                _golem=null;
                setState(STATE_IDLE);
            }
        }
        if(_state==STATE_PUSHED)
        {
            Vector3 pos=transform.position;
            // _pushingMov is in units per second; accelerate triples its horizontal part and
            // decelerate scales it by 0.3.
            _ctrl.Move(_pushingMov*Time.deltaTime);
            _golem.getDragged(transform.position-pos);
          // The check comes after the move, so the boulder stops on the frame a blocker comes
          // within 1.05 units.
          if(!isMovable(_pushingMov.normalized))
          {
                _golem.setState(CGolem.STATE_REPOSITION);
                setState(STATE_IDLE);
          }
        }
    }
    public CBoulder getBoulderLeaveGolem(CGolem aGolem)
    {
        // The first golem stays attached until the end of the fall clears it; later callers get
        // the boulder without replacing that golem.
        if(_golem==null)
        {
            _golem=aGolem;
        }
        return this;
    }
    public void accelerate()
    {
        _pushingMov=new Vector3(_pushingMov.x*3,0,_pushingMov.z*3);
    }
    public void decelerate()
    {
        _pushingMov*=0.3f;
    }
    public CBoulder getBoulder()
    {
        return this;
    }
    /// <summary>
    /// Moves the boulder two units along aDir at once, outside the state machine, and returns that
    /// offset.
    /// </summary>
    public Vector3 movePushed(Vector3 aDir)
    {
        Vector3 direction = aDir.normalized*2;
        _ctrl.Move(direction);
        return direction;
    }
    public void getPushed(Vector3 aDir)
    {
        // The vertical part is dropped, so the push stays horizontal.
        _pushingMov=new Vector3(aDir.x,0,aDir.z);
        setState(STATE_PUSHED);
    }
    public int getState()
    {
        return _state;
    }
    private void setState(int aState)
    {
        _state=aState;
        if(aState==STATE_IDLE)
        {
        }
        else if(aState==STATE_ALIGNING)
        {

        } 
    }
    public void fallingBoulder(Vector3 pos)
    {
        // Shifts the target in x and z by the gap between the pivot and _childrenPos, so that
        // _childrenPos rather than the pivot ends over pos; for example, pivot x 3, child x 3.5
        // and pos x 6 give a target x of 5.5.
        _fallingPos=new Vector3(pos.x+(transform.position.x-_childrenPos.position.x),pos.y -0.5f,pos.z-(_childrenPos.position.z-transform.position.z));
        _initialPos=new Vector3(transform.position.x,transform.position.y,transform.position.z);
        setState(STATE_ALIGNING);
    }
}
