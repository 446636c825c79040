/*
 * Builds the pre-level quest panel from the Controller's quest settings and, on StartLevel, copies
 * it into a HUD on the main camera. Start hides the pause and TopPanel objects, then fills three
 * slot panels (children 2, 3 and 4) in fixed order: time quest, total-car quest, total-human
 * quest, each car quest, each human quest. Each quest takes the first free slot through the busy
 * flags, switches on the child that marks its kind and writes its goal into every TextMesh under
 * the slot's first child. StartLevel must follow Start, since it relies on the slots, camera and
 * pause object found there.
 */
using UnityEngine;

public class QuestPanel : MonoBehaviour {
    Controller controller;

    GameObject goalObject;

    /// <summary>
    /// The three slot panels as laid out in the scene.
    /// </summary>
    GameObject actualPanel1;
    GameObject actualPanel2;
    GameObject actualPanel3;

    /// <summary>
    /// virtualPanel1 and virtualPanel2 are the slots chosen for the total-car and total-human
    /// quests.
    /// </summary>
    GameObject virtualPanel1;
    GameObject virtualPanel2;
    GameObject virtualPanel3;

    GameObject q1;
    GameObject q2;
    GameObject q3;
    
    /// <summary>
    /// Slot occupancy; once all three are taken, later quests fall through to the third slot and
    /// overwrite it.
    /// </summary>
    bool busy1;
    bool busy2;
    bool busy3;
    public GameObject darkPanel;
    GameObject cam;
    GameObject pause;
	// Use this for initialization
	void Start () {
        // Unloads assets that nothing references any more.
        Resources.UnloadUnusedAssets();
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        // Pause and TopPanel are looked up while still active, since tag lookup only returns
        // active objects, and stay hidden until StartLevel.
        pause = GameObject.FindGameObjectWithTag("Pause");
        pause.SetActive(false);
        darkPanel = GameObject.FindGameObjectWithTag("TopPanel");
        darkPanel.SetActive(false);
        busy1 = false;
        busy2 = false;
        busy3 = false;
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
        actualPanel1 = transform.GetChild(2).gameObject;
        actualPanel2 = transform.GetChild(3).gameObject;
        actualPanel3 = transform.GetChild(4).gameObject;
        // The time quest is checked first, so when active it takes slot 1 and shows that slot's
        // second child.
        if (controller.timeQuest.active)
        {
            busy1 = true;
            actualPanel1.transform.GetChild(1).gameObject.SetActive(true);
            float time = controller.timeQuest.seconds;
            // Goal time as minutes and seconds with zero padding: 125 seconds gives minute 2,
            // second 5 and the text 02:05.
            float minute = Mathf.Floor(time / 60);
            float second = time % 60;
            string minutePad = "0";
            string secondPad = "0";
            if (minute > 9)
            {
                minutePad = string.Empty;
            }
            if (Mathf.Round(second) > 9)
            {
                secondPad = string.Empty;
            }

            string goal = minutePad + minute.ToString() + ":" + secondPad + Mathf.Round(second).ToString();
           
            TextMesh[] texts = actualPanel1.transform.GetChild(0).GetComponentsInChildren<TextMesh>();
            foreach (var item in texts)
            {
                item.text = goal;
            }

        }
        if (controller.totalCarQuest.active)
        {
            // The total-car quest takes slot 1, or slot 2 when the time quest has slot 1, and
            // shows the slot's third child.
            if (!busy1)
            {
                virtualPanel1 = actualPanel1;
                busy1 = true;
            }
            else
            {
                virtualPanel1 = actualPanel2;
                busy2 = true;
            }
            virtualPanel1.transform.GetChild(2).gameObject.SetActive(true);
            string goal = controller.totalCarQuest.num.ToString();
            TextMesh[] texts = virtualPanel1.transform.GetChild(0).GetComponentsInChildren<TextMesh>();
            foreach (var item in texts)
            {
                item.text = goal;
            }

        }
        
        if (controller.totalHumanQuest.active)
        {
            // The total-human quest takes the first free slot of the three and shows the slot's
            // fourth child.
            if (!busy1)
            {
                virtualPanel2 = actualPanel1;
                busy1 = true;
            }
            else if (!busy2)
            {
                virtualPanel2 = actualPanel2;
                busy2 = true;
            }
            else
            {
                virtualPanel2 = actualPanel3;
                busy3 = true;
            }
            virtualPanel2.transform.GetChild(3).gameObject.SetActive(true);
            string goal = controller.totalHumanQuest.num.ToString();
            TextMesh[] texts = virtualPanel2.transform.GetChild(0).GetComponentsInChildren<TextMesh>();
            foreach (var item in texts)
            {
                item.text = goal;
            }

        }

        // Each car quest takes the next free slot and shows its fifth child as a holder for a
        // preview model.
        foreach (CarQuest c in controller.carQuests)
        {
            GameObject parent;
            if (!busy1)
            {
                parent = actualPanel1;
                busy1 = true;
            }
            else if (!busy2)
            {
                parent = actualPanel2;
                busy2 = true;
            }
            else
            {
                parent = actualPanel3;
                busy3 = true;
            }
            GameObject holder = parent.transform.GetChild(4).gameObject;
            holder.SetActive(true);
            if (c.car != null)
            {
                // The preview is a copy of the car prefab with its AI, BoxCollider, Rigidbody and
                // CarCollider removed so it only sits in the holder, then shrunk to 70% of its
                // size; Destroy takes effect at the end of the frame.
                GameObject model = Instantiate(c.car, holder.transform.position, holder.transform.rotation);
                Destroy(model.GetComponent<AI>());
                Destroy(model.GetComponent<BoxCollider>());
                Destroy(model.GetComponent<Rigidbody>());
                Destroy(model.GetComponentInChildren<CarCollider>());
                model.transform.SetParent(holder.transform);
                model.transform.localScale = new Vector3(model.transform.localScale.x * 0.7f, model.transform.localScale.y * 0.7f, model.transform.localScale.z * 0.7f);
            }
            string goal = c.goalNum.ToString();
            TextMesh[] texts = parent.transform.GetChild(0).GetComponentsInChildren<TextMesh>();
            foreach (var item in texts)
            {
                item.text = goal;
            }
        }
        
        foreach (HumanQuest h in controller.humanQuests)
        {
            GameObject parent;
            if (!busy1)
            {
                parent = actualPanel1;
                busy1 = true;
            }
            else if (!busy2)
            {
                parent = actualPanel2;
                busy2 = true;
            }
            else
            {
                parent = actualPanel3;
                busy3 = true;
            }
            GameObject holder = parent.transform.GetChild(4).gameObject;
            holder.SetActive(true);
            if (h.human != null)
            {
                // Human previews are turned 80 degrees about the vertical axis, lose their
                // PeopleAI, collider, body, Animator and PeopleCollider, and are enlarged 1.5
                // times.
                GameObject model = Instantiate(h.human, holder.transform.position, holder.transform.rotation);
                model.transform.Rotate(new Vector3(0f, 80f, 0f));
                Destroy (model.GetComponent<PeopleAI>());
                Destroy(model.GetComponent<BoxCollider>());
                Destroy(model.GetComponent<Rigidbody>());
                Destroy(model.GetComponent<Animator>());
                Destroy(model.GetComponentInChildren<PeopleCollider>());
                model.transform.SetParent(holder.transform);
                model.transform.localScale = new Vector3(model.transform.localScale.x * 1.5f, model.transform.localScale.y * 1.5f, model.transform.localScale.z * 1.5f);
            }
            string goal = h.goalNum.ToString();
            TextMesh[] texts = parent.transform.GetChild(0).GetComponentsInChildren<TextMesh>();
            foreach (var item in texts)
            {
                item.text = goal;
            }
        }
    }
    /// <summary>
    /// Sets controller.action, shows the dark panel and clones each of the three slots onto the
    /// main camera at x -20, 0 and 22, y 15.5, z 2. Each clone takes the source's world scale as
    /// its local scale and is then halved, while its goal-text child is doubled so that child keeps
    /// the size it had before the halving. Empty slots are cloned too. The clones are tagged
    /// TopPanel and handed to the controller with this panel, and the pause object is shown.
    /// </summary>
    public void StartLevel()
    {
        controller.action = true;
        darkPanel.SetActive(true);
        GameObject p1 = Instantiate(actualPanel1, actualPanel1.transform.position, actualPanel1.transform.rotation);
        p1.name = "Pook";
        p1.transform.SetParent(cam.transform);
        p1.transform.localScale = actualPanel1.transform.lossyScale;
        p1.transform.localPosition = new Vector3(-20.0f, 15.5f, 2);
        p1.transform.localScale = new Vector3(p1.transform.localScale.x * 0.5f, p1.transform.localScale.y * 0.5f, p1.transform.localScale.z * 0.5f);

        Transform q = p1.transform.GetChild(0);
        q.localScale = new Vector3(q.localScale.x * 2f, q.localScale.y * 2f, q.localScale.z * 2f);



        GameObject p2 = Instantiate(actualPanel2, actualPanel2.transform.position, actualPanel2.transform.rotation);
        p2.transform.SetParent(cam.transform);
        p2.transform.localScale = actualPanel2.transform.lossyScale;
        p2.transform.localPosition = new Vector3(0.0f, 15.5f, 2);
        p2.transform.localScale = new Vector3(p2.transform.localScale.x * 0.5f, p2.transform.localScale.y * 0.5f, p2.transform.localScale.z * 0.5f);

        Transform q2 = p2.transform.GetChild(0);
        q2.localScale = new Vector3(q2.localScale.x * 2f, q2.localScale.y * 2f, q2.localScale.z * 2f);

        GameObject p3 = Instantiate(actualPanel3, actualPanel3.transform.position, actualPanel3.transform.rotation);
        p3.transform.SetParent(cam.transform);
        p3.transform.localScale = actualPanel3.transform.lossyScale;
        p3.transform.localPosition = new Vector3(22f, 15.5f, 2);
        p3.transform.localScale = new Vector3(p3.transform.localScale.x * 0.5f, p3.transform.localScale.y * 0.5f, p3.transform.localScale.z * 0.5f);

        Transform q3 = p3.transform.GetChild(0);
        q3.localScale = new Vector3(q3.localScale.x * 2f, q3.localScale.y * 2f, q3.localScale.z * 2f);

       // Translate works in the child's own space by default, so the 3-unit shift follows the
       // child's rotation.
       p1.transform.GetChild(0).Translate(new Vector3(3, 0, 0));
       p2.transform.GetChild(0).Translate(new Vector3(3, 0, 0));
       p3.transform.GetChild(0).Translate(new Vector3(3, 0, 0));


        p1.tag = "TopPanel";
        p2.tag = "TopPanel";
        p3.tag = "TopPanel";
        controller.panel1 = p1;
        controller.panel2 = p2;
        controller.panel3 = p3;
        controller.questPanel = this;
        pause.SetActive(true);

    }
	// Update is called once per frame
	void Update () {
	
	}
}
