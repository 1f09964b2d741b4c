/*
 * Serializable data classes describe a puzzle as a list of items with seen, taken and used flags,
 * a list of numbered steps with a completed flag, and the keys of tips already handed out for it.
 * Puzzle's mutators flag every entry whose id matches. Its queries log an error and return false
 * for an id that isn't in the list. Being serializable lets Unity show and store these lists in
 * the inspector of a component that holds them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PuzzleStep
{
    public int id;
    public bool completed;
}

[System.Serializable]
public class Puzzle
{
    public PuzzleType type;

    public int chapterID; // 0 básico, 10+ chapters
    
    public List<PuzzleItem> items;

    public List<PuzzleStep> steps;

    public bool isCompleted;

    #region Functions

    /// <summary>
    /// Marks every step whose id equals stepId, duplicates included; a null or empty step list, or
    /// an id with no match, leaves everything unchanged.
    /// </summary>
    public void OnCompleteStep(int stepId)
    {
        if (steps != null && steps.Count > 0)
        {
            foreach (PuzzleStep step in steps)
            {
                if (step.id == stepId) { step.completed = true; }
            }
        }
    }

    public void OnCompletePuzzle()
    {
        isCompleted = true;
    }

    /// <summary>
    /// Every item with a matching id is flagged; an id that matches nothing changes nothing.
    /// </summary>
    public void OnSeenItemID(int id)
    {
        foreach (PuzzleItem item in items)
        {
            if (item.id == id)
            {
                item.hasSeen = true;
            }
        }
    }
    
    public void OnTakenItemID(int id)
    {
        foreach (PuzzleItem item in items)
        {
            if (item.id == id)
            {
                item.hasTaken = true;
            }
        }
    }
    
    public void OnUsedItemID(int id)
    {
        foreach (PuzzleItem item in items)
        {
            if (item.id == id)
            {
                item.hasUsed = true;
            }
        }
    }

    /// <summary>
    /// Exists and then Find scan the list twice, and the first matching item decides the result; a
    /// missing id is logged and reads as false, just like an item that isn't flagged.
    /// </summary>
    public bool ItemHasSeen(int itemID)
    {
        if (!items.Exists(i => i.id == itemID))
        {
            Debug.LogError("No existe el ID "+itemID+" en el puzzle "+type);
            return false;
        }

        return items.Find(i => i.id == itemID).hasSeen;
    }
    
    public bool ItemHasTaken(int itemID)
    {
        if (!items.Exists(i => i.id == itemID))
        {
            Debug.LogError("No existe el ID "+itemID+" en el puzzle "+type);
            return false;
        }
        
        return items.Find(i => i.id == itemID).hasTaken;
    }
    
    public bool ItemHasUsed(int itemID)
    {
        if (!items.Exists(i => i.id == itemID))
        {
            Debug.LogError("No existe el ID "+itemID+" en el puzzle "+type);
            return false;
        }

        return items.Find(i => i.id == itemID).hasUsed;
    }

    #endregion

    /// <summary>
    /// Keys of tips already given for this puzzle; TipsManager appends to it and tests it with
    /// Contains so that one-off tips move on to the next.
    /// </summary>
    public List<string> tips = new List<string>();
}

[System.Serializable]
public class PuzzleItem
{
    public int id;
    public string itemName;
    public bool hasSeen;
    public bool hasTaken;
    public bool hasUsed;
}
