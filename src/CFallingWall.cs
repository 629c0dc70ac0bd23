/*
 * Caches the CRoto and CSano child components in Start and deactivates the CRoto one; once a golem
 * leaves the wall's trigger, the box collider turns solid and the two children swap, CRoto on and
 * CSano off.
 */
using UnityEngine;

public class CFallingWall : MonoBehaviour
{

    private BoxCollider _somethingUnder;
    private CRoto _roto;
    private CSano _sano;

    // Start is called before the first frame update
    void Start()
    {
        _roto = GetComponentInChildren<CRoto>().getThis();
        _sano = GetComponentInChildren<CSano>().getThis();
        _somethingUnder = GetComponent<BoxCollider>();

        _roto.deactivate();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<CGolem>() != null)
        {
            _somethingUnder.isTrigger = false;
            _roto.activate();
            _sano.deactivate();
        }
    }
}
