/*
 * Rebuilds the device's local notification schedule when the app is paused, and cancels it when
 * the app starts or resumes. On pause, GenPushes collects candidate TimeStates in the states
 * dictionary. These are one message from each ISender entity, one entry per job category for
 * entities with a running job, and thirteen daily reminders. It then sorts them by time and passes
 * a thinned-out subset to scheduleLocalNotification with consecutive ids from 1, which
 * clearLocalNotifications later cancels. Notifications are only scheduled on Android.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Plugins
{
    public class PushNotifications : MonoBehaviour
    {
        public static int nextSec = 0;

        /// <summary>
        /// Source of keys for entries that have no natural key; reset after each rebuild so keys
        /// restart at "0".
        /// </summary>
        private uint keylessCounter;

        /// <summary>
        /// Minimum gap in seconds between two scheduled notifications: 14400, that is four hours.
        /// </summary>
        private int minNextTime = 4 * 60 * 60; //Hours
        /// <summary>
        /// Candidate notifications by key; emptied at the start of each rebuild and again once the
        /// list is sorted.
        /// </summary>
        private readonly Dictionary<string, TimeState> states = new Dictionary<string, TimeState>();

        public interface ISender
        {
            Message PushMessage();
        }

        public class Message
        {
            public string Key;
            public long TimeLeft;
            public string MessageTag;
            public string[] MessageTagArguments;
            public Message(string _key, long _secondsTillEvent, string _tag, params string[] _tagArguments)
            {
                Key = _key;
                TimeLeft = _secondsTillEvent;
                MessageTag = _tag;
                MessageTagArguments = _tagArguments;
            }
        }

        public class TimeState
        {
            public long TimeTillEvent;
            public string Message;

            public TimeState(string _message, long _timeTillEvent) { Message = _message; TimeTillEvent = _timeTillEvent; }
        }

        private void GenPushes()
        {
            clearLocalNotifications();

            states.Clear();
            long time = Clocks.time;
            foreach (EntityBase entity in Player.Current.Entities.GetEntities())
            {
                ISender msgProvider = entity as ISender;
                if (msgProvider != null)
                {
                    Message pushMessage = msgProvider.PushMessage();
                    if (pushMessage != null)
                    {
                        NotificationPush(pushMessage.Key, pushMessage.TimeLeft, pushMessage.MessageTag, pushMessage.MessageTagArguments);
                    }
                    continue;
                }
                // Entities that implement ISender never reach this step; other entities notify
                // when their current job ends, keyed by category so each category keeps a single
                // entry.
                ComponentJobQueueData queue = entity.GetData<ComponentJobQueueData>();
                if (queue != null && queue.GotJob())
                {
                    EntityJob job = queue.GetCurrentJob();
                    if (entity.EntityData.Category != EntityCategory.Bonus)
                    {
                        // Special factories share the Factory key and message tag.
                        string category = entity.EntityData.Category == EntityCategory.SpechialFactory
                            ? EntityCategory.Factory.ToString()
                            : entity.EntityData.Category.ToString();
                        // If endingTime is before time the value is negative, so the entry sorts
                        // first.
                        NotificationPush(category, job.endingTime - time, "NOTIF_" + category);
                    }
                }
            }

            // Days 1 through 13 give 86400 to 1123200 seconds, with tags NOTIF_DAY1 to
            // NOTIF_DAY13.
            for (int day = 1; day < 14; day++)
                NotificationPush(day * 24 * 60 * 60, "NOTIF_DAY" + day);

            DateTime now = DateTime.Now;

            List<TimeState> mainstates = states.Values.ToList();

            mainstates.Sort(CompByTime);
            states.Clear();
            keylessCounter = 0;
            // Ids start at 1.
            int pId = 1;
            long lastpush = 0;
            TimeState last = null;

            // A state is scheduled only if it is more than minNextTime after the last scheduled
            // one; states that are too close are remembered in last. Before anything is scheduled,
            // the first state past four hours first schedules the latest skipped one. Example with
            // 3600, 7200, 20000, 86400: 3600 and 7200 are skipped; 20000 schedules 7200 as id 1,
            // then is itself only 12800 after it and is skipped; 86400 becomes id 2.
            foreach (TimeState state in mainstates)
            {
                if (lastpush == 0 && last != null && (state.TimeTillEvent - lastpush) > minNextTime)
                {
                    if (SetNotif(last, pId))
                    {
                        lastpush = last.TimeTillEvent;
                        pId++;
                    }
                }

                if ((state.TimeTillEvent - lastpush) > minNextTime)
                {
                    if (SetNotif(state, pId))
                    {
                        lastpush = state.TimeTillEvent;
                        pId++;
                    }
                }
                else
                    last = state;
            }
        }

        /// <summary>
        /// Keeps only the latest event for each key. A later time replaces the stored time and
        /// message and returns true; an equal or earlier time is ignored and returns false.
        /// Example: Farm jobs ending in 600 and 1800 seconds leave one entry at 1800.
        /// </summary>
        private bool NotificationPush(string _key, long _timeTillEvent, string _messageTag, params string[] _tagValues)
        {
            TimeState st;

            if (states.TryGetValue(_key, out st))
            {
                if (_timeTillEvent > st.TimeTillEvent)
                {
                    st.TimeTillEvent = _timeTillEvent;
                    st.Message = Language.Get(_messageTag, _tagValues);
                    return true;
                }
                else
                    return false;
            }
            states.Add(_key, new TimeState(Language.Get(_messageTag, _tagValues), _timeTillEvent));
            return true;
        }
        /// <summary>
        /// Adds an entry under the next counter value, so these entries never merge.
        /// </summary>
        private void NotificationPush(long _timeTillEvent, string _messageTag, params string[] _tagValues)
        {
            states.Add((keylessCounter++).ToString(), new TimeState(Language.Get(_messageTag, _tagValues), _timeTillEvent));
        }

        bool SetNotif(TimeState _notif, int _pId)
        {
            scheduleLocalNotification(_notif.Message, _notif.TimeTillEvent, _pId);
            return true;
        }

        /// <summary>
        /// Math.Sign reduces the long difference to -1, 0 or 1, so a large difference is never cast
        /// to int.
        /// </summary>
        public static int CompByTime(TimeState x, TimeState y)
        {
            return Math.Sign(x.TimeTillEvent - y.TimeTillEvent);
        }

        /// <summary>
        /// Pausing builds the schedule; resuming, and Start at launch, cancels it so nothing fires
        /// while the game runs.
        /// </summary>
        private void OnApplicationPause(bool _paused)
        {
            if (!_paused)
                clearLocalNotifications();
            else
                GenPushes();
        }
        private void Start()
        {
            OnApplicationPause(false);
        }
        public void clearLocalNotifications()
        {
            // Every id a rebuild can give: one a day reminder, a job category or the port.
            for (int i = 0; i <= 14 + Enum.GetNames(typeof(EntityCategory)).Length; i++)
                LocalNotification.CancelNotification(i);
        }

        /// <summary>
        /// Other platforms return without scheduling; the notification title is the bundle name.
        /// </summary>
        public void scheduleLocalNotification(string message, long seconds, int ID)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            LocalNotification.SendNotification(ID, seconds,
                CurrentBundle.name,
                  message, Color.gray, true, true, true, null, LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
        }
    }
}
