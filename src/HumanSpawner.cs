using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Spawns pedestrians from the pool in waves once the level starts. A spawn is skipped while its
/// trigger is occupied.
/// </summary>
public class HumanSpawner : MonoBehaviour {

    GameObject[] spawns;
    public int startWait;
    public int carsCount;
    public float spawnWait;
    public int waveWait;
    public int anger;
    public int alertShow;
    public int angerRandomRange;
    public bool chillOut;
    public HumanChance[] people;
    public Controller controller;

    bool collide;
    int inside;
    bool started;

    void Start () {
        started = false;
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
        Renderer[] hehes = GetComponentsInChildren<Renderer>();
        foreach (Renderer e in hehes) {
            e.enabled = false;
        }
    }

    /// <summary>
    /// Any collider entering blocks spawning until the last collider inside has left.
    /// </summary>
    void OnTriggerEnter () {
        inside++;
        collide = true;
    }

    void OnTriggerExit () {
        collide = --inside > 0;
    }

    void Update () {
        // Spawning waits for the controller's action flag and starts only once.
        if (!started && controller.action) {
            started = true;
            StartCoroutine(SpawnCars());
        }
    }

    /// <summary>
    /// Weighted pick: each entry appears chance times, so chances 3 and 1 give a 75%/25% split. If
    /// all chances are 0 the list is empty and indexing throws.
    /// </summary>
    string PickCar () {
        List<int> arr = new List<int>();
        for (int i = 0; i < people.Length; i++) {
            for (int j = 0; j < people[i].chance; j++) {
                arr.Add(i);
            }
        }
        int ind = arr[Random.Range(0, arr.Count)];
        string tempCar = people[ind].car.name;
        if (tempCar != null) {
            return tempCar;
        }
        return null;
    }

    IEnumerator SpawnCars () {
        yield return new WaitForSeconds(startWait);
        while (!controller.gameOver) {
            for (int i = 0; i < carsCount; i++) {
                Vector3 tempPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                // A skipped spawn still waits spawnWait, so a wave takes the same time either way.
                if (collide || controller.gameOver) {
                } else {
                    string hum = PickCar();
                    GameObject myCar = ObjectPool.instance.GetObjectForType(hum, false);
                    myCar.transform.position = transform.position;
                    myCar.transform.rotation = transform.rotation;
                    myCar.GetComponent<PeopleAI>().Init();
                    // The integer Range excludes its upper bound, so anger 10 with range 3 gives 7
                    // to 12. For angr 10 and alertShow 4, alertLevel is 12 and angerLevel is 20.
                    int angr = anger + Random.Range(-angerRandomRange, angerRandomRange);
                    int asd = angr - alertShow;
                    myCar.GetComponent<PeopleAI>().alertLevel = asd * 2;
                    myCar.GetComponent<PeopleAI>().angerLevel = angr * 2;
                    myCar.GetComponent<PeopleAI>().dontcare = chillOut;
                }
                yield return new WaitForSeconds(spawnWait);
            } 
            yield return new WaitForSeconds(waveWait);
        }
	}
}
