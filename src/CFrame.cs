/*
 * Places the first frame prefab from the Resources "Building" folder at this object's position,
 * turned to face the tile the tilemap manager reports, with its box collider enabled as a trigger,
 * and hands it the tiles on either side where a golem can be repositioned.
 */
using UnityEngine;

public class CFrame : MonoBehaviour
{
    CFrameObject[] _frames = null;

    private CTilemapManager _tilemapManager;

    void Awake()
    {
        _tilemapManager = CTilemapManager.Inst;

        _frames = Resources.LoadAll<CFrameObject>("Building");
        Vector3 pos = transform.position;
        GameObject frame = Instantiate(_frames[0].gameObject, pos, Quaternion.identity);

        Vector3 dir = _tilemapManager.getDirectionTilePosition(pos) - transform.position;

        float angle = Vector3.SignedAngle(frame.transform.forward, dir, Vector3.up);
        frame.transform.Rotate(Vector3.up, angle);

        frame.GetComponent<BoxCollider>().isTrigger = true;
        frame.GetComponent<BoxCollider>().enabled = true;

        // A forward within about 26 degrees of world +Z or -Z (absolute dot above 0.9) keeps the
        // frame's own right as the right side; any other heading flips it.
        Vector3 lrDir = (Vector3.Dot(frame.transform.forward, Vector3.forward) > 0.9f || Vector3.Dot(frame.transform.forward, Vector3.forward) < -0.9f) ? frame.transform.right : -frame.transform.right;

        // The side tile is looked up one unit ahead along the frame's forward and then pulled back
        // half a unit along it.
        frame.GetComponent<CFrameObject>().setRightTile(CTilemapManager.Inst.getRightSideTile(transform.position + frame.transform.forward.normalized, lrDir) - (frame.transform.forward)*0.5f);
        frame.GetComponent<CFrameObject>().setLeftTile(CTilemapManager.Inst.getRightSideTile(transform.position + frame.transform.forward.normalized, -lrDir) - (frame.transform.forward) * 0.5f);

        frame.transform.SetParent(gameObject.transform);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
