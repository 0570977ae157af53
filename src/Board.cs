/*
 * Builds a staircase-shaped pyramid of Step objects for a Level and listens for each step being
 * triggered. A triggered step's top color moves to the next color in the level's sequence. Once
 * every step shows the victory color, the board raises OnBoardCompleted. GenerateMap must run
 * before any step triggers, because OnStepTriggered and NextColor read the stored level.
 * Regenerating first clears the old steps and the victory count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    public delegate void BoardCompleteEvent();

    public event BoardCompleteEvent OnBoardCompleted;

    public int Size = 5;

    [Header("Configuration")]
    public GameObject StepPrefab;

    private bool _generated = false;

    private List<Step> _steps = new List<Step>();

    /// <summary>
    /// Number of steps whose top currently equals the level's VictoryColor; OnStepTriggered updates
    /// it on each color change.
    /// </summary>
    private int _correct = 0;

    private Level _level;

    public Vector3 HighestStep = Vector3.zero;

    private void OnDestroy()
    {
        foreach (Step step in _steps)
        {
            step.OnStepTriggered -= OnStepTriggered;
        }

        _steps.Clear();
    }

    public void GenerateMap(Level level)
    {
        _level = level;

        Transform t = transform;

        if (_generated)
        {
            ClearMap();
        }

        for (int row = 0; row < Size; row++)
        {
            for (int column = 0; column < Size; column++)
            {
                // Keeps cells on or above the anti-diagonal, which gives 15 steps when Size is 5.
                // Height is row+column-(Size-1): cell (4,4) lands at (2, 4, 2), the peak, and
                // diagonal cells sit at y 0.
                if (row+column >= (Size - 1))
                {
                    GameObject step = Instantiate(StepPrefab, t);
                    Step script = step.GetComponent<Step>();

                    _steps.Add(script);

                    script.OnStepTriggered += OnStepTriggered;

                    step.transform.position = new Vector3(row - Size/2, row+column-(Size - 1), column - Size/2);

                    if (step.transform.position.y > HighestStep.y) HighestStep = step.transform.position;

                    // Position must be set before Init, since Init registers the current position
                    // with Layout.
                    script.Init(_level.TopColors[0], _level.LeftColor, _level.RightColor);
                }
            }
        }

        _generated = true;
    }

    private void ClearMap()
    {
        foreach (Step step in _steps)
        {
            step.OnStepTriggered -= OnStepTriggered;
            Destroy(step.gameObject);
        }

        _steps.Clear();
        _correct = 0;
        HighestStep = Vector3.zero;
    }

    private void OnStepTriggered(Step step)
    {
        SideColor next = NextColor(step.Color);

        // A color with no successor leaves the step and the count untouched.
        if (next == step.Color) return;

        if (step.Color == _level.VictoryColor && next != _level.VictoryColor) _correct--;
        if (step.Color != _level.VictoryColor && next == _level.VictoryColor) _correct ++;

        step.Color = next;

        CheckForVictory();
    }

    /// <summary>
    /// Returns the color after the first match of current in TopColors. Past the last entry it
    /// wraps to the first only when TopColorsCycle is set; otherwise current comes back unchanged.
    /// With {White, Black} and no cycle, White gives Black and Black stays Black.
    /// </summary>
    private SideColor NextColor(SideColor current)
    {
        SideColor col;

        for (int i = 0; i < _level.TopColors.Length; i++)
        {
            col = _level.TopColors[i];

            if (col == current)
            {
                if ((i+1) < _level.TopColors.Length)
                {
                    return _level.TopColors[i + 1];
                }
                else
                {
                    if (_level.TopColorsCycle)
                    {
                        return _level.TopColors[0];
                    }
                }
            }
        }

        return current;
    }

    private void CheckForVictory()
    {
        if (_correct >= _steps.Count)
        {
            if (OnBoardCompleted != null) OnBoardCompleted();
        }
    }
}
