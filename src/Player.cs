/*
 * Turns WASD and Space into Mover commands while the mover can act. It also publishes the player's
 * position to Layout each frame for Snakey, and relays the mover's death as OnPlayerDeath.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public delegate void PlayerDeathEvent();

    public event PlayerDeathEvent OnPlayerDeath;

    private Mover _mover;

    private void Awake()
    {
        _mover = GetComponent<Mover>();

        _mover.OnDeath += OnDeath;
    }

    private void OnDestroy()
    {
        _mover.OnDeath -= OnDeath;
    }

    public void InitializePosition(Vector3 pos)
    {
        // Sets the position and claims its cell in Layout.
        _mover.InitializePosition(pos);
    }

    private void Update()
    {
        if (_mover.CanMove)
        {
            if (Input.GetKey(KeyCode.W))
            {
                _mover.Move(Direction.North);
            }
            if (Input.GetKey(KeyCode.S))
            {
                _mover.Move(Direction.South);
            }
            if (Input.GetKey(KeyCode.A))
            {
                _mover.Move(Direction.West);
            }
            if (Input.GetKey(KeyCode.D))
            {
                _mover.Move(Direction.East);
            }
            if (Input.GetKey(KeyCode.Space))
            {
                _mover.Jump();
            }
        }

        // Written every frame, even mid-jump, so chasers track the live position.
        Layout.PlayerPosition = transform.position;
    }

    private void OnDeath()
    {
        if (OnPlayerDeath != null) OnPlayerDeath();
    }
}
