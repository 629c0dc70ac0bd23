/*
 * Builds level blocks from prefabs found under the Resources folder "Building". A lazily created
 * singleton loads those prefabs once in Awake and keys the first one found for each BlockType.
 * generateBlock places floor tiles from a freshly loaded list, with an occasional variant. It
 * places every other type from the keyed prefab and adds a behaviour component chosen by
 * setBlockType. Each placed block becomes a child of the manager, so destroyAll can clear them all
 * in one pass over its children.
 */
using UnityEngine;
using System.Collections.Generic;

public class CBlockManager : MonoBehaviour
{
    private Dictionary<BlockType,GameObject> _Blocks;
    private static CBlockManager _inst;
    /// <summary>
    /// With no instance yet, a new GameObject gets the component; AddComponent runs Awake at once,
    /// which sets _inst, so later calls get that same instance.
    /// </summary>
    public static CBlockManager Inst 
    {
        get
        {
            if(_inst==null)
            {
                GameObject go= new GameObject("BlockManager");
                return go.AddComponent<CBlockManager>();  
            }
            else
            {
                return _inst;
            }
        }
    }
    private void Awake()
    {
        // A second manager destroys its own GameObject, so the first one stays the only instance.
        if(_inst!=null && _inst!=this)
        {
            Destroy(gameObject);
        }
        else
        {
            _inst=this;
            _Blocks= new Dictionary<BlockType, GameObject>();
            CBlock[] Blocks=Resources.LoadAll<CBlock>("Building");
            for(int i=0;i<Blocks.Length;i++)
            {
                // Only the first prefab per BlockType is kept; later ones of the same type, such
                // as extra floor variants, are skipped here and reach the scene only through the
                // floor path of generateBlock.
                if(!_Blocks.ContainsKey(Blocks[i]._type))
                {
                    _Blocks.Add(Blocks[i]._type,Blocks[i].gameObject);
                }
            }
        }
    }

    public void generateBlock(BlockType aBlock,Vector3 aPos)
    {
        if(aBlock==BlockType.Floor)
        {
        // Floor variants are reloaded on each call rather than taken from _Blocks, because the
        // dictionary holds just one prefab per type.
        CBlock[] Blocks=Resources.LoadAll<CBlock>("Building");
        List<CBlock> FloorBlocks= new List<CBlock>();
        for(int i=0;i<Blocks.Length;i++)
        {
            if(Blocks[i]._type==aBlock)
            {
                FloorBlocks.Add(Blocks[i]);
            }
        }
        GameObject child;
        // A Random.Range(0,5) result of 4 means a one in five chance of a random other floor
        // variant, where there is one. Otherwise the first variant is used. This throws if there
        // are no floor prefabs.
        if(Random.Range(0,5)!=4 || FloorBlocks.Count<2)
        {
            child=Instantiate(FloorBlocks[0].gameObject,aPos,Quaternion.identity);    
        }
        else
        {
            // Integer Random.Range excludes its upper bound, so with three variants this picks
            // index 1 or 2.
            child=Instantiate(FloorBlocks[Random.Range(1,FloorBlocks.Count)].gameObject,aPos,Quaternion.identity);
        }
        child.transform.SetParent(transform);
        }
        else
        {
        // Throws KeyNotFoundException if Awake found no prefab of this type.
        GameObject go=Instantiate(_Blocks[aBlock],aPos,Quaternion.identity);
        setBlockType(aBlock,ref go);
        go.transform.SetParent(transform);
        }
    }
    /// <summary>
    /// Adds the behaviour that matches the block type to the new instance; the remaining types get
    /// no component. The ref parameter is never reassigned.
    /// </summary>
    private void setBlockType(BlockType aBlock,ref GameObject aComponent)
    {
        switch(aBlock)
        {
            case BlockType.Floor:
            break;
            case BlockType.Wall:
            aComponent.AddComponent<CWall>();
            break;
            case BlockType.Spawn:
            aComponent.AddComponent<CSpawn>();
            break;
            case BlockType.Door:
            aComponent.AddComponent<CDoor>();
            break;
            case BlockType.Frame:
            aComponent.AddComponent<CFrame>();
            break;
            case BlockType.Blocked:
            aComponent.AddComponent<CBlocked>();
            break;
            case BlockType.FallingWall:
            aComponent.AddComponent<CFall>();
            break;
            case BlockType.Hole:
            aComponent.AddComponent<CHole>();
            break;
            case BlockType.Villager:
            aComponent.AddComponent<CVillagerSpawn>();
            break;
            case BlockType.EndDoor:
            aComponent.AddComponent<CEndDoor>();
            break;
            case BlockType.DoorBlock:
            break;
            case BlockType.Direction:
            break;
            case BlockType.HoleDirection:
            break;
            case BlockType.HoleAux:
            break;
            default:
            break;
        }
    }
    public void destroyAll()
    {
        // Destroy takes effect at the end of the frame, so the children stay in place while this
        // loop runs.
        foreach( Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
