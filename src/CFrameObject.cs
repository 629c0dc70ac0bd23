/*
 * Each frame it checks for a boulder on either side of its child anchor and makes its box collider
 * solid or a trigger from that; when a pushing golem enters or leaves the trigger, it tells the
 * golem, passing the stored right or left tile chosen by which side the golem is on.
 */
using UnityEngine;

public class CFrameObject : MonoBehaviour
{
    [SerializeField]Transform _childrenPos;
    /// <summary>
    /// Any collider entering the trigger sets this, but only a golem exiting clears it;
    /// nothingBeneath reports the inverse.
    /// </summary>
    bool _blockUnder = false;


    Vector3 rightTile;
    Vector3 leftTile;

    Vector3 tileToRepos;


    // Start is called before the first frame update
    void Start()
    {
    }

    public void setRightTile(Vector3 rTile)
    {
        rightTile = rTile;
    }

    public void setLeftTile(Vector3 lTile)
    {
        leftTile = lTile;
    }

    public Vector3 getChildPos()
    {
        return _childrenPos.position;
    }

    /// <summary>
    /// Casts 1.1 units each way along the anchor's right axis. A boulder hit on the right is
    /// checked first and decides alone; otherwise a boulder on the left decides. The result is true
    /// only when that boulder cannot move in the cast direction, and false when no boulder is hit.
    /// </summary>
    public bool isTransitable()
    {
        RaycastHit rightHit, leftHit;
        Physics.Raycast(_childrenPos.position, _childrenPos.right, out rightHit, 1.1f);
        Physics.Raycast(_childrenPos.position, -_childrenPos.right, out leftHit, 1.1f);

        Debug.DrawRay(_childrenPos.position, _childrenPos.right * rightHit.distance, Color.yellow);
        Debug.DrawRay(_childrenPos.position, -_childrenPos.right * leftHit.distance, Color.red);

        if(rightHit.collider!=null &&  rightHit.collider.gameObject.GetComponent(typeof(CBoulder)) != null)
        {
            return !rightHit.collider.gameObject.GetComponent<CBoulder>().isMovable(_childrenPos.right);
        }
        else if (leftHit.collider != null && leftHit.collider.gameObject.GetComponent(typeof(CBoulder)) != null)
        {
            CBoulder boulder = leftHit.collider.gameObject.GetComponent<CBoulder>();
            Debug.DrawRay(_childrenPos.position, -_childrenPos.right * leftHit.distance, Color.blue);

            return !boulder.isMovable(-_childrenPos.right);
        }
        else
        { return false; }
    }

    // Update is called once per frame
    void Update()
    {
        // Solid while a side boulder is stuck, a trigger otherwise; this overrides the trigger
        // flag CFrame sets at spawn.
        GetComponent<BoxCollider>().isTrigger = !isTransitable();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<CGolem>()!=null)
        {
            Vector3 dirToColliderObj = new Vector3(other.gameObject.transform.position.x, _childrenPos.position.y, other.gameObject.transform.position.z) - _childrenPos.position;
            
            // Picks the right tile when the walker lies on the frame's right side, else the left one.
            tileToRepos = Vector3.Dot(dirToColliderObj, transform.right) > 0 ? rightTile : leftTile;

            if (other.gameObject.GetComponent<CGolem>().getState() == CGolem.STATE_PUSHING)
            { other.gameObject.GetComponent<CGolem>().isOnFrame(true, tileToRepos); }
        }

        _blockUnder = true;
    }

    public bool nothingBeneath()
    {
        return !_blockUnder;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<CGolem>() != null)
        {
            _blockUnder = false;

            if(other.gameObject.GetComponent<CGolem>().getState() == CGolem.STATE_PUSHING)
            { other.gameObject.GetComponent<CGolem>().isOnFrame(false, Vector3.zero); }
        }
    }

}
