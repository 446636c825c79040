/*
 * Pairs a car object with an integer chance, serialized for the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class CarChance
{
	public GameObject car;
	public int chance;
}
