/*
 * A singleton tracks progress in each configured puzzle and turns it into a tip key string. Game
 * code reports items seen, taken or used, and steps or puzzles completed; calls by item id reach
 * all puzzles, calls by PuzzleType reach only puzzles of that type. GetTipKey chooses between the
 * basic puzzle at index 0, the chapter puzzle matching the TV's current chapter, and the bunker
 * tip. Each selector writes the shared tipName field and appends the chosen key to that puzzle's
 * tips list, which later requests read so that one-off tips are shown once before the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several instances wake, the last one is kept.
    /// </summary>
    public static TipsManager instance;

    /// <summary>
    /// Index 0 is read as the basic puzzle by GetTipKey and GetBasicTip; chapter puzzles are looked
    /// up by chapterID.
    /// </summary>
    public List<Puzzle> puzzles;
    /// <summary>
    /// Only its tips list is read and written, by GetTipKey.
    /// </summary>
    public Puzzle bunkerPuzzle;
    /// <summary>
    /// Shared result of the selectors: GetTipKey clears it first, and a selector whose branches set
    /// nothing returns the value it already holds.
    /// </summary>
    public string tipName = "";

    void Awake()
    {
        instance = this;
        // Resetting here means no puzzle starts with flags that were saved set in the serialized
        // inspector values.
        InitializePuzzles();
    }


    #region PUZZLES

    /// <summary>
    /// Clears completion, every item flag and every step flag but leaves each tips list as it is;
    /// needs items and steps to be non-null on every puzzle.
    /// </summary>
    public void InitializePuzzles()
    {
        foreach (Puzzle p in puzzles)
        {
            p.isCompleted = false;
            foreach (PuzzleItem item in p.items)
            {
                item.hasSeen = item.hasTaken = item.hasUsed = false;
            }

            foreach (PuzzleStep step in p.steps)
            {
                step.completed = false;
            }
        }
    }
    
    /// <summary>
    /// Forwarded to every puzzle, so an id shared by items in several puzzles marks all of them.
    /// </summary>
    public void OnTakeItem(int id)
    {
        foreach (Puzzle p in puzzles)
        {
            p.OnTakenItemID(id);
        }
    }
    
    public void OnSeenItem(int id)
    {
        foreach (Puzzle p in puzzles)
        {
            p.OnSeenItemID(id);
        }
    }
    
    public void OnUsedItem(int id)
    {
        foreach (Puzzle p in puzzles)
        {
            p.OnUsedItemID(id);
        }
    }

    /// <summary>
    /// Every puzzle of the matching type is marked, not just the first.
    /// </summary>
    public void OnCompletePuzzle(PuzzleType pType)
    {
        foreach (Puzzle p in puzzles)
        {
            if (p.type == pType)
            {
                p.OnCompletePuzzle();
            }
        }
    }
    
    
     
    /// <summary>
    /// step is matched against PuzzleStep.id, not used as an index into the steps list.
    /// </summary>
    public void OnCompleteStep(PuzzleType pType, int step)
    {
        foreach (Puzzle p in puzzles)
        {
            if (p.type == pType)
            {
                p.OnCompleteStep(step);
            }
        }
    }

    #endregion


    #region TIPS
    /// <summary>
    /// Decision order: basic puzzle unfinished gives GetBasicTip; finished with
    /// MuseumBehaviour.turnedOnLights at zero gives the bunker tip; lights on and a chapter playing
    /// gives CheckChapterTip.
    /// </summary>
    public string GetTipKey()
    {
        tipName = "";
        bool isPlayingChapter = TvBehaviour.instance.playingChapter;

        if (puzzles[0].isCompleted)
        {
            if (MuseumBehaviour.instance.turnedOnLights != 0) // ya se ha encendido la luz...???
            {
                 if (isPlayingChapter) // estás jugando un caso?
                 {
                     return CheckChapterTip();
                 }

                 // With the lights on, no chapter playing and the museum not yet entered, bunker
                 // tip 1 is given once and recorded; a second request logs an error and returns
                 // empty.
                 if (!MuseumBehaviour.instance.entered) // ya te has metido..???
                 {
                     if (!bunkerPuzzle.tips.Contains("tips_bunker_1"))
                     {
                         tipName = "tips_bunker_1";
                         bunkerPuzzle.tips.Add(tipName);
                     }
                     else
                     {
                         Debug.LogError("No hay más tips para este caso...");
                         return string.Empty;
                     }
                 }

                 // If the museum has been entered, tipName is still the empty string set at the
                 // top, so no tip is returned.
                 return tipName;
            }
            else // no se han encendido las luces...???
            {
                // This path doesn't record the key in bunkerPuzzle.tips, so the same tip comes
                // back on every request.
                return "tips_bunker_1";
            }
        }
        else // puzzle básico
        {
            return GetBasicTip();
        }
    }

    /// <summary>
    /// Takes the first unfinished step among steps 0 to 3 of puzzles[0], then lets item flags and
    /// earlier tips pick the key; it needs at least four steps and three items in that puzzle.
    /// </summary>
    public string GetBasicTip()
    {
        Puzzle puz = puzzles[0];

        if (!puz.steps[0].completed) // No ha cogido, leído ni comprobado su búsqueda
        {
            // First request while item 0 is unseen gives tip 1 and records it; further requests
            // before item 0 is seen give tip 2.
            if (!puz.items[0].hasSeen && !puz.tips.Contains("tips_firststeps_1"))
            {
                tipName = "tips_firststeps_1";
            }
            else if (!puz.items[0].hasSeen)
            {
                tipName = "tips_firststeps_2";
            }
            else if (puz.items[0].hasSeen && !puz.items[0].hasUsed)
            {
                // Once item 0 is seen, tip 3 repeats until it is used, then tip 4 repeats until
                // step 0 completes.
                tipName = "tips_firststeps_3";
            }
            else if (puz.items[0].hasUsed)
            {
                tipName = "tips_firststeps_4";
            }
        }
        else if (!puz.steps[1].completed) // No ha recogido teléfono
        {
            tipName = "tips_firststeps_5";
        }
        else if (!puz.steps[2].completed) // No ha cogido las pilas
        {
            // For step 2, tips 6 and 7 are each given once in that order; after that item 1 picks
            // tip 8 if not taken, or tip 6 again if taken but unused.
            if (!puz.tips.Contains("tips_firststeps_6"))
            {
                tipName = "tips_firststeps_6";
            }
            else if (!puz.tips.Contains("tips_firststeps_7"))
            {
                tipName = "tips_firststeps_7";
            }
            else if (!puz.items[1].hasTaken)
            {
                tipName = "tips_firststeps_8";
            }
            else if (puz.items[1].hasTaken && !puz.items[1].hasUsed)
            {
                tipName = "tips_firststeps_6";
            }

        }
        else if (!puz.steps[3].completed) // No se sabe que encendiendo el cuadro puedes mirar el bunker
        {
            // Step 3 follows item 2: tip 9 until taken, 10 until used, then 11.
            if (!puz.items[2].hasTaken)
            {
                tipName = "tips_firststeps_9";
            }
            else if (!puz.items[2].hasUsed)
            {
                tipName = "tips_firststeps_10";
            }
            else
            {
                tipName = "tips_firststeps_11";
            }
        }

        // Recording every non-empty result, repeats included, is what moves the Contains checks
        // above past one-off tips.
        if (!string.IsNullOrEmpty(tipName))
        {
            puz.tips.Add(tipName);
        }

        // With all four steps complete, no branch sets tipName, so the value it held on entry is
        // returned, empty when reached through GetTipKey.
        return tipName;
    }

    /// <summary>
    /// Finds the puzzle whose chapterID equals the TV's current chapterID, and its type selects a
    /// decision tree. Items are read by fixed position in the serialized list, so reordering them
    /// changes which flags each branch tests.
    /// </summary>
    public string CheckChapterTip()
    {
        Puzzle puz = puzzles.Find(p => p.chapterID == TvBehaviour.instance.currentChapter.chapterID);

        switch (puz.type)
        {
            case PuzzleType.Skeleton:
            {
                // Until one of items 0 to 2 is used, tips 1, 2 and 3 are given in turn, then tip 3
                // on every request.
                bool hasUsedAnyItem = puz.items[0].hasUsed || puz.items[1].hasUsed || puz.items[2].hasUsed;

                if (!hasUsedAnyItem)
                {
                    if (!puz.tips.Contains("tips_skeleton_1"))
                    {
                        tipName = "tips_skeleton_1";
                    }
                    else if (!puz.tips.Contains("tips_skeleton_2"))
                    {
                        tipName = "tips_skeleton_2";
                    }
                    else
                    {
                        tipName = "tips_skeleton_3";
                    }
                }
                else
                {
                    // Once an item is used, one unseen item is drawn at random to pick the tip, so
                    // consecutive requests can differ.
                    List<PuzzleItem> pItems =
                        puz.items.FindAll(pItem => !pItem.hasSeen); // items de este puzzle no vistos aún

                    if (pItems.Count > 0)
                    {
                        PuzzleItem pItem = pItems[Random.Range(0, pItems.Count)];

                        if (pItem.id == 10)
                        {
                            tipName = "tips_skeleton_6";
                        }
                        else if (pItem.id == 11)
                        {
                            // Tip 4 until it has been given, and again once item 3 has been
                            // seen; otherwise 4.1 once.
                            if (!puz.tips.Contains("tips_skeleton_4") || puz.items[3].hasSeen)
                            {
                                tipName = "tips_skeleton_4";
                                // Leaves the switch early; execution still reaches the shared step
                                // below that records the key.
                                break;
                            }
                            else if (!puz.tips.Contains("tips_skeleton_4.1"))
                            {
                                tipName = "tips_skeleton_4.1";
                            }
                        }
                        else if (pItem.id == 12)
                        {
                            tipName = "tips_skeleton_3";
                        }
                    }
                    else if (!puz.steps[0].completed)
                    {
                        tipName = "tips_skeleton_3";
                    }
                    else if (!puz.steps[1].completed)
                    {
                        tipName = "tips_skeleton_7";
                    }
                    else if (!puz.steps[2].completed)
                    {
                        tipName = "tips_skeleton_8";
                    }
                }
            }
                break;

            case PuzzleType.Doll:
            {
                // Tip 1 repeats while item 5 is unused; then tips 2 and 3 are each given once
                // depending on whether item 0 has been used.
                if (!puz.items[5].hasUsed)
                {
                    tipName = "tips_doll_1";
                }
                else if (!puz.items[0].hasUsed && !puz.tips.Contains("tips_doll_2"))
                {
                    tipName = "tips_doll_2";
                }
                else if (puz.items[0].hasUsed && !puz.tips.Contains("tips_doll_3"))
                {
                    tipName = "tips_doll_3";
                }
                else
                {
                    // Item 1000 is never a candidate for the random draw.
                    List<PuzzleItem> pItems =
                        puz.items.FindAll(pItem =>
                            !pItem.hasSeen && pItem.id != 1000); // items no vistos + back side (no va)

                    if (pItems.Count > 0)
                    {
                        PuzzleItem pItem = pItems[Random.Range(0, pItems.Count)];

                        if (pItem.id == 502)
                        {
                            tipName = "tips_doll_5";
                        }
                        else if (pItem.id == 501)
                        {
                            tipName = "tips_doll_4";
                        }
                        else if (pItem.id == 500)
                        {
                            tipName = "tips_doll_6";
                        }
                    }
                    else if (!puz.items[4].hasSeen)
                    {
                        tipName = "tips_doll_3";
                    }
                    else if (!puz.items[4].hasUsed)
                    {
                        tipName = "tips_doll_7";
                    }
                    else if (!puz.isCompleted)
                    {
                        tipName = "tips_doll_8";
                    }
                }
            }
                break;

            case PuzzleType.GumsGun:
            {
                // Same shape as Doll, but "tips_doll_2" is given on every request while item 0 is
                // unused, with no once-only check.
                if (!puz.items[5].hasUsed)
                {
                    tipName = "tips_gumsgun_1";
                }
                else if (!puz.items[0].hasUsed)
                {
                    tipName = "tips_doll_2";
                }
                else if (puz.items[0].hasUsed && !puz.tips.Contains("tips_gumsgun_2"))
                {
                    tipName = "tips_gumsgun_2";
                }
                else
                {
                    List<PuzzleItem> pItems =
                        puz.items.FindAll(pItem => !pItem.hasSeen); // items no vistos

                    if (pItems.Count > 0)
                    {
                        PuzzleItem pItem = pItems[Random.Range(0, pItems.Count)];

                        // Item 666 gives tip 3 if item 5 has been seen and tip 3.1 otherwise.
                        if (pItem.id == 666 && puz.items[5].hasSeen)
                        {
                            tipName = "tips_gumsgun_3";
                        }
                        else if (pItem.id == 666 && !puz.items[5].hasSeen)
                        {
                            tipName = "tips_gumsgun_3.1";
                        }
                        else if (pItem.id == 444)
                        {
                            tipName = "tips_gumsgun_5";
                        }
                        else if (pItem.id == 777)
                        {
                            tipName = "tips_gumsgun_4";
                        }
                    }
                    else if (!puz.items[4].hasSeen)
                    {
                        tipName = "tips_gumsgun_2";
                    }
                    else if (!puz.items[4].hasUsed)
                    {
                        tipName = "tips_gumsgun_6";
                    }
                }
            }
                break;

            case PuzzleType.AimGame:
            {
                // Tips 2 to 5 each appear at most once, gated by the flags of items 0 and 1; after
                // them, tip 6 repeats until step 0 completes.
                if (!puz.items[0].hasUsed && !puz.tips.Contains("tips_minigame_2"))
                {
                    tipName = "tips_minigame_2";
                }
                else if (!puz.items[0].hasSeen && !puz.tips.Contains("tips_minigame_3"))
                {
                    tipName = "tips_minigame_3";
                }
                else
                {
                    if ((!puz.items[1].hasSeen || !puz.items[1].hasUsed) && !puz.tips.Contains("tips_minigame_4"))
                    {
                        tipName = "tips_minigame_4";
                    }
                    else if ((!puz.items[0].hasUsed || !puz.items[1].hasUsed) && !puz.tips.Contains("tips_minigame_5"))
                    {
                        tipName = "tips_minigame_5";
                    }
                    else if (!puz.steps[0].completed)
                    {
                        tipName = "tips_minigame_6";
                    }
                }
            }
                break;

            case PuzzleType.Labyrinth:
            {
                // Order: item 4 unused gives tip 0, item 5 unused gives "tips_doll_2", then
                // labyrinth tip 1 is given once before the random draw.
                if (!puz.items[4].hasUsed)
                {
                    tipName = "tips_labyrinth_0";
                }
                else if (!puz.items[5].hasUsed)
                {
                    tipName = "tips_doll_2";
                }
                else if (puz.items[4].hasUsed && !puz.tips.Contains("tips_labyrinth_1"))
                {
                    tipName = "tips_labyrinth_1";
                }
                else
                {
                    List<PuzzleItem> pItems =
                        puz.items.FindAll(pItem => !pItem.hasSeen); // items no vistos

                    if (pItems.Count > 0)
                    {
                        PuzzleItem pItem = pItems[Random.Range(0, pItems.Count)];

                        if (pItem.id == 4001)
                        {
                            tipName = "tips_labyrinth_2";
                        }
                        else if (pItem.id == 4002)
                        {
                            tipName = "tips_labyrinth_3";
                        }
                        else if (pItem.id == 4000)
                        {
                            tipName = "tips_labyrinth_4";
                        }
                    }
                    else if (!puz.items[4].hasSeen)
                    {
                        tipName = "tips_labyrinth_1";
                    }
                    else if (!puz.items[4].hasUsed)
                    {
                        tipName = "tips_labyrinth_5";
                    }
                }
            }
                break;

            case PuzzleType.Cemetery:
            {
                // The opening tip 0 is given once, only while none of items 0 to 2 has been seen.
                if (!puz.tips.Contains("tips_cemetery_0") && !puz.items[0].hasSeen && !puz.items[1].hasSeen &&
                    !puz.items[2].hasSeen)
                {
                    tipName = "tips_cemetery_0";
                }
                else
                {
                    // One unseen item is drawn, but the three checks below are not exclusive: a
                    // later one may run when an earlier one set nothing, or replace its key.
                    List<PuzzleItem> pItems = puz.items.FindAll(pItem => !pItem.hasSeen);

                    if (pItems.Count > 0)
                    {
                        PuzzleItem pItem = pItems[Random.Range(0, pItems.Count)];

                        // Item 4101 steps through tips 1, 2 and 3, once each.
                        if (pItem.id == 4101)
                        {
                            if (!puz.tips.Contains("tips_cemetery_1"))
                            {
                                tipName = "tips_cemetery_1";
                            }
                            else if (!puz.tips.Contains("tips_cemetery_2"))
                            {
                                tipName = "tips_cemetery_2";
                            }
                            else if (!puz.tips.Contains("tips_cemetery_3"))
                            {
                                tipName = "tips_cemetery_3";
                            }
                        }

                        // If the draw set nothing yet and 4102 is still unseen, tip 4 is tried as
                        // a fallback even when 4102 wasn't drawn.
                        if (pItem.id == 4102 || (pItems.Exists(i => i.id == 4102) && string.IsNullOrEmpty(tipName)))
                        {
                            if (!puz.tips.Contains("tips_cemetery_4"))
                            {
                                tipName = "tips_cemetery_4";
                            }
                        }

                        // Example: 4103 drawn, 4102 unseen, tips 4 and 5 never given; the block
                        // above sets tip 4, this one replaces it with tip 5, and only tip 5 is
                        // recorded.
                        if (pItem.id == 4103 || (pItems.Exists(i => i.id == 4103) && string.IsNullOrEmpty(tipName)))
                        {
                            if (!puz.tips.Contains("tips_cemetery_5"))
                            {
                                tipName = "tips_cemetery_5";
                            }
                            else if (!puz.tips.Contains("tips_cemetery_6"))
                            {
                                tipName = "tips_cemetery_6";
                            }
                            else if (!puz.tips.Contains("tips_cemetery_7"))
                            {
                                tipName = "tips_cemetery_7";
                            }
                        }
                        
                        // When every candidate tip for the unseen items was already given, tip 0
                        // is returned again.
                        if (string.IsNullOrEmpty(tipName))
                        {
                            tipName = "tips_cemetery_0";
                        }
                    }
                    else
                    {
                        // With every item seen, tip 8 is returned on each request.
                        tipName = "tips_cemetery_8";
                    }
                }
            }
                break;
        }

        // Shared by all cases: a type with no case, or a branch that set nothing, leaves tipName
        // as it was on entry.
        if (!string.IsNullOrEmpty(tipName))
        {
            puz.tips.Add(tipName);
            return tipName;
        }

        return string.Empty;
    }

    #endregion
}
