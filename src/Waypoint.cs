/*
 * One node of a route: the nodes that may follow it and flags marking its role.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	public GameObject[] possibleNodes;
	public bool destroy;
	public bool final;
	public bool trafficNode;
	public bool redLight;
	public bool decision;
}
