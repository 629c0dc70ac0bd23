/*
 * Controls a player-driven character with a CharacterController through idle, walking, jumping and
 * falling states. Update integrates its own velocity and acceleration, moves the controller and
 * turns the body toward fast horizontal motion. The current state then reads input for
 * camera-relative movement, firing and jumping, and picks the next state. SetState resets velocity
 * and gravity for each state, so the jump impulse and the small downward push while grounded both
 * come from there.
 */
using UnityEngine;
using System;

public class CCube : MonoBehaviour
{
    public static int STATE_IDLE=0;
    public static int STATE_WALKING=1;
    public static int STATE_JUMPING=2;
    public static int STATE_FALLING=3;

    //Movimiento
    public float _rotationThreshold=1;
    public float _speed=1;
    public float _maxSpeed=10;
    public float _maxGravity=50;
    public float _jumpSpeed=20;
    private Vector3 _accel;
    private Vector3 _vel;
    private Collider _col;

    public GameObject _bulletAsset;
    public GameObject _shieldObj;

    private CharacterController _ctrl;
    private Rigidbody _rb;

    private int _state;

    private void Awake()
    {
        _col=GetComponent<Collider>();
        _ctrl=GetComponent<CharacterController>();
        _rb=GetComponent<Rigidbody>();

    }
    void Start()
    {
        
    }
    public void SetState(int aState)
    {
        _state=aState;

        if(_state==STATE_IDLE)
        {
            // A small downward speed keeps the controller pressing into the ground, so isGrounded
            // stays true.
            _vel=(Vector3.up*-0.1f);
            _accel=Vector3.zero; 
        }
        else if(_state==STATE_WALKING)
        {
            _vel=(Vector3.up*-0.1f);
            _accel=Vector3.zero;   
        }
        else if(_state==STATE_JUMPING)
        {
            // Keeps horizontal speed, sets upward speed to _jumpSpeed and applies gravity; for
            // example, 20 up against 50 down reaches the top after 0.4 seconds, when the jump
            // state hands over to falling.
            _vel=new Vector3(_vel.x,_jumpSpeed,_vel.z);
            _accel=Vector3.up*-_maxGravity; 
        }
        else if(_state==STATE_FALLING)
        {  
            // Falling always starts from zero vertical speed.
            _vel= new Vector3(_vel.x,0,_vel.z);
            _accel=Vector3.up*-_maxGravity;   
        
        }
    }
    void Update()
    {
        _vel+=_accel*Time.deltaTime;
        _ctrl.Move(_vel*Time.deltaTime);


        //rotamos en base a la velocidad horizontal
        Vector3 targetDir=new Vector3(_vel.x,0,_vel.z);
        // Turning happens only above _rotationThreshold; at the default _maxSpeed of 10, any
        // full-stick input clears it.
        if(targetDir.magnitude>_rotationThreshold)
        {
            transform.forward=targetDir.normalized;
        }

        if(_state==STATE_IDLE)
        {
            MoveHorizontal();

            // A jump or a loss of ground checked later in the same frame overrides this switch to
            // walking.
            if(_vel.x!=0 || _vel.z!=0)
            {
                SetState(STATE_WALKING);
            }
            Shoot();
            if(TryJump())
            {
                SetState(STATE_JUMPING);    
            }
            else if(!_ctrl.isGrounded)
            {
                SetState(STATE_FALLING);   
            }
        }
        else if(_state==STATE_WALKING)
        {
            MoveHorizontal();
            Shoot();
            if(_vel.x==0 && _vel.z==0)
            {
                SetState(STATE_IDLE);
            }
            if(TryJump())
            {
                SetState(STATE_JUMPING);
            }
            else if(!_ctrl.isGrounded)
            {
                SetState(STATE_FALLING);
            }
        }
        else if(_state==STATE_JUMPING)
        {
            MoveHorizontal();
            Shoot();
            if(_vel.y<=0)
            {
                SetState(STATE_FALLING);  
            }
        }
        else if(_state==STATE_FALLING)
        {
            MoveHorizontal();
            Shoot();
            if(_ctrl.isGrounded)
            {
                if(_vel.x==0&&_vel.z==0)
                SetState(STATE_IDLE);
                else
                SetState(STATE_WALKING);
            }
        }
    }
    private void Shoot()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // The bullet spawns two units ahead along the facing direction, which it also takes as
            // its heading.
            Vector3 bulletPos=transform.position+transform.forward*2;
            GameObject go = Instantiate(_bulletAsset,bulletPos,Quaternion.identity);
            Debug.Log(go.transform.position);
            go.GetComponent<CBullet>().SetDir(transform.forward);
        }
    }
    private bool TryJump()
    {
        return Input.GetKeyDown(KeyCode.Space);
    }
    private void MoveHorizontal()
    {
        Vector3 input=new Vector3(Input.GetAxis("Horizontal"),0,Input.GetAxis("Vertical"));
        // Input longer than 1 is scaled down to length 1; for example, (1,0,1) becomes about
        // (0.71,0,0.71).
        if(input.magnitude>1)
        {
            input.Normalize();
        }

        // Camera axes are flattened onto the ground plane and renormalized, so a tilted camera
        // still gives full horizontal speed.
        Vector3 right=Vector3.Scale(new Vector3(1,0,1),Camera.main.transform.right).normalized;
        Vector3 forward=Vector3.Scale(new Vector3(1,0,1),Camera.main.transform.forward).normalized;

        Vector3 horizontal=(right*input.x+forward*input.z)*_maxSpeed;
        // Horizontal velocity is replaced outright each frame, with no easing; the vertical part
        // is kept for gravity.
        _vel= new Vector3(horizontal.x,_vel.y,horizontal.z);
    }
}
