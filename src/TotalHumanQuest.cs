/*
 * Serializable quest record holding an id, active and finished flags, and a count num.
 */
using System;

[Serializable]
public class TotalHumanQuest
{
	public int id;
	public bool active;
	public bool finished;
	public int num;
}
