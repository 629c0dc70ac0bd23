/*
 * Trigger volume that tells a golem in the pushing state when it enters this area, passing its own
 * position, and when it leaves, passing Vector3.zero. Golems in other states and other colliders
 * are ignored.
 */
using UnityEngine;

public class CUnderDoor : MonoBehaviour
{
    [SerializeField]
    private BoxCollider _somethingUnder;
    private bool _blockUnder;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool nothingBeneath()
    {
        return (_blockUnder == false);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<CGolem>() != null && other.gameObject.GetComponent<CGolem>().getState() == CGolem.STATE_PUSHING)
        {
            other.gameObject.GetComponent<CGolem>().isOnFrame(true, transform.position);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<CGolem>() != null && other.gameObject.GetComponent<CGolem>().getState() == CGolem.STATE_PUSHING)
        {
            // Exit passes Vector3.zero because there is no frame position to report any more.
            other.gameObject.GetComponent<CGolem>().isOnFrame(false, Vector3.zero);
        }
    }
}
