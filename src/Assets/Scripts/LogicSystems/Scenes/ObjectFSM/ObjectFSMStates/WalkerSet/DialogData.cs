/*
 * An asset holding one conversation: ordered lines, each with a text key and a flag for player or
 * NPC, plus how the conversation ends.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class DialogData : ScriptableObject
{
	public enum DialogEndingType
	{
		NPCLeavePlayerSad,
		PlayerLeaveNPCSad,
		PlayerLeaveNPCHappy,
		BothLeave
	}

	[System.Serializable]
	public class Line
	{
		public bool playerSpeaks;
		public string key;
	}

	public List<Line> lines;
	public DialogEndingType endingType;
}
