/*
 * Opens and closes a dropdown panel and a horizontal panel together through the "open" bool on
 * their Animators. It also fades the horizontal panel's CanvasGroup in or out over duration
 * seconds. That panel starts fully transparent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_PanelController : MonoBehaviour
{
    public GameObject dropdownPanel;
    public GameObject horizontalPanel;
    /// <summary>
    /// True while the horizontal panel is hidden. Fade targets alpha 1 when this is true and then
    /// flips it.
    /// </summary>
    private bool faded = true;
    public float duration = 0.4f;

    private void Awake()
    {
        horizontalPanel.GetComponent<CanvasGroup>().alpha = 0;
    }
    public void OpenPanel()
    {
        Animator animator = dropdownPanel.GetComponent<Animator>();
        Animator horizontalAnimator = horizontalPanel.GetComponent<Animator>();
        if (animator != null)
        {
            bool isOpen = animator.GetBool("open");
            animator.SetBool("open", !isOpen);
            // Both animators are set from the dropdown's state, which keeps them in step.
            horizontalAnimator.SetBool("open", !isOpen);
        }
    }
    public void Fade()
    {
        CanvasGroup canvGroup = horizontalPanel.GetComponent<CanvasGroup>();

        StartCoroutine(BeginFade(canvGroup, faded ? 1 : 0));
        faded = !faded;
    }
    public IEnumerator BeginFade(CanvasGroup canvGroup, float end)
    {
        float start = canvGroup.alpha;
        float counter = 0f;

        // StartCoroutine runs this line before Fade flips faded, so interactable becomes true when
        // fading in.
        canvGroup.interactable = faded;

        while (counter < duration)
        {
            counter += Time.deltaTime;
            // With duration 0.4 and a 0.1 s frame, alpha moves a quarter of the way per frame.
            // Lerp clamps any overshoot past 1.
            canvGroup.alpha = Mathf.Lerp(start, end, counter / duration);

            yield return null;
        }
    }
}
