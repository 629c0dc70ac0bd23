/*
 * On creation, places the first CBoulder prefab from "Building" on this tile. It turns the boulder
 * about the vertical axis to face the tile that CTilemapManager.getDirectionTilePosition gives for
 * this position, then parents it here.
 */
using UnityEngine;

public class CBlocked : MonoBehaviour
{
    private CBoulder[] _boulders;
    private CTilemapManager _tilemapManager;
    
    private void Awake()
    {
        _tilemapManager=CTilemapManager.Inst;
        _boulders=Resources.LoadAll<CBoulder>("Building");
        Vector3 pos=transform.position;
        GameObject boulder=Instantiate(_boulders[0].gameObject,pos,Quaternion.identity);
        Vector3 forwarder=_tilemapManager.getDirectionTilePosition(pos)-transform.position;
        // SignedAngle around up gives the yaw from the boulder's forward to the direction tile;
        // for example, 90 when that tile lies to its right.
        float angle=Vector3.SignedAngle(boulder.transform.forward,forwarder,Vector3.up);
        boulder.transform.Rotate(Vector3.up,angle);
        boulder.transform.SetParent(transform);
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
