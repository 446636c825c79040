/*
 * Spawns pooled cars at this object's transform once Controller.action becomes true. After
 * startWait seconds it repeats waves of carsCount attempts spaced spawnWait apart, followed by a
 * waveWait pause, forever. Attempts are skipped while something occupies its trigger. Each car
 * gets this spawner's layer and allowed turns, is initialised, then receives randomised anger
 * thresholds and the chillOut flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CarSpawner : MonoBehaviour {
	public int startWait;
	public int carsCount;
	public float spawnWait;
	public int waveWait;
	public Controller controller;
	public bool collide = false;
	public int myLayer;
	public int anger;
	public int alertShow;
	public int angerRandomRange;
	public bool chillOut;
	public bool left, forward, right;
	bool started;
	public CarChance[] cars;


	void Start () {
		started = false;
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<Controller> ();
		// The values 0, 1 and 2 are used as AI.decision values, which index a waypoint's
		// possibleNodes.
		if(left)
			bools.Add (0);
		if(forward)
			bools.Add (1);
		if(right)
			bools.Add (2);

		Renderer[] renders = GetComponentsInChildren<Renderer> ();
		foreach (Renderer r in renders) {
			r.enabled = false;
		}
	}

	void Update () {
		if (!started && controller.action) {
			started = true;
			StartCoroutine (SpawnCars ());
		}
	}
		
	void OnTriggerEnter () {
		collide = true;
	}

	void OnTriggerStay () {
		collide = true;
	}

	void OnTriggerExit () {
		collide = false;
	}

	/// <summary>
	/// Each car type's index is added chance times; for example, chances of 3 and 1 give [0,0,0,1],
	/// so the first type is chosen 75% of the time. The prefab's name is used as the pool key.
	/// </summary>
	private string PickCar () {
		List<int> weighted = new List<int>();
		for (int i = 0; i < cars.Length; i++) {
		    for (int j = 0; j < cars[i].chance; j++) {
		            weighted.Add(i);
		    }
		}

		int index = Random.Range(0, weighted.Count);
		int curType = weighted[index];
		return cars[curType].car.name;
	}

	public List<int> bools;
	IEnumerator SpawnCars ()
	{
		yield return new WaitForSeconds (startWait);
		while(true)
		{
			for (int i = 0; i < carsCount; i++)
			{
				if (collide) {
				}
				else {
					string carName = PickCar();
					GameObject car = ObjectPool.instance.GetObjectForType(carName, false);
					car.transform.position = transform.position;
					car.transform.rotation = transform.rotation;
					AI cai = car.GetComponent<AI>();
					car.layer = myLayer;

					car.transform.GetChild (1).gameObject.GetComponent<BoxTrigger> ().myMask = 1 << myLayer;
					car.transform.GetChild (1).gameObject.layer = myLayer;
					// Must be set before Init, because Init picks the turn from this list.
					cai.decisionList = bools.ToArray ();
					cai.Init();
					// The int Random.Range excludes the maximum, so with anger 10 and a range of
					// 3, angr is between 7 and 12. With angr 10 and alertShow 4, ignoreLevel is 20
					// and alertLevel is 12. Since anger rises by 60 per second, that is about a
					// third of a second of waiting.
					int angr = anger + Random.Range (-angerRandomRange, angerRandomRange);
					int alert = angr -  alertShow;
					cai.ignoreLevel = angr * 2;
					cai.alertLevel = alert * 2;
					cai.dontcare = chillOut;
				}
				yield return new WaitForSeconds (spawnWait);
			}
			yield return new WaitForSeconds (waveWait);
		}
	}
}
