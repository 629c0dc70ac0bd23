using UnityEngine;
using UnityEngine.Tilemaps;

public class CHole : MonoBehaviour
{

    CHoleObject[] _Doors;

    CTilemapManager _tilemapManager;
    private void Awake()
    {
        // Requires CTilemapManager.Inst and at least one CHoleObject under Resources "Building";
        // otherwise indexing [0] throws.
        _tilemapManager = CTilemapManager.Inst;
        _Doors = Resources.LoadAll<CHoleObject>("Building");
        Vector3 pos = this.transform.position;

        GameObject door1 = Instantiate(_Doors[0].gameObject, pos, Quaternion.identity);

        Vector3 directionDoor = _tilemapManager.getHoleDirectionTilePosition(pos) - this.transform.position;

        // Yaws the door so its forward faces the direction the tilemap manager reports for this
        // hole.
        float signed = Vector3.SignedAngle(door1.transform.forward, directionDoor, Vector3.up);

        door1.transform.Rotate(Vector3.up, signed);

        door1.transform.SetParent(this.transform);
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
