/*
 * Random downhill wanderer: once MoveDelay seconds pass, each frame has a chance to step South or
 * West, after which the wait restarts. When its mover dies, it reports itself through OnSlimeDeath
 * and destroys itself.
 */
using System;
using UnityEngine;

public class Slime : MonoBehaviour
{
    public delegate void SlimeDeathEvent(Slime s);

    public event SlimeDeathEvent OnSlimeDeath;

    public float MoveDelay = 5f;

    public int MoveFrequency = 50;

    private Rigidbody _rb;

    private Mover _mover;

    private float _moveTimer;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        _mover = GetComponent<Mover>();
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
            // The int overload of Range excludes the upper bound, so with MoveFrequency 50 each
            // frame has a 2 percent chance.
            if (UnityEngine.Random.Range(0, MoveFrequency) == 0)
            {
                switch (UnityEngine.Random.Range(0, 2))
                {
                    case 0:
                        _mover.Move(Direction.South);
                        break;
                    case 1:
                        _mover.Move(Direction.West);
                        break;
                }

                _moveTimer = 0f;
            }
        }
    }

    private void _mover_OnDeath()
    {
        // Listeners receive this instance before it is destroyed.
        if (OnSlimeDeath != null) OnSlimeDeath(this);

        Destroy(gameObject);
    }
}
