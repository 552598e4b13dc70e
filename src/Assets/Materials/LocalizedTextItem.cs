/*
 * A serializable pairing of a text string with the Language it is written in.
 */
using UnityEngine;

[System.Serializable]
public class LocalizedTextItem
{
    public string text;
    public Language language;
}
