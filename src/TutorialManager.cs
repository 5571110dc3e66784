/*
 * Steps through a sequence of tutorial objects, keeping the one at the current index active and
 * all others inactive. Each advance happens at once or after a delay through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour
{

    public GameObject[] animatorss;
    int currentAnimatorIndex = 0;

    // Use this for initialization
    void Start()
    {
        ActiveWithIndex(animatorss, currentAnimatorIndex);
    }

    // Update is called once per frame
    void Update()
    {

    }

    //sets current animator based on index
    public void SetCurrentAniamtor(float time)
    {
        if (time == 0)
        {
            // The clamp's upper bound is animatorss.Length, so once the index reaches it no
            // element matches in ActiveWithIndex and every object is turned off.
            currentAnimatorIndex = Mathf.Clamp(++currentAnimatorIndex, 0, animatorss.Length);
            ActiveWithIndex(animatorss, currentAnimatorIndex);
        }
        else
        {
            // Each call with a nonzero time starts its own coroutine, so several pending calls
            // each advance the index once when they fire.
            StartCoroutine(DoSOmethingAfterTime(time));
        }

    }

    IEnumerator DoSOmethingAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        currentAnimatorIndex = Mathf.Clamp(++currentAnimatorIndex, 0, animatorss.Length);
        ActiveWithIndex(animatorss, currentAnimatorIndex);
    }

    //sets state based on index
    public static void ActiveWithIndex(GameObject[] go, int index, bool state = true)
    {
        // With state false the pattern inverts: the indexed object goes inactive and every other
        // one active.
        for (int i = 0; i < go.Length; i++)
        {
            if (i == index)
            {
                go[i].SetActive(state);
            }
            else
            {
                go[i].SetActive(!state);
            }
        }
    }
}
