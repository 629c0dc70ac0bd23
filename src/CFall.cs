/*
 * Spawns the first falling wall prefab found under the Resources "Building" folder at this
 * object's position, turns it about the vertical axis to face the tile the tilemap manager reports
 * for that position, and keeps it as a child.
 */
using UnityEngine;

public class CFall : MonoBehaviour
{
    CFallingWall[] _fallingWalls = null;

    private CTilemapManager _tilemapManager;

    void Awake()
    {
        _tilemapManager = CTilemapManager.Inst;

        _fallingWalls = Resources.LoadAll<CFallingWall>("Building");
        Vector3 pos = transform.position;
        GameObject wall = Instantiate(_fallingWalls[0].gameObject, pos, Quaternion.identity);

        Vector3 dir = _tilemapManager.getDirectionTilePosition(pos) - transform.position;

        float angle = Vector3.SignedAngle(wall.transform.forward, dir, Vector3.up);
        wall.transform.Rotate(Vector3.up, angle);
        wall.transform.SetParent(gameObject.transform);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
