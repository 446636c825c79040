/*
 * Drives one pedestrian along a graph of waypoint objects: Init places it on the nearest
 * Node-tagged waypoint, and each Update turns it toward the current node, moves it forward, and on
 * arrival asks FindNewNode for a random neighbour. Waypoint flags decide what happens at a node:
 * returning the object to the pool, scoring for the controller and its human quests, or waiting at
 * a red light while anger builds. The public frontBusy flag makes it brake and grow angry instead
 * of accelerating. Crash hands the body to physics and plays a death animation and sound, after
 * which Update does nothing. Speed also feeds the Animator, which picks idle variations while the
 * person stands.
 */
using UnityEngine;

public class PeopleAI : MonoBehaviour
{
    /// <summary>
    /// One of these is picked at random the first time a green light lets this person cross; an
    /// empty array makes the pick index out of range.
    /// </summary>
    public AudioClip[] clpOk;
    /// <summary>
    /// Death sounds; Crash picks one at random, so the array needs at least one clip.
    /// </summary>
    public AudioClip[] clpDth;
    /// <summary>
    /// Limits the green-light sound to once per Init.
    /// </summary>
    bool beeped;
    public float speed;
    public GameObject ragdoll;
    public string Action = "idle";
    public string Walk = "walk";
    public string Run = "run";
    public float maxSpeed;
    public float acceleration;
    public float slowdown;
    /// <summary>
    /// Overwritten by FindNewNode with the current waypoint's own list each time it runs.
    /// </summary>
    public GameObject[] possibleNodes;
    /// <summary>
    /// Node being walked to; it must be set before Update runs, which Init does.
    /// </summary>
    public GameObject curNode;
    /// <summary>
    /// Node walked from, which dontBackTrack avoids when picking the next node.
    /// </summary>
    public GameObject preNode;
    /// <summary>
    /// Result holder for FindNewNode; callers reset it to null after each call because FindNewNode
    /// only searches while it is null.
    /// </summary>
    GameObject newNode;
    /// <summary>
    /// When true, waiting never shows the alert sphere and anger never pushes the person through a
    /// red light.
    /// </summary>
    public bool dontcare;
    public bool doesActions;
    public bool dontBackTrack;

    public float damping = 6.0f;
    public GameObject Trigger;
    public bool frontBusy;
    public bool crashed;
    public BoxCollider box;
    Rigidbody body;
    public Animator anim;
    public bool needNewAnimation;
    public bool doesAnimations = true;
    bool hasPoint;
    bool hasSpecialPoint;
    Controller controller;
    public int alertLevel;
    public int angerLevel;
    /// <summary>
    /// Grows by 60 per second while waiting at a red light or while frontBusy, and is compared with
    /// alertLevel and angerLevel; with alertLevel 90 the sphere appears after 1.5 seconds. Init
    /// resets it.
    /// </summary>
    float anger;
    /// <summary>
    /// Second child, shown once anger passes alertLevel.
    /// </summary>
    GameObject sphere;
    /// <summary>
    /// curAnim and lastAnim hold the floored normalizedTime of layer 0, which counts completed
    /// loops of the current state; a change marks the end of a loop.
    /// </summary>
    int curAnim;
    int lastAnim;
    /// <summary>
    /// Value sent to the idleFloat parameter; it alternates between 0 and a random whole number
    /// from -3 to 3.
    /// </summary>
    float numIdle;
    float defIdle;
    public int randAngerLimit;

    /// <summary>
    /// Waypoint component of curNode, kept in step with it wherever curNode changes after Init.
    /// </summary>
    Waypoint wp;

    /// <summary>
    /// True while moving; the first stopped frame uses it to record the loop count as a baseline.
    /// </summary>
    bool justStopped;


    /// <summary>
    /// Caches components and child objects: the first child must carry a BoxTrigger and the second
    /// is the alert sphere. The trigger's mask holds only this object's layer, so layer 9 gives 1
    /// &lt;&lt; 9 = 512.
    /// </summary>
    public void Awake ()
    {
        justStopped = true;
        crashed = false;
        body = GetComponent <Rigidbody>();
        anim = GetComponent<Animator>();
        Trigger = transform.GetChild(0).gameObject;
        Trigger.GetComponent<BoxTrigger>().myMask = 1 << gameObject.layer;
        sphere = transform.GetChild(1).gameObject;
        Trigger.GetComponent<BoxTrigger>().SetParentHumanScript(this);
        // Needs an object tagged GameController with a Controller; it receives scores and quest
        // progress.
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
    }


    /// <summary>
    /// Resets per-run state so a pooled person can be reused; it must run before the first Update,
    /// since it sets curNode and, through FindStartNode, wp.
    /// </summary>
    public void Init ()
    {
        curNode = FindStartNode();
        anger = 0;
        beeped = false;
        // These two flags make the final node award the score and the quest count at most once
        // each per Init.
        hasPoint = true;
        hasSpecialPoint = true;

        curAnim = 0;
        lastAnim = 0;
        numIdle = 0;
        defIdle = 0;

        needNewAnimation = false;
        // Hides the alert sphere that a previous run may have left on.
        sphere.SetActive(false);
        Trigger.SetActive(true);
    }


    /// <summary>
    /// With crashed set, Update skips everything from now on. The body turns into a physics body
    /// with gravity and gets a push along its facing scaled by the current speed, so speed 4 gives
    /// a force of 480.
    /// </summary>
    public void Crash ()
    {
        crashed = true;
        body.isKinematic = false;
        body.useGravity = true;
        body.AddForce(transform.forward * speed * 120);
        speed = 0;
        anim.SetFloat("speed", 0);
        anim.Play("Death_01");
        GetComponent<AudioSource>().clip = clpDth[Random.Range(0, clpDth.Length)];
        GetComponent<AudioSource>().Play();
    }


    /// <summary>
    /// Speed changes by a fixed step per frame (acceleration or slowdown) with no deltaTime, while
    /// movement itself is scaled by deltaTime.
    /// </summary>
    public void Update()
    {
        if (!crashed)
        {
            // The Animator speed parameter is speed divided by 5, so a speed of 5 sends 1.
            anim.SetFloat("speed", speed / 5);
            if (speed == 0)
            {
                if (justStopped)
                {
                    justStopped = false;
                    curAnim = Mathf.FloorToInt(anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                    lastAnim = curAnim;
                }
                // When the floored normalized time ticks over, for example from 2.9 to 3.0, a loop
                // of the idle state has ended and a new idle variation is chosen.
                curAnim = Mathf.FloorToInt(anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                if (lastAnim != curAnim)
                {
                    needNewAnimation = true;
                    lastAnim = curAnim;
                }
                if (needNewAnimation)
                {
                    needNewAnimation = false;

                    // After a variation comes 0, and after 0 comes a random value from -3 to 3,
                    // since the integer overload excludes 4; a random 0 keeps the next pick random
                    // too.
                    if (numIdle != 0)
                    {
                        numIdle = 0;
                    }
                    else
                    {
                        numIdle = Random.Range(-3, 4);
                    }
                    anim.SetFloat("idleFloat", numIdle);
                }
            }
            else
            {
                // Moving resets the idle blend and rearms the baseline for the next stopped frame.
                anim.SetFloat("idleFloat", 0);
                if (!justStopped)
                {
                    justStopped = true;
                }
            }
            if (!frontBusy)
            {
                // Accelerates by a fixed step per frame, up to maxSpeed.
                speed = speed + acceleration;
                speed = Mathf.Min (speed, maxSpeed);
                // The target uses this person's own height so the look rotation stays level.
                Vector3 target = new Vector3(curNode.transform.position.x, transform.position.y, curNode.transform.position.z);

                

                Quaternion rotation = Quaternion.LookRotation(target - transform.position);
                // Turns toward the node gradually, and movement below is along the current facing,
                // so the path curves while the person turns.
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 4);
                // Arrival means within 1 unit in full 3D distance, height included.
                if (Vector3.Distance (curNode.transform.position, transform.position) > 1) {
					transform.Translate (Vector3.forward * speed * Time.deltaTime);
				} 
				else
                {
                    // A destroy waypoint returns this person to the pool and ends this frame's
                    // work.
                    if (wp.destroy)
                    {
                        ObjectPool.instance.PoolObject(gameObject);
                        return;
                    }
                    if (wp.final)
                    {
                        // The first frame at a final node only adds one human to the score and
                        // returns, so the quest check happens on the next frame.
                        if (hasPoint)
                        {
                            hasPoint = false;
                            controller.AddScoreHuman(1);
                            return;
                        }
                        else
                        {
                            // Counts this person once toward each human quest whose human prefab
                            // shares this object's tag, unless the game is over.
                            if (hasSpecialPoint && !controller.gameOver)
                            {
                                foreach (HumanQuest h in controller.humanQuests)
                                {
                                    if (h.human.tag == gameObject.tag)
                                    {
                                        // num keeps rising after a quest is finished, but the text
                                        // and completion flags only change while it is unfinished;
                                        // with goalNum 3 the text shows 1/3, then 2/3, then OK!.
                                        h.num += 1;
                                        hasSpecialPoint = false;
                                        if (!h.finished)
                                        {
                                            if (h.num >= h.goalNum)
                                            {
                                                h.finished = true;
                                                foreach (TextMesh mesh in h.myText)
                                                {
                                                    mesh.text = "OK!";
                                                }
                                                // Quest ids 1 and 2 map to their own flags; any
                                                // other id sets completed3.
                                                if (h.id == 1)
                                                {
                                                    controller.completed1 = true;
                                                }
                                                else if (h.id == 2)
                                                {
                                                    controller.completed2 = true;
                                                }
                                                else
                                                {
                                                    controller.completed3 = true;
                                                }
                                            }
                                            else
                                            {
                                                foreach (TextMesh mesh in h.myText)
                                                {
                                                    mesh.text = h.num + "/" + h.goalNum;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }

                    }
                    // Once the final-node scoring is done, the same frame still goes on to the
                    // traffic and next-node logic below.
                    if (wp.trafficNode)
                    {
                        // At a red light the person brakes to zero and waits while anger grows 60
                        // per second, so 2 seconds gives 120.
                        if (wp.redLight)
                        {
                            speed -= slowdown;
                            speed = Mathf.Max(0, speed);
                            anger += 60 * Time.deltaTime;
                            if (!dontcare)
                            {
                                if (anger > alertLevel)
                                {
                                    sphere.SetActive(true);
                                }
                            }
                            if (!dontcare)
                            {

                                // Once anger passes angerLevel the person crosses anyway by
                                // picking the next node; anger is not reset, so later red lights
                                // are crossed as soon as they are reached.
                                if (anger > angerLevel)
                                {


                                        curNode = FindNewNode();
                                        wp = curNode.GetComponent<Waypoint>();
                                        newNode = null;
                                }
                            }
                        }
                        else
                        {
                            // The green-light sound plays once per Init.
                            if (!beeped)
                            {
                                beeped = true;
                                GetComponent<AudioSource>().clip = clpOk[Random.Range(0, clpOk.Length)];
                                GetComponent<AudioSource>().Play();
                            }
                            speed = Mathf.Min(speed, maxSpeed);
                            curNode = FindNewNode();
                            wp = curNode.GetComponent<Waypoint>();
                            newNode = null;
                        }
                    }
                    else
                    {
                        // Ordinary nodes hand over to a random neighbour.
                        curNode = FindNewNode();
                        wp = curNode.GetComponent<Waypoint>();
                        newNode = null;
                    }
                }
            }
            else
            {
                // Blocked in front: anger grows and speed falls as at a red light, while steering
                // continues so the person keeps facing its node.
                anger += 60 * Time.deltaTime;
                if (!dontcare)
                {
                    if (anger > alertLevel)
                    {
                        sphere.SetActive(true);
                    }
                }
                speed -= slowdown;
                speed = Mathf.Max(0, speed);
                Vector3 target = new Vector3(curNode.transform.position.x, transform.position.y, curNode.transform.position.z);



                Quaternion rotation = Quaternion.LookRotation(target - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 4);
                // Keeps creeping forward until speed reaches zero; no arrival handling runs in
                // this branch.
                if (Vector3.Distance(curNode.transform.position, transform.position) > 1)
                {
                    transform.Translate(Vector3.forward * speed * Time.deltaTime);
                }
                // Flags an idle pick in advance so a new idle variation starts as soon as speed
                // reaches zero.
                if (!needNewAnimation && speed > 0)
                {
                    needNewAnimation = true;
                }
            }
        }
    }


    /// <summary>
    /// Picks a neighbour of curNode at random, up to 10 tries, and with dontBackTrack rejects a
    /// pick equal to preNode. If every try fails it takes the first neighbour other than preNode,
    /// or preNode itself when that is the only option; neighbours A and B with preNode A end on B.
    /// The waypoint's list must not be empty, since a pick from an empty array indexes out of
    /// range.
    /// </summary>
    public GameObject FindNewNode ()
    {
        int tries = 10;
        possibleNodes = curNode.GetComponent<Waypoint>().possibleNodes;
        while (newNode == null && tries-- > 0)
        {
            newNode = possibleNodes[Random.Range(0, possibleNodes.Length)];
            if (dontBackTrack)
            {
                if (newNode == preNode)
                {
                    newNode = null;
                }
            }
        }
        if (newNode == null)
        {
            newNode = System.Array.Find(possibleNodes, n => n != preNode) ?? preNode;
        }
        // curNode becomes the previous node before the caller replaces curNode with the result.
        preNode = curNode;
        return newNode;
    }


    /// <summary>
    /// Scans every Node-tagged object for the smallest squared distance, which ranks the same as
    /// distance without a square root. With no nodes it returns this object itself. Sets wp along
    /// the way.
    /// </summary>
    public GameObject FindStartNode ()
    {
        GameObject closest = gameObject;
        GameObject[] tagObjects = GameObject.FindGameObjectsWithTag("Node");

        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject tagObject in tagObjects)
        {
            Vector3 diff = (tagObject.transform.position - position);
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = tagObject;
                distance = curDistance;
            }
        }
        wp = closest.GetComponent<Waypoint>();
        return closest;
    }


    /// <summary>
    /// As a coroutine it stops the person at once, then waits one second and ends.
    /// </summary>
    System.Collections.IEnumerator DoAction()
    {
        speed = 0;
        
        yield return new WaitForSeconds(1);
    }
}
