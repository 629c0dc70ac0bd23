/*
 * Represents an ordinary door that is either closed at its start position or raised 1.5 units.
 * isTransitable casts sideways from _childrenPos in both directions, up to 1.5 units. A boulder
 * seen there makes the door passable only if that boulder cannot move along its own forward; any
 * other hit makes it passable, and no hit makes it impassable. setState moves the door and toggles
 * the collider under it, and nothingBeneath asks the frame child.
 */
using UnityEngine;

public class CDoorObject : MonoBehaviour
{
    public static int STATE_CLOSED=0;
    public static int STATE_OPEN=1;
    [SerializeField]
    private Transform _childrenPos;
    [SerializeField]
    private BoxCollider _childColider;
    private int _state;
    private Vector3 closedPos;
    private Vector3 openPos;
    [SerializeField]
    private BoxCollider _underDoorCollider;
    private CFrameObject _somethingUnder;

    private void Awake()
    {
        _somethingUnder=GetComponentInChildren<CFrameObject>();
    }

    void Start()
    {
        // Both positions are taken from where the door stands at Start.
        closedPos=transform.position;
        openPos=new Vector3(transform.position.x,transform.position.y+1.5f,transform.position.z);
        setState(STATE_CLOSED);
    }
    public bool isTransitable()
    {
        // The cross product of forward and up is the door's horizontal side axis; the negated one
        // points the other way.
        Vector3 dir =Vector3.Cross(_childrenPos.forward,_childrenPos.up);
        Vector3 dir2=-Vector3.Cross(_childrenPos.forward,_childrenPos.up);
        RaycastHit hit;
        Physics.Raycast(_childrenPos.position,dir,out hit,1.5f);
        RaycastHit hit2;
        Physics.Raycast(_childrenPos.position,dir2,out hit2,1.5f);
        Debug.DrawRay(_childrenPos.position,dir*hit.distance,Color.yellow);        
        Debug.DrawRay(_childrenPos.position,dir2*hit2.distance,Color.yellow);
        if(hit.collider!=null || hit2.collider!=null)
        {
        // The first ray is checked first; the second ray's boulder is consulted only when the
        // first ray did not hit a boulder.
        if(hit.collider!=null && hit.collider.gameObject.GetComponent(typeof(CBoulder))!=null)
        return !hit.collider.gameObject.GetComponent<CBoulder>().isMovable(hit.transform.forward);
        else if(hit2.collider!=null && hit2.collider.gameObject.GetComponent(typeof(CBoulder))!=null)
        return !hit2.collider.gameObject.GetComponent<CBoulder>().isMovable(hit2.transform.forward);
        else
        return true;
        }
        // With no hit on either ray, the door counts as not transitable.
        return false;        
    }
    private void Update()
    {
    }
    public int getState()
    {
        return _state;
    }
    public bool nothingBeneath()
    {
        return _somethingUnder.nothingBeneath();
    }
    public void setState(int aState)
    {
        _state=aState;
        if(_state==STATE_CLOSED)
        {
            // When closed, the under-door collider is off; when open, it is on as a trigger.
            _underDoorCollider.enabled=false;
            _underDoorCollider.isTrigger=false;
            transform.position=closedPos;
        }
        else if(_state==STATE_OPEN)
        {
            transform.position=openPos;
            _underDoorCollider.enabled=true;
            _underDoorCollider.isTrigger=true;
        }
    }
}
