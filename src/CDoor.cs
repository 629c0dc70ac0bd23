/*
 * Sets up a door block by placing the first CDoorObject prefab from "Building" with its
 * CDoorObject enabled and its CEndDoorBlock disabled. It turns the door to face the direction
 * tile. It then gives the door's frame child the tiles on each side from
 * CTilemapManager.getRightSideTile, each pulled back half a unit against the door's forward.
 */
using UnityEngine;

public class CDoor : MonoBehaviour
{
    private CDoorObject[] _Doors;
    private CTilemapManager _tilemapManager;
    
    private void Awake()
    {
        _tilemapManager=CTilemapManager.Inst;
        _Doors=Resources.LoadAll<CDoorObject>("Building");
        Vector3 pos=transform.position;
        GameObject door=Instantiate(_Doors[0].gameObject,pos,Quaternion.identity);
        Vector3 forwarder=_tilemapManager.getDirectionTilePosition(pos)-transform.position;
        door.GetComponent<CDoorObject>().enabled=true;
        door.GetComponent<CEndDoorBlock>().enabled=false;
        float angle=Vector3.SignedAngle(door.transform.forward,forwarder,Vector3.up);
        door.transform.Rotate(Vector3.up,angle);
        // A door facing roughly along world z (a dot product beyond plus or minus 0.9) uses its
        // right vector as the side direction; any other facing uses its left vector.
        Vector3 dir=Vector3.Dot(door.transform.forward, Vector3.forward)>0.9f || Vector3.Dot(door.transform.forward, Vector3.forward)<-0.9f ?door.transform.right:-door.transform.right;
        door.GetComponentInChildren<CFrameObject>().setRightTile(CTilemapManager.Inst.getRightSideTile(transform.position+door.transform.forward.normalized,dir)-door.transform.forward*0.5f);
        door.GetComponentInChildren<CFrameObject>().setLeftTile(CTilemapManager.Inst.getRightSideTile(transform.position+door.transform.forward.normalized,-dir)-door.transform.forward*0.5f);
        door.transform.SetParent(transform);
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
