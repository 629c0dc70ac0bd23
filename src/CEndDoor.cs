/*
 * Places the first CDoorObject prefab from "Building" on a level's end tile with only its
 * CEndDoorBlock active. It turns the door toward the direction tile and registers that block with
 * CGameManager.Inst.leaveDoor. When the block opens it calls endReached, which destroys the door
 * and puts the first CEndDoorColider prefab in its place with the same yaw, keeping it in doors.
 */
using UnityEngine;
using System.Collections.Generic;

public class CEndDoor : MonoBehaviour
{
    private List<GameObject> doors=new List<GameObject>();
    private CDoorObject[] _Doors;
    private CTilemapManager _tilemapManager;
    /// <summary>
    /// Kept so that the replacement made in endReached gets the same turn as the original door.
    /// </summary>
    float angle;
    private void Awake()
    {
        _tilemapManager=CTilemapManager.Inst;
        _Doors=Resources.LoadAll<CDoorObject>("Building");
        Vector3 pos=transform.position;
        GameObject door=Instantiate(_Doors[0].gameObject,pos,Quaternion.identity);
        door.GetComponent<CDoorObject>().enabled=false;
        door.GetComponent<CEndDoorBlock>().enabled=true;
        Vector3 forwarder=_tilemapManager.getDirectionTilePosition(pos)-transform.position;
        angle=Vector3.SignedAngle(door.transform.forward,forwarder,Vector3.up);
        door.transform.Rotate(Vector3.up,angle);
        door.transform.SetParent(transform);
        CGameManager.Inst.leaveDoor(door.GetComponent<CEndDoorBlock>());
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void endReached(GameObject door)
    {
        Destroy(door);
        CEndDoorColider[] colliders=Resources.LoadAll<CEndDoorColider>("Building");
        Vector3 pos=transform.position;
        GameObject eDoor=Instantiate(colliders[0].gameObject,pos,Quaternion.identity);
        eDoor.transform.Rotate(Vector3.up,angle);
        eDoor.transform.SetParent(transform);
        doors.Add(eDoor);
    }
}
