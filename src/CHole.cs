using UnityEngine;
using UnityEngine.Tilemaps;

public class CHole : MonoBehaviour
{

    CHoleObject[] _holes;

    CTilemapManager _tilemapManager;
    private void Awake()
    {
        // Requires CTilemapManager.Inst and at least one CHoleObject under Resources "Building";
        // otherwise indexing [0] throws.
        _tilemapManager = CTilemapManager.Inst;
        _holes = Resources.LoadAll<CHoleObject>("Building");
        Vector3 pos = this.transform.position;

        GameObject hole = Instantiate(_holes[0].gameObject, pos, Quaternion.identity);

        Vector3 direction = _tilemapManager.getHoleDirectionTilePosition(pos) - this.transform.position;

        // Yaws the hole so its forward faces the direction the tilemap manager reports for it.
        float signed = Vector3.SignedAngle(hole.transform.forward, direction, Vector3.up);

        hole.transform.Rotate(Vector3.up, signed);

        hole.transform.SetParent(this.transform);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }



}
