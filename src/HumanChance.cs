/*
 * Pairs a person object with an integer chance; its object field is named car.
 */
using System;
using UnityEngine;

[Serializable]
public class HumanChance
{
	public GameObject car;
	public int chance;
}
