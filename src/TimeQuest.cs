/*
 * Serializable quest record holding an id, active and finished flags, and a seconds value.
 */
using System;

[Serializable]
public class TimeQuest
{
	public int id;
	public bool active;
	public bool finished;
	public float seconds;
}
