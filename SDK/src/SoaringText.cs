/*
 * Floating message that shows localized or given text, then plays scale and color tweens and hides
 * itself when the scale tween finishes. The tweens start on the camera's next preClick or after
 * delay seconds. Init does nothing while the text is already visible, and opening any window hides
 * it while this component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Mimenia.SDK.GUI;
using UnityEngine.UI;

public class SoaringText : MonoBehaviour
{
    const string needLevelKey = "Level_needed";

    [SerializeField]
    private Text text;
    [SerializeField]
    TweenColor colorTweener;
    [SerializeField]
    TweenScale scaleTweener;

    public float delay;

   
    float duration = 1;
    int prevLvl;

    public delegate void HideMessage();

    public event HideMessage hideMessage;

    public static SoaringText instance;

    public void Init(int level, float duration)
    {
        if (!text.gameObject.activeSelf)
        {
            // Removing before adding keeps a single handler even if an earlier show never reached
            // AnimStart.
            GameCamera.instance.preClick -= AnimStart;
            GameCamera.instance.preClick += AnimStart;

            text.gameObject.SetActive(true);
            text.gameObject.transform.localScale = Vector3.one;
            text.color = Color.white;
            // The localized pattern receives the level as its first format argument.
            text.text = string.Format(Language.Get(needLevelKey), level);
            this.duration = duration;

            // Only the wait runs here, so stopping all coroutines stops an older wait.
            StopAllCoroutines();
            StartCoroutine(WaitStart());
        }
    }

    public void Init(string pText)
    {
        if (!text.gameObject.activeSelf)
        {

            GameCamera.instance.preClick -= AnimStart;
            GameCamera.instance.preClick += AnimStart;

            text.gameObject.SetActive(true);
            text.gameObject.transform.localScale = Vector3.one;
            text.color = Color.white;
            text.text = pText;

            // This overload keeps the duration from the last Init(int, float) call, or 1 if there
            // was none.
            StopAllCoroutines();
            StartCoroutine(WaitStart());
        }
    }

    public void UpdateText(string pText)
    {
        text.text = pText;

    }

    public bool IsActive()
    {
        return text.gameObject.activeSelf;
    }
    

    public void Hide()
    {
        // Raised on every Hide, even when the text was already hidden, since any window opening
        // calls Hide.
        if (hideMessage != null)
        {
            hideMessage();
        }
        
        text.gameObject.SetActive(false);
        scaleTweener.enabled = false;
        colorTweener.enabled = false;
        StopAllCoroutines();
    }


    void OnEnable()
    {
        GUIManager.OnWindowOpened += GuiManagerOnOnWindowOpened;
    }

    void OnDisable()
    {
        GUIManager.OnWindowOpened -= GuiManagerOnOnWindowOpened;
    }

    void GuiManagerOnOnWindowOpened(WindowBase windowBase)
    {
        Hide();
    }

    void Awake()
    {
        instance = this;
    }


    void AnimStart()
    {
        // Replacing the list keeps Hide as the only finish handler instead of adding one per show.
        scaleTweener.onFinished = new List<EventDelegate> {new EventDelegate(Hide)};
        colorTweener.duration = duration;
        scaleTweener.duration = duration;
        scaleTweener.ResetToBeginning();
        colorTweener.ResetToBeginning();
        colorTweener.PlayForward();
        scaleTweener.PlayForward();
        GameCamera.instance.preClick -= AnimStart;
    }

    IEnumerator WaitStart()
    {
        yield return new WaitForSeconds(delay);
        AnimStart();
    }
}
