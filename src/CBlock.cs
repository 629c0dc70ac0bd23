/*
 * Tags a prefab with the BlockType that CBlockManager uses to index it.
 */
using UnityEngine;

public class CBlock : MonoBehaviour
{
    public BlockType _type;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
