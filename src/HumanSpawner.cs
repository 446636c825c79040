/*
 * Spawns pooled people at this spawner's position in waves once the controller's action flag is
 * set, and stops when the game ends. Each slot in a wave picks a person type by weighted chance
 * and sets its anger and alert levels. The slot is skipped while any collider sits in the spawn
 * trigger, but its wait still runs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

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

    /// <summary>
    /// Hides every renderer under the spawner, so the marker object stays invisible in play.
    /// </summary>
    void Start () {
        started = false;
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
        Renderer[] renders = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renders) {
            r.enabled = false;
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
        // The block clears only when the count drops to zero. With two colliders inside, one
        // leaving leaves the count at 1, so spawning stays blocked.
        collide = --inside > 0;
    }

    void Update () {
        if (!started && controller.action) {
            started = true;
            StartCoroutine(SpawnPeople());
        }
    }

    /// <summary>
    /// Builds a list with each index repeated chance times. Chances 3 and 1 give [0,0,0,1], so the
    /// first type is picked 3 times in 4. At least one positive chance is needed, otherwise
    /// indexing the empty list throws. The returned prefab name is the key for the object pool.
    /// </summary>
    string PickHuman () {
        List<int> weighted = new List<int>();
        for (int i = 0; i < people.Length; i++) {
            for (int j = 0; j < people[i].chance; j++) {
                weighted.Add(i);
            }
        }
        int index = weighted[Random.Range(0, weighted.Count)];
        return people[index].car.name;
    }

    IEnumerator SpawnPeople () {
        yield return new WaitForSeconds(startWait);
        while (!controller.gameOver) {
            for (int i = 0; i < carsCount; i++) {
                if (collide || controller.gameOver) {
                } else {
                    string humanName = PickHuman();
                    GameObject human = ObjectPool.instance.GetObjectForType(humanName, false);
                    human.transform.position = transform.position;
                    human.transform.rotation = transform.rotation;
                    human.GetComponent<PeopleAI>().Init();
                    // The integer Random.Range excludes its maximum, so anger 10 with range 3
                    // gives 7 to 12. With angr 10 and alertShow 4, alert is 6, and the stored
                    // levels are doubled to 12 and 20.
                    int angr = anger + Random.Range(-angerRandomRange, angerRandomRange);
                    int alert = angr - alertShow;
                    human.GetComponent<PeopleAI>().alertLevel = alert * 2;
                    human.GetComponent<PeopleAI>().angerLevel = angr * 2;
                    human.GetComponent<PeopleAI>().dontcare = chillOut;
                }
                yield return new WaitForSeconds(spawnWait);
            } 
            yield return new WaitForSeconds(waveWait);
        }
	}
}
