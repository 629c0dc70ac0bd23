/*
 * In Start, scales this object to the width and height of the nearest RectTransform searched from
 * itself upward, which is its own when it has one.
 */
using UnityEngine;
public class CMenuBackground : MonoBehaviour
{
    RectTransform _trans;
    void Start()
    {
        _trans=GetComponentInParent<RectTransform>();
        transform.localScale= new Vector3(_trans.rect.size.x,_trans.rect.size.y,0);
    }
    void Update()
    {
        
    }
}
