/*
 * Quest load slot drawn as a train wagon whose door animation closes when the item is loaded, with
 * a hidden copy of the quest icon for the loaded look.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Craft;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;
using System;
using Mimenia.SDK.Items.Incoming;

public class TrainItemPrefab : LoadItemPrefab {

    [SerializeField]
    protected Animator doorAnimation;


    [SerializeField]
    protected Image loadItemImage;

    private bool isLoaded = false;

    public override void Init(OtherQuestTask quest, Action refresh) {

        // base.Init runs CheckEnough, which sets LoadedItem, so the door animation can already
        // play here.
        base.Init(quest, refresh);
        loadItemImage.sprite = image.sprite;
        loadItemImage.enabled = false;
    }

    /// <summary>
    /// Call this before reusing the prefab so the next load plays the door animation again.
    /// </summary>
    public void ResetPrefab()
    {
        isLoaded = false;
    }

    public override bool LoadedItem {
		set {
			// Only the first true after creation or ResetPrefab plays "Close". Later values of
			// true jump to the closed pose with "SetClose", and false leaves the door animation
			// alone.
			if(value) {
                if (!isLoaded)
                {
                    doorAnimation.CrossFade("Close", 0);
                    isLoaded=true;
                    
                }
                else
                {
                    doorAnimation.CrossFade("SetClose", 0);
                }

            }

			base.LoadedItem = value;

		}
	}
}
