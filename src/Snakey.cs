/*
 * Chaser enemy: every MoveDelay seconds it steps one cell toward the player position published in
 * Layout. When its mover dies, it reports itself through OnSnakeyDeath and destroys itself.
 */
using UnityEngine;

public class Snakey : MonoBehaviour
{
    public delegate void SnakeyDeathEvent(Snakey s);

    public event SnakeyDeathEvent OnSnakeyDeath;
    public float MoveDelay = 5f;

    public int MoveFrequency = 50;

    private Rigidbody _rb;

    private Mover _mover;

    private float _moveTimer;

    private Transform _t;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        _mover = GetComponent<Mover>();

        _t = transform;
    }

    private void Start()
    {
        _mover.OnDeath += _mover_OnDeath;
    }

    private void OnDestroy()
    {
        _mover.OnDeath -= _mover_OnDeath;
    }

    private void Update()
    {
        if (_moveTimer < MoveDelay)
        {
            _moveTimer += Time.deltaTime;
        }
        else
        {
            float xDelta = Layout.PlayerPosition.x - _t.position.x;
            float zDelta = Layout.PlayerPosition.z - _t.position.z;

            // Moves along the axis with the larger gap, and ties go to the z axis. With xDelta 2
            // and zDelta -3 it moves South.
            if (Mathf.Abs(xDelta) > Mathf.Abs(zDelta))
            {
                if (xDelta > 0f) { _mover.Move(Direction.East); }
                else { _mover.Move(Direction.West); }
            }
            else
            {
                if (zDelta > 0f) { _mover.Move(Direction.North); }
                else { _mover.Move(Direction.South); }
            }

            // The timer resets even when Mover rejects the move because it is airborne, so the
            // next attempt waits a full delay.
            _moveTimer = 0f;
        }
    }

    private void _mover_OnDeath()
    {
        if (OnSnakeyDeath != null) OnSnakeyDeath(this);

        Destroy(gameObject);
    }
}
