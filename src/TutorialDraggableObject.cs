/*
 * A tutorial version of a draggable piece that accepts drops only on the cell indexes listed in
 * allowedCells. From Start, it shows help on those cells every 3.5 seconds. A successful placement
 * stops the help, asks TutorialManager to invoke the named event after eventTime, and then runs
 * the base placement.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialDraggableObject : DraggableObject
{
    public List<int> allowedCells;
    public string eventName;
    public float eventTime;

    private NectarType nectarType;   

    /// <summary>
    /// Setting the type also changes every item's sprite to the matching nectar sprite.
    /// </summary>
    public NectarType NectarType
    {
        get { return nectarType; }

        set
        {
            nectarType = value;

            foreach (DraggableObjectItem item in items)
                item.GetComponent<SpriteRenderer>().sprite = Util.GetNectarSprite(nectarType);
        }
    }

    public void Start()
    {
        InvokeRepeating("Help", 0.5f, 3.5f);
        base.Start();
    }

    public void Help()
    {
        foreach (int cellIndex in allowedCells)
            Honeycomb.Instance.GetCell(cellIndex).InstantiateHelp();
    }

    /// <summary>
    /// A drop fits only if every item is over a cell and every covered index is in allowedCells; if
    /// even one item is off the board, the drop fails before the list is checked.
    /// </summary>
    protected override bool FitsInHoneycomb()
    {
        bool fits = true;

        List<int> overCells = new List<int>();

        foreach (DraggableObjectItem item in items)
        {
            if (!item.IsOverCell())
                fits = false;
            else
                overCells.Add(item.GetPanelItem().Index);
        }

        if (fits)
        {
            foreach (int cellIndex in overCells)
            {
                if (!allowedCells.Contains(cellIndex))
                {
                    return false;
                }
            }
        }

        return fits;
    }

    protected override void ApplyDraggableObject()
    {
        CancelInvoke("Help");
		TutorialManager.Instance.Invoke(eventName, eventTime);
		base.ApplyDraggableObject();
	}
}
