/*
 * Per-player tap counts for clicker groups, with timed restoring. The first tap on a group
 * schedules a restore RestoreSpeed minutes ahead, in Time.time seconds. Update frees overdue taps,
 * asks the manager to reactivate those groups and drops groups that have no taps left. Save and
 * load keep group index and count, and loading subtracts the restores that happened offline. A
 * date change wipes the counts.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

using NextDecrease = System.Single;
using Mimenia.SDK.Notifications;
using Mimenia.SDK.Social;


public class ClickerSavedata : PlayerStored
{

    public const string NameShort = "cms";
    public const string NameFull = "Clickers";


    /// <summary>
    /// Taps still waiting to be restored for one group.
    /// </summary>
    class ClickInfo
    {
        public ClickerManager.ClickerGroup Group;
        public int Clicks;
        public NextDecrease NextDecrease;

        public ClickInfo(ClickerManager.ClickerGroup _group, int _clicks, NextDecrease _nextDecrease)
        {
            Group = _group;
            Clicks = _clicks;
            NextDecrease = _nextDecrease;
        }

        public ClickInfo(ClickerManager.ClickerGroup _group, NextDecrease _nextDecrease)
        {
            Group = _group;
            Clicks = 1;
            NextDecrease = _nextDecrease;
        }


        public void AddClick()
        {
            Clicks++;
        }

        public void FreeClick()
        {
            Clicks--;
            // Each restore moves the next one RestoreSpeed minutes later; for example,
            // RestoreSpeed 5 pushes NextDecrease 300 seconds further.
            NextDecrease += Group.RestoreSpeed * 60f;
        }
    }


    private readonly Dictionary<ClickerManager.ClickerGroup, ClickInfo> clicksDict = new Dictionary<ClickerManager.ClickerGroup, ClickInfo>();
    /// <summary>
    /// Holds the same entries as clicksDict, as a list that Update can walk backwards and remove
    /// from by index.
    /// </summary>
    private readonly List<ClickInfo> clicksList = new List<ClickInfo>();
    private float lastCheck = 0f;

    static ClickerSavedata()
    {
        // Hooks loading so the manager activates once areas are applied, and clears the counts
        // when the current player levels up.
        Mimenia.SDK.Player.OnBeforeLoad += Subscribe;

        Mimenia.SDK.Player.OnLevelUp += _player =>
        {
            if (!_player.IsCurrent()) return;

            _player.Clickers.BeforeDeserialize();
            ClickerManager.Instance.Activate();
        };
    }


    public float GetNextTimeAppear(ClickerManager.ClickerGroup group)
    {
        if (!clicksDict.ContainsKey(group))
            return -1f;

        // Rounds up to whole minutes: a NextDecrease of 125.3 gives ceil(2.088) = 3, so 180. The
        // value -1 means the group has no pending taps.
        return (float)(Math.Ceiling(clicksDict[group].NextDecrease / 60d) * 60f);
    }

    public override void BeforeDeserialize()
    {
        clicksDict.Clear();
        clicksList.Clear();
    }

    public void AddClick(ClickerManager.ClickerGroup _group)
    {
        if (_group == null)
            return;

        if (clicksDict.ContainsKey(_group))
        {
            clicksDict[_group].AddClick();
        }
        else
        {
            var info = new ClickInfo(_group, Time.time + _group.RestoreSpeed * 60f);
            clicksDict.Add(_group, info);
            clicksList.Add(info);
        }
    }

    public int GetClicks(ClickerManager.ClickerGroup _group)
    {
        var click = clicksDict.GetOrDefault(_group, null);
        return click != null ? click.Clicks : 0;
    }


    void Update()
    {
        if (!Player.IsCurrent())
            return;

        var time = Time.time;

        // The check runs at most once per 60 seconds of game time, so a restore can arrive up to a
        // minute late.
        if (time - lastCheck < 60) return;

        lastCheck = time;

        for (var i = clicksList.Count - 1; i >= 0; i--)
        {
            var click = clicksList[i];
            var decreased = false;

            // Catches up on several restores when a lot of time has passed; with no RestoreSpeed
            // taps don't come back with time.
            while (click.Group.RestoreSpeed > 0 && time >= click.NextDecrease)
            {
                decreased = true;
                click.FreeClick();
            }

            if (!decreased)
                continue;

            // The manager is told only when at least one tap came back.
            ClickerManager.Instance.ActivateAuto(click.Group);

            if (click.Clicks > 0)
                continue;

            // A group that is fully restored leaves both collections, so its next tap starts a
            // fresh timer.
            clicksList.RemoveAt(i);
            clicksDict.Remove(click.Group);
        }
    }

    public override JsonObject Serialize()
    {
        var json = new JsonObject
        {
            {"t", DateTime.Now.ToBinary()}
        };

        // After a date change only the timestamp is saved, so no taps carry over.
        if (Player.IsDateChangedNow)
        {
            Player.Clickers.BeforeDeserialize();
            ClickerManager.Instance.Activate();

            return json;
        }

        if (clicksList.Count > 0)
        {
            var array = new JsonArray(clicksList.Count);

            foreach (var click in clicksList)
            {
                array.Add(new JsonObject {
                    {"i", click.Group.Index},
                    {"c", click.Clicks}
                });
            }

            json.Add("c", array);
        }

        return json;
    }

    public override void Deserialize(JsonObject _data)
    {
        clicksDict.Clear();
        clicksList.Clear();

        if (Player.IsDateChanged)
            return;

        var json = _data.Get("c", (JsonArray)null);
        if (json == null)
            return;

        var diff = DateTime.Now - Player.LastSave;

        foreach (JsonObject item in json)
        {
            var gid = item.Get("i", -1);
            var group = ClickerManager.Instance.FindGroup<ClickerManager.ClickerGroup>(gid);

            if (group == null)
                continue;

            var restoreSpeed = group.RestoreSpeed;
            // At least one restore is always subtracted: 4 saved taps with RestoreSpeed 5 after 12
            // minutes give 4 - max(1, 2) = 2. Groups with no RestoreSpeed get 0 and are dropped.
            var clicks = restoreSpeed > 0 ? item.Get("c", 0) - Math.Max(1, (int)(diff.TotalMinutes / restoreSpeed)) : 0;

            if (clicks > 0)
            {
                // The restore timer restarts from load time; the remainder from the saved session
                // is not kept.
                var click = new ClickInfo(group, clicks, Time.time + group.RestoreSpeed * 60f);
                clicksDict.Add(group, click);
                clicksList.Add(click);
            }
        }
    }

    private static void Subscribe(Mimenia.SDK.Player _player, bool _firstLoad)
    {
        // Removing first keeps only one subscription across repeated loads.
        AreaManager.OnAreasApplied -= Activate;
        AreaManager.OnAreasApplied += Activate;
    }

    private static void Activate()
    {
        ClickerManager.Instance.Activate();
        AreaManager.OnAreasApplied -= Activate;
    }


}
