/*
 * Steps through an array of tutorial UI elements, one per step, and records completion in
 * PlayerPrefs so later runs skip the tutorial. Other code calls NextTutorialStep with the next
 * index. Each call fades out the previous element, activates the current one and reports the step
 * to analytics. A step past the last element ends the tutorial one second later, hiding every
 * element and saving the flag.
 */
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [SerializeField]
    private TutorialElement[] TutorialElements;

    public readonly string SaveKey_TutorialIsEnd = "SaveKey_TutorialIsEnd";
    private bool TutorialIsActive = true;

    private void Awake()
    {
        if (PlayerPrefs.GetInt(SaveKey_TutorialIsEnd, 0) != 0)
        {
            TutorialIsEnd(true);
        }
        else
        {
            NextTutorialStep(0);
        }
    }

    public void NextTutorialStep(int step)
    {
        if (!TutorialIsActive)
        {
            return;
        }

        // Step 0 has no previous element to fade.
        if (step - 1 >= 0)
        {
            StartCoroutine(SmoothHideTutorialElement(TutorialElements[step - 1]));
        }

        if (step <= TutorialElements.Length - 1)
        {
            TutorialElements[step].GameObj.SetActive(true);
        }
        else
        {
            // For example, with 3 elements a call with step 3 lands here.
            TutorialIsEnd(false);
        }

        // Sent for the ending step as well.
        FirebaseSendAnalytics.SendProgressEvent(FirebaseSendAnalytics.StandartProgress.TUTOR, step);
    }

    private IEnumerator SmoothHideTutorialElement(TutorialElement TutorialElement)
    {
        TutorialElement.CanvasGroup.blocksRaycasts = false;

        float speed = 5f;
        // Lerp only approaches zero, so the loop stops once alpha falls below 0.07 and then snaps
        // it to 0.
        while (TutorialElement.CanvasGroup.alpha > 0.07f)
        {
            TutorialElement.CanvasGroup.alpha = Mathf.Lerp(TutorialElement.CanvasGroup.alpha, 0, speed * Time.deltaTime);
            yield return null;
        }
        TutorialElement.CanvasGroup.alpha = 0f;
    }

    private void TutorialIsEnd(bool Immediate)
    {
        if (!Immediate)
        {
            StartCoroutine(TutorialIsEnd_WithDelay());
            return;
        }

        // Clearing this makes every later NextTutorialStep call return at once.
        TutorialIsActive = false;
        for (int i = 0; i < TutorialElements.Length; i++)
        {
            TutorialElements[i].GameObj.SetActive(false);
        }
        PlayerPrefs.SetInt(SaveKey_TutorialIsEnd, 1);
    }

    IEnumerator TutorialIsEnd_WithDelay()
    {
        yield return new WaitForSeconds(1.0f);
        TutorialIsEnd(true);
    }

    [System.Serializable]
    private class TutorialElement
    {
        public CanvasGroup CanvasGroup;
        public GameObject GameObj;
    }
}
