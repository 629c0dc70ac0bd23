using UnityEngine;

public class CEndDoorColider : MonoBehaviour
{
    [SerializeField]private BoxCollider _somethingUnder;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only a walker carrying a CGolem counts as escaping; any other body entering this trigger is
    /// ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<CGolem>() != null)
            CGameManager.Inst.golemEscaped();
    }
}
