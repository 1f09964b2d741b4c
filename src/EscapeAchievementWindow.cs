/*
 * Crosses out each mode label whose achievement unit is completed, pairing the labels with
 * data.units by position.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EscapeAchievementWindow : MonoBehaviour
{
    public List<TextMeshProUGUI> modes;

    public void Configure(AchievementGroup data)
    {
        int index = 0;

        foreach (TextMeshProUGUI text in modes)
        {
            // data.units needs at least as many entries as modes, or this index goes out of range.
            if (data.units[index].completed)
            {
                text.fontStyle = FontStyles.Strikethrough;
            }
            else
            {
                text.fontStyle = FontStyles.Normal;
            }
            index++;
        }
    }
}
