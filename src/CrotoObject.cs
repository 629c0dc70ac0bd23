/*
 * Defines no behaviour: both Start and Update are empty.
 */
using UnityEngine;

public class CrotoObject : MonoBehaviour
{
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
