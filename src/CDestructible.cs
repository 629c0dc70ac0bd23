/*
 * Holds hit points that OnHit subtracts from, and destroys the object once they reach zero or
 * below.
 */
using UnityEngine;

public class CDestructible : MonoBehaviour,IDamageable
{
    public float _maxHP=3;
    private float _currentHP;
    void Start()
    {
        _currentHP=_maxHP;
    }
    public void OnHit(float hp)
    {
        
        _currentHP-=hp;
        if(_currentHP<=0)
        {
            Destroy(this.gameObject);
        }
    }
}
