/*
 * Serializable so the board's lines can be assembled in the inspector as lists of cells.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Line
{
    public List<Cell> cells;
}
