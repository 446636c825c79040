/*
 * Serializable car quest. AI increments num when a car tagged like car reaches a final node, and
 * it sets finished and updates myText at goalNum.
 */
using System;
using UnityEngine;

[Serializable]
public class CarQuest
{
	public int id;
	public bool finished;
	public GameObject car;
	public int num;
	public int goalNum;
	public TextMesh[] myText;
}
