/*
 * Every 0.1 s, tests whether anything on the myMask layers overlaps this box, ignoring triggers,
 * and writes the result to frontBusy on its owner. The script set through SetParentScript takes
 * precedence; otherwise the one from SetParentHumanScript is used. Renderers are hidden, and the
 * check restarts whenever the object is re-enabled.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class IntersectionTrigger : MonoBehaviour {

    public AI aiScript;
    PeopleAI humanScript;
    public int myMask;
    Transform[] myChildren;

    private void OnEnable () {
        myChildren = GetComponentsInChildren<Transform>();
        Renderer[] renders = GetComponentsInChildren<Renderer>();
        
        foreach(Renderer r in renders) {
            r.enabled = false;
        }
        StartCoroutine("Checker");
	}

    private void OnDisable () {
        StopCoroutine("Checker");
    }

    IEnumerator Checker () {
        yield return new WaitForSeconds(0.1f);
        while (true) {
            bool busy = false;
            // CheckBox takes half extents, hence half the world-space scale.
            if (Physics.CheckBox(transform.position, transform.lossyScale/2, transform.rotation, myMask, QueryTriggerInteraction.Ignore)) {
                busy = true;
            }
            if (aiScript != null) {
                aiScript.frontBusy = busy;
            } else {
                humanScript.frontBusy = busy;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void SetParentScript (AI script) {
        aiScript = script;
    }

    public void SetParentHumanScript (PeopleAI script) {
        humanScript = script;
    }
}
