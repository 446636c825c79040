/*
 * Drives a pooled car along a graph of Waypoint nodes. Each physics step it steers toward curNode,
 * and when it is within 2 units it picks the next node. Init must run after CarSpawner sets
 * decisionList and before it sets the anger thresholds, because Init resets the flags, finds the
 * nearest node and picks a turn. BoxTrigger writes frontBusy from outside; while that flag is set,
 * the car coasts, slows and grows angry instead of steering. Reaching a final node scores once and
 * advances matching CarQuest entries, and Crash hands the car to physics and calls
 * Controller.GameOver.
 */
using UnityEngine;

public class AI : MonoBehaviour {

	public AudioClip clp;
	public AudioClip[] crashSounds;
	public AudioClip fireClip;
	bool beeped;

	public float speed;
	public float maxSpeed;
	public float acceleration;
	/// <summary>
	/// Subtracted from speed every physics step while the path ahead is blocked.
	/// </summary>
	public float carSlowdown = 0.0f;
	/// <summary>
	/// Subtracted from speed every physics step while the car waits at a red light.
	/// </summary>
	public float lightSlowdown = 0.0f;

	public GameObject[] possibleNodes;
	public GameObject curNode;
	public bool dontcare = false;
	public GameObject preNode;
	private GameObject newNode;

	public Rigidbody body; 
	public BoxCollider box; 
	public float damping;


	public bool crashed;
	public Waypoint wp;

	//CollisionDetection
	public bool frontBusy = false; 
	private GameObject cube; 
	private Vector3 v1, v2, p1, p2;  
	public GameObject pook, complexTrigger; 
	private GameObject trigger;
	private GameObject sphere;

	public bool hasPoint;
	public bool hasSpecialPoint;
	public Controller controller;
	public float checkDistance;


	/// <summary>
	/// Anger grows by 60 per second while the car is blocked or waiting. Passing alertLevel shows
	/// the sphere and beeps once; passing ignoreLevel makes the car leave a red light.
	/// </summary>
	public float anger = 0f;
	public float alertLevel = 0f;
	public float ignoreLevel = 0f;

	/// <summary>
	/// Index into the waypoint's possibleNodes, used at decision nodes; 0 lights the left indicator
	/// and 2 the right one.
	/// </summary>
	public int decision;
	private GameObject[] triggers;


	public GameObject leftTurn, rightTurn;



	public int[] decisionList;
	public void Awake () {
		body = GetComponent<Rigidbody> ();
		crashed = false;
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<Controller> ();
		// Child order matters here: 1 is the front sensor, 2 the alert sphere, and 3 and 4 the
		// indicators.
		trigger = transform.GetChild (1).gameObject;
		trigger.GetComponent<BoxTrigger> ().SetParentScript (this);
		sphere = transform.GetChild (2).gameObject;
		leftTurn = transform.GetChild (3).gameObject;
		rightTurn = transform.GetChild (4).gameObject;
	}

	private bool playerClicked;
	private bool switchValue;
	public void Init(){
		playerClicked = false;
		beeped = false;
		frontBusy = false;
		speed = maxSpeed;
		trigger.SetActive (true);
		leftTurn.SetActive (false);
		rightTurn.SetActive (false);
		sphere.SetActive(false);
		curNode = FindStartNode ();
		wp = curNode.GetComponent<Waypoint>();
		// Random.Range with int arguments excludes the maximum, so any entry of decisionList can
		// be chosen; the list must not be empty.
		decision = decisionList [Random.Range (0, decisionList.Length)];
		hasPoint = true;
		hasSpecialPoint = true;
		anger = 0;
		if (decision == 0)
			leftTurn.SetActive (true);
		else if (decision == 2)
			rightTurn.SetActive (true);

		// Copies the car's layer and tag onto the crash collider so that the layer assigned by the
		// spawner also applies to crash detection.
		CarCollider t = GetComponentInChildren<CarCollider> ();
		t.gameObject.layer = gameObject.layer;
		t.gameObject.tag = gameObject.tag;
	}


	//AI or car crashed by another car (possibly player)
	public void Crash(){
		crashed = true;
		body.isKinematic = false;
		body.useGravity = true;
		// The push scales with speed; for example, a speed of 10 gives a force of 1200 along
		// forward.
		body.AddForce (transform.forward * speed * 120f);
		// Adds a child trigger tagged "Car" that is sized like the car's box, so the wreck still
		// presents a Car-tagged volume.
		GameObject g = new GameObject ();
		BoxCollider c = g.AddComponent<BoxCollider> ();
		g.name = "IntersectionTrigger";
		g.tag = "Car";
		g.transform.parent = transform;
		g.transform.localPosition = Vector3.zero;
		g.transform.localScale = Vector3.one;
		g.transform.localRotation = Quaternion.identity;
		c.isTrigger = true;
		c.center = box.center;
		c.size = box.size;

		GameObject smoke = Instantiate (controller.smoke, transform.position, Quaternion.identity);
		smoke.transform.parent = transform;
		GetComponent<AudioSource> ().clip = crashSounds [Random.Range (0, crashSounds.Length)];
		GetComponent<AudioSource> ().Play ();

		sphere.SetActive (false);

		AudioManager am = GameObject.FindGameObjectWithTag ("AudioManager").GetComponent<AudioManager> ();
		am.efxSource.clip = fireClip;
		am.efxSource.loop = true;
		am.efxSource.Play ();
		controller.GameOver ();
	}

	void OnDisable(){
		if (trigger != null)
			trigger.SetActive (false);
	}

	void OnMouseDown(){
		playerClicked = true;
	}


	void FixedUpdate () {
		// Once the car has been clicked, frontBusy is cleared every step, so the car ignores what
		// is ahead; after game over its sensor is also switched off.
		if (playerClicked) {
			frontBusy = false;
			if (controller.gameOver)
				trigger.SetActive (false);
		}
		if (!crashed && !frontBusy) {
			// The target is flattened to the car's own height so that the turn stays level.
			Vector3 node = new Vector3 (curNode.transform.position.x, transform.position.y, curNode.transform.position.z);

			speed += acceleration;

			speed = Mathf.Min (maxSpeed, speed);
			Quaternion target = Quaternion.LookRotation (node - transform.position);
			// The turn fraction grows with speed: at speed 10 and a deltaTime of 0.02, the car
			// turns 4% of the way toward the target each step.
			target = Quaternion.Slerp (transform.rotation, target, Time.deltaTime * 2 * speed / 10);
			body.MoveRotation (target);
			if (Vector3.Distance (curNode.transform.position, transform.position) > 2.0f) {
				body.MovePosition (transform.position + transform.forward * speed * Time.deltaTime);
			} else {
				if (wp.destroy) {
					ObjectPool.instance.PoolObject (gameObject);
					return;
				}
				if (wp.final) {
						// hasPoint makes a car score only once per trip, and it turns the
						// indicators off.
						if (hasPoint) {
							hasPoint = false;
							leftTurn.SetActive (false);
							rightTurn.SetActive (false);
							controller.AddScore (1);
						}
					// Quests are matched by the tag of the quest's car. Progress is shown as, for
					// example, "2/5", until num reaches goalNum, which shows "OK!" and sets the
					// flag for that id; any id other than 1 or 2 sets completed3.
					if (hasSpecialPoint && !controller.gameOver) {
						foreach (CarQuest cq in controller.carQuests) {
							if (cq.car.tag == gameObject.tag) {
								cq.num++;
								hasSpecialPoint = false;
								if (!cq.finished) {
									if (cq.num >= cq.goalNum) {
										cq.finished = true;
										foreach (TextMesh tm in cq.myText) {
											tm.text = "OK!";
										}
										if (cq.id == 1)
											controller.completed1 = true;
										else if (cq.id == 2)
											controller.completed2 = true;
										else
											controller.completed3 = true;
									} 
									else {
										foreach (TextMesh tm in cq.myText) {
												tm.text = cq.num.ToString () + "/" + cq.goalNum;
										}
									}
								}
							}
						}
					}
				}
				// The red-light check runs at traffic nodes, or at any node for a car that has not
				// been clicked. A clicked car moves straight on at ordinary nodes.
				if (wp.trafficNode || !playerClicked) {
					if (wp.redLight) {
						anger += 60 * Time.deltaTime;
						if (!dontcare && anger > alertLevel) {
							sphere.SetActive (true);
							if (!beeped) {
								beeped = true;
								GetComponent<AudioSource> ().clip = clp;
								GetComponent<AudioSource> ().Play ();
							}
						}
						// Once anger passes ignoreLevel, the car takes its next node despite the
						// red light.
						if (!dontcare && anger > ignoreLevel) {
							if (wp.decision)
								curNode = FindNewNode (decision, "First");
							else
								curNode = FindNewNode (0, "Zero");
							wp = curNode.GetComponent<Waypoint> ();
							newNode = null;
						}
						speed -= lightSlowdown;
						speed = Mathf.Max (0, speed);
					} else {
						speed += acceleration;
						speed = Mathf.Min (maxSpeed, speed);
						if (wp.decision)
							curNode = FindNewNode (decision, "Second");
						else
							curNode = FindNewNode (0, "Zero");
						wp = curNode.GetComponent<Waypoint> ();
						newNode = null;
					}
				} else {
					if (wp.decision)
						curNode = FindNewNode (decision, "Third");
					else
						curNode = FindNewNode (0, "Zero");
					wp = curNode.GetComponent<Waypoint> ();
					newNode = null;
				}
			}

			if (curNode == null) {
	
				return;
			}

		} 
		else if(!crashed) {
			if (wp.destroy) {
				ObjectPool.instance.PoolObject (gameObject);
				return;
			}

			anger += 60 * Time.deltaTime;
			if (!dontcare && anger > alertLevel && !sphere.isStatic) {
				sphere.SetActive (true);
			}
			// The blocked car keeps rolling forward while its speed decays by carSlowdown each
			// step until it reaches 0.
			body.MovePosition (transform.position + transform.forward * speed * Time.deltaTime);
			speed -= carSlowdown;
			speed = Mathf.Max (0, speed);
		}

	}

	/// <summary>
	/// Takes the entry at index in the current waypoint's possibleNodes, or a random entry if that
	/// one is null. The result is cached in newNode, so callers reset newNode to null after each
	/// use.
	/// </summary>
	public GameObject FindNewNode(int index, string caller){
		possibleNodes = curNode.GetComponent<Waypoint> ().possibleNodes;
		while (newNode == null) {
			if (index < 10) {
				newNode = possibleNodes [index];
				if (newNode == null) {
					int n = Random.Range (0, possibleNodes.Length);						
					newNode = possibleNodes [n];
				}
			}
		}
		preNode = curNode;
		return newNode;
	}

	public GameObject FindStartNode ()
	{
		// Returns the car itself if no object is tagged "Node"; otherwise it returns the nearest
		// one, compared by squared distance.
		GameObject closest = this.gameObject;
		GameObject[] allNodes = GameObject.FindGameObjectsWithTag ("Node");
		float curDist = Mathf.Infinity;
		Vector3 position = transform.position;
		foreach (GameObject go in allNodes) {
			Vector3 diff = go.transform.position - position;
			float curDistance = diff.sqrMagnitude;
			if (curDistance < curDist) {
				closest = go;
				curDist = curDistance;
			}
		}
		return closest;
	}
}
