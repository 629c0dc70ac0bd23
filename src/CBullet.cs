/*
 * Moves a projectile with its Rigidbody and removes it after _TTL seconds. On any trigger contact
 * it applies _damage to an IDamageable found there, then destroys itself.
 */
using UnityEngine;

public class CBullet : MonoBehaviour
{
    public float _speed=5;
    public float _TTL=3;
    public float _damage=1;

    private float _elapsedTime;

    private Vector3 _vel;
    private Vector3 _accel;

    private Rigidbody _rb;

    private void Awake()
    {
        _rb=GetComponent<Rigidbody>();
    }
    public void SetDir(Vector3 dir)
    {
        // dir is not normalized here, so speed scales with its length; CCube passes
        // transform.forward, which is a unit vector.
        _rb.velocity= dir*_speed;
    }

    public void Update()
    {
        _elapsedTime+=Time.deltaTime;
        if(_elapsedTime>=_TTL)
        {
            Destroy(this.gameObject);
        }

    }

    private void OnTriggerEnter(Collider col)
    {
        Object thing= col.gameObject.GetComponent(typeof(IDamageable));
        if(thing !=null)
        {
            (thing as IDamageable).OnHit(_damage);
        }
        // Any trigger ends the bullet, whether it damaged something or not.
        Destroy(this.gameObject);
    }
}
