/*
 * Serializable counterpart of CarQuest keyed by a human object, with id, progress num, goalNum and
 * TextMesh labels.
 */
using System;
using UnityEngine;

[Serializable]
public class HumanQuest
{
	public int id;
	public bool finished;
	public GameObject human;
	public int num;
	public int goalNum;
	public TextMesh[] myText;
}
