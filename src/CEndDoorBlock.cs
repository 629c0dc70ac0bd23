/*
 * End-door behaviour on the shared door prefab, enabled by CEndDoor. When closed, the door sits at
 * its start position with its child collider, frame and under-door collider off. Opening raises it
 * 1.5 units, enables the frame and the under-door trigger, then asks the CEndDoor parent to
 * replace it.
 */
using UnityEngine;

public class CEndDoorBlock : MonoBehaviour
{
    public static int STATE_CLOSED=0;
    public static int STATE_OPEN=1;
    private int _state;
    [SerializeField]
    private Transform _childrenPos;
    [SerializeField]
    private BoxCollider _childColider;
    private Vector3 closedPos;
    private Vector3 openPos;
    [SerializeField]
    private BoxCollider _underDoorCollider;
    private CUnderDoor _somethingUnder;
    private bool _blockUnder;

    private void Awake()
    {
        _somethingUnder=GetComponentInChildren<CUnderDoor>();
    }

    void Start()
    {
        closedPos=transform.position;
        openPos=new Vector3(transform.position.x,transform.position.y+1.5f,transform.position.z);
        setState(STATE_CLOSED);
    }
    public void setState(int aState)
    {
        _state=aState;
        if(_state==STATE_CLOSED)
        {
            _childColider.enabled=false;
            GetComponentInChildren<CFrameObject>().enabled=false;
            _underDoorCollider.enabled=false;
            _underDoorCollider.isTrigger=false;
            transform.position=closedPos;
        }
        else if(_state==STATE_OPEN)
        {
            transform.position=openPos;
            GetComponentInChildren<CFrameObject>().enabled=true;
            _underDoorCollider.enabled=true;
            _underDoorCollider.isTrigger=true;
            // This runs last because endReached destroys this door; the destruction takes effect
            // at the end of the frame, and opening throws if no parent has CEndDoor.
            GetComponentInParent<CEndDoor>().endReached(gameObject);
        }
    }
    public int getState()
    {
        return _state;
    }
}
