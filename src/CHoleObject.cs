using UnityEngine;

/// <summary>
/// The hole model; reports whether anything is over it through its child COverHole.
/// </summary>
public class CHoleObject : MonoBehaviour
{
    [SerializeField] private Transform _childrenPos;
    COverHole _somethingOver;
    [SerializeField] private BoxCollider _overHole;

    bool _blockUnder;

    private void Awake()
    {
        // Found among children; nothing in this class assigns _somethingOver anywhere else.
        _somethingOver = GetComponentInChildren<COverHole>();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool nothingOver()
    {
        return _somethingOver.nothingOver();
    }
}
