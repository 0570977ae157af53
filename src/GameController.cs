/*
 * Runs the game loop: it loads levels into the Board and places the Player on the board's highest
 * step. It also spawns Snakey and Slime enemies on timers, up to each level's limits. Board
 * completion advances to the next level or loads the Win scene, and player death loads the Lose
 * scene. Enemy death events remove enemies from the tracking lists, so their counts drop and
 * spawning resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    [Header("Configuration")]
    public Player Player;
    public Board Board;

    [Header("Enemies")]
    public GameObject SnakeyPrefab;
    public GameObject SlimePrefab;

    public float SnakeySpawnDelay = 5f;

    List<Snakey> _snakies = new List<Snakey>();

    private float _snakeyTimer = 0f;

    public float SlimeInitialDelay = 5f;

    public float SlimeRespawnDelay = 0.5f;

    List<Slime> _slimes = new List<Slime>();

    private float _slimeTimer = 0f;

    private bool _slimeSpawnedOnce = false;

    [Header("Levels")]
    public Level[] Levels;

    private int _level = 0;

    private void Start()
    {
        Player.OnPlayerDeath += OnPlayerDeath;
        Board.OnBoardCompleted += OnBoardCompleted;

        LoadMap(_level);
    }

    private void Update()
    {
        // The spawn timer advances only while below the level's Snakey limit, so it pauses while
        // the limit is reached.
        if (_snakies.Count < Levels[_level].MaximumSnakeys)
        {
            if (_snakeyTimer < SnakeySpawnDelay)
            {
                _snakeyTimer += Time.deltaTime;
            }
            else
            {
                _snakeyTimer = 0f;
                SpawnSnakey();
            }
        }

        if (_slimes.Count < Levels[_level].MaximumSlimes)
        {
            float delay = SlimeRespawnDelay;
            // The first Slime waits SlimeInitialDelay; later ones use SlimeRespawnDelay.
            if (!_slimeSpawnedOnce) delay = SlimeInitialDelay;

            if (_slimeTimer < delay)
            {
                _slimeTimer += Time.deltaTime;
            }
            else
            {
                // The timer and first-spawn flag reset even if SpawnSlime finds the peak claimed
                // and spawns nothing, so the attempt repeats after the respawn delay.
                _slimeSpawnedOnce = true;
                _slimeTimer = 0f;
                SpawnSlime();
            }
        }

        // cheats
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log("Cheating!");
            OnBoardCompleted();
        }
    }

    private void LateUpdate()
    {
        // Resets the flag LoadMap sets once that frame's updates finish, so Mover skips color
        // flips only while a map is being rebuilt.
        if (Qbert.IsLoading) Qbert.IsLoading = false;
    }

    private void OnDestroy()
    {
        Player.OnPlayerDeath -= OnPlayerDeath;
        Board.OnBoardCompleted -= OnBoardCompleted;
    }

    private void OnPlayerDeath()
    {
        SceneManager.LoadScene("Lose");
    }

    private void OnBoardCompleted()
    {
        if (_level + 1 < Levels.Length)
        {
            _level++;
            LoadMap(_level);
        }
        else
        {
            SceneManager.LoadScene("Win");
        }
    }

    // level should be an index
    private void LoadMap(int level)
    {
        // Order matters: Layout is emptied before the board regenerates, since each new Step
        // registers itself in Layout during GenerateMap. The player is placed only after that, so
        // it can claim the highest step's cell.
        Qbert.IsLoading = true;

        Layout.Clear();

        ClearSnakeys();
        ClearSlimes();

        Board.GenerateMap(Levels[_level]);

        Player.InitializePosition(Board.HighestStep);
    }

    private void SpawnSnakey()
    {
        // Instantiate above the tile
        Vector3 pos = Layout.GetEmptyPosition();
        // One unit above a randomly chosen unclaimed tile, so the enemy drops onto it.
        pos = new Vector3(pos.x, pos.y + 1, pos.z);

        Snakey snakey = Instantiate(SnakeyPrefab, pos, Quaternion.identity, gameObject.transform).GetComponent<Snakey>();

        snakey.OnSnakeyDeath += OnSnakeyDeath;

        _snakies.Add(snakey);
    }

    private void SpawnSlime()
    {
        // Slime will only spawn if there is an empty space on the top of the tower
        if (!Layout.IsClaimed(Layout.HighestPoint))
        {
            Vector3 pos = new Vector3(Layout.HighestPoint.x, Layout.HighestPoint.y + 1, Layout.HighestPoint.z);

            Slime slime = Instantiate(SlimePrefab, pos, Quaternion.identity, gameObject.transform).GetComponent<Slime>();

            slime.OnSlimeDeath += OnSlimeDeath;

            _slimes.Add(slime);
        }
    }

    private void ClearSnakeys()
    {
        foreach (Snakey snakey in _snakies)
        {
            snakey.OnSnakeyDeath -= OnSnakeyDeath;
            if (snakey.gameObject != null)
                Destroy(snakey.gameObject);
        }

        _snakies.Clear();
    }

    private void ClearSlimes()
    {
        foreach (Slime slime in _slimes)
        {
            slime.OnSlimeDeath -= OnSlimeDeath;
            if (slime.gameObject != null)
                Destroy(slime.gameObject);
        }

        _slimes.Clear();
    }

    private void OnSnakeyDeath(Snakey s)
    {
        // Unsubscribes and stops tracking, which lowers the count that Update compares with
        // MaximumSnakeys.
        s.OnSnakeyDeath -= OnSnakeyDeath;
        _snakies.Remove(s);
    }

    private void OnSlimeDeath(Slime s)
    {
        s.OnSlimeDeath -= OnSlimeDeath;
        _slimes.Remove(s);
    }
}
