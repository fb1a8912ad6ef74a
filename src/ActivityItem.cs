/*
 * Holds the data for one activity feed entry, marked serializable: an icon, a label with optional
 * format arguments, a like flag, character colour settings, and a card id that stays null unless a
 * caller sets it after construction.
 */
using System;
using UnityEngine;

[Serializable, SerializeAll]
public class ActivityItem
{
    public string icon;
    public string label;
    public bool characterColor;
    public Character.Type characterType;
    public bool like;
    public string cardId = null;
    public object[] labelArgs;

    /// <summary>
    /// Leaves every field at its default.
    /// </summary>
    public ActivityItem()
    {

    }

    public ActivityItem(string icon, string label, bool like, bool characterColor, Character.Type characterType, params object[] labelArgs)
    {
        this.icon = icon;
        this.label = label;
        this.like = like;
        this.characterColor = characterColor;
        this.characterType = characterType;
        this.labelArgs = labelArgs;
    }
}
