/*
 * Moves a rigidbody one grid cell at a time. Move claims the target cell in Layout and sets an
 * upward velocity; Update then slides the object horizontally toward the destination while physics
 * handles the vertical arc. Collisions track whether the object is grounded, which gates further
 * moves. They also trigger the landed Step's color change when allowed, and raise OnDeath on
 * touching the death layer.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    public delegate void DeathEvent();

    public event DeathEvent OnDeath;

    public LayerMask GroundLayer;

    public LayerMask DeathLayer;

    public bool CanFlipColors = false;

    public float JumpForce = 10f;

    public float MoveSpeed = 3f;

    public float MoveDelay = 0.1f;

    private bool _grounded = false;

    private bool _falling = false;

    private bool _moving = false;

    private float _moveDelay = 0f;

    private float _moveTimer = 0f;

    private Vector2 _destination;

    private float _lastY;

    private Rigidbody _rb;

    /// <summary>
    /// Rounded grid coordinates, absorbing the small residue the Lerp leaves behind.
    /// </summary>
    public int XPos { get {  return (int)Mathf.Round(transform.position.x); } }

    public int ZPos { get {  return (int)Mathf.Round(transform.position.z); } }

    public bool CanMove 
    { 
        get
        {
            return _grounded && !_moving;
        }
    }

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        InitializePosition(transform.position);
    }

    private void Update()
    {
        // Handle moving
        bool moving = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), _destination) > 0.01f;
        // The timer restarts only when a move begins, so the horizontal slide waits _moveDelay
        // after the jump starts.
        if (moving && !_moving) _moveTimer = 0f;
        _moving = moving;

        // Handle falling
        _falling = _rb.velocity.y < 0f;
        _lastY = transform.position.y;

        if (_moving)
        {
            _moveTimer += Time.deltaTime;
            if (_moveTimer > _moveDelay)
            {
                // Lerp by deltaTime*MoveSpeed covers a fixed fraction of the remaining gap each
                // frame: at MoveSpeed 3 and 60 fps, about 5 percent.
                transform.position = Vector3.Lerp(transform.position, new Vector3(_destination.x, transform.position.y, _destination.y), Time.deltaTime * MoveSpeed);
            }
        }
    }

    public void Move(Direction dir)
    {
        if (CanMove)
        {
            switch (dir)
            {
                case Direction.North:
                    MoveTo(XPos, ZPos + 1);
                    transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    break;
                case Direction.South:
                    MoveTo(XPos, ZPos - 1);
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    break;
                case Direction.East:
                    transform.rotation = Quaternion.Euler(0f, -90f, 0f);
                    MoveTo(XPos + 1, ZPos);
                    break;
                case Direction.West:
                    MoveTo(XPos - 1, ZPos);
                    transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                    break;
            }
        }
    }

    public void Jump()
    {
        if (CanMove)
            Jump(JumpForce);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The OR leaves the mask unchanged only when the collider's layer bit is already in it,
        // that is, when the layer belongs to GroundLayer.
        if (!_grounded && (GroundLayer | 1 << collision.gameObject.layer) == GroundLayer)
        {
            _grounded = true;

            // Handle color change
            Step step = collision.transform.parent.gameObject.GetComponent<Step>();
            // A step flips only when landed on while falling, outside a level load, and by a mover
            // allowed to flip colors.
            if (step != null && _falling && !Qbert.IsLoading && CanFlipColors)
                step.Trigger();
        }

        if ((DeathLayer | 1 << collision.gameObject.layer) == DeathLayer)
        {
            // Y is irrelevant because Layout keys ignore height.
            Layout.ReleasePosition(new Vector3(_destination.x, 0, _destination.y));

            if (OnDeath != null) OnDeath();
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (_grounded && (GroundLayer | 1 << collision.gameObject.layer) == GroundLayer)
        {
            _grounded = false;
        }
    }

    public void InitializePosition(Vector3 pos)
    {
        transform.position = pos;

        _destination = new Vector2(transform.position.x, transform.position.z);
        _lastY = transform.position.y;

        Layout.ClaimPosition(pos);
    }

    private void MoveTo(int x, int z)
    {
        // Frees the previous target cell before claiming the new one.
        Layout.ReleasePosition(new Vector3(_destination.x, 0, _destination.y));

        _destination = new Vector2(x, z);

        Layout.ClaimPosition(new Vector3(x, 0, z));

        // On the staircase, higher x or z is uphill, so those moves get a full jump and full
        // delay; downhill moves use half of each.
        if (x > XPos || z > ZPos)
        {
            Jump(JumpForce);
            _moveDelay = MoveDelay;
        }
        else
        {
            Jump(JumpForce * 0.5f);
            _moveDelay = MoveDelay * 0.5f;
        }
    }

    private void Jump(float force)
    {
        _rb.velocity = new Vector3(0f, force, 0f);
    }
}
