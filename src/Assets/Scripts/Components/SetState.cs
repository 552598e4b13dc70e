/*
 * At Start, switches each listed ObjectFSM to the state whose type is named by stateName, resolved
 * through Type.GetType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SetState : MonoBehaviour
{
	public List<ObjectFSM> fsm;
	public string stateName;
	void Start ()
	{
	    foreach (var o in fsm)
	    {
            o.SetStateByType (Type.GetType (stateName));
	    }
		
	}
}
