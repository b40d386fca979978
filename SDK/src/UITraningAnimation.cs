/*
 * Window that plays one training animation chosen by an enum state and titles it with the
 * localized state name. PlayAnim stores the state and opens the window. OnOpen activates the
 * animator whose entry matches the state and cross-fades into the animator state of the same name.
 * OnClose hides every listed animator and unhooks the OK button.
 */
using System;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

public class UITraningAnimation : WindowBase
{
    public Button okButton;
    public TraningAnimation[] Animators_list;
    public Text TitleText;
    public static UITraningAnimation instance;
    private TraningAnimationEnum _currentState;

    private Animator currentAnimator
    {
        get
        {
            // Linear search: the first entry with a matching state wins, and null comes back when
            // none matches.
            foreach (var entry in Animators_list)
            {
                if (entry.State.Equals(_currentState))
                {
                    return entry.Animation;
                }
            }

            return null;
        }
    }

    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnClose()
    {
        foreach (var entry in Animators_list)
        {
            entry.Animation.gameObject.SetActive(false);
        }

        okButton.onClick.RemoveAllListeners();
        base.OnClose();
    }

    public override void OnOpen()
    {
        okButton.onClick.AddListener(() => { Close(); });
        var currAnim = currentAnimator;
        currAnim.gameObject.SetActive(true);
        currAnim.CrossFade(_currentState.ToString(), 0);
        TitleText.text = Language.Get(_currentState.ToString());
        base.OnOpen();
    }

    public void PlayAnim(TraningAnimationEnum anim)
    {
        _currentState = anim;
        Open();
    }
}
