using UnityEngine;
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Quest hooks for this game. Only item types map to a category or database; every other type
    /// gives null.
    /// </summary>
    public static class QuestConnections
    {
        // QuestRewardType - тип награды (какой награждается объект), ссылается на список категорий БД, которую награждает
        public static Type GetQuestObjectCategory(QuestRewardType type)
        {
            if (type == QuestRewardType.Items)
                return typeof(ItemCategory);

            return null;
        }

        // ItemCategory, EnemyCategory, EntityCategory etc
        // тип задания (что нужно делать или получить), ссылается на список категорий БД, которую получает
        public static Type GetQuestObjectCategory(QuestTaskType type)
        {
            if (type == QuestTaskType.Items_Get || type == QuestTaskType.Items_Sell || type == QuestTaskType.Items_Use)
                return typeof(ItemCategory);

            return null;
        }


        // QuestRewardType - тип награды (какой награждается объект), возвращает какую базу данных наградить
        public static Database GetQuestObjectDB(QuestRewardType type)
        {
            if (type == QuestRewardType.Items)
                return ItemDatabase.instance;

            return null;
        }

        // ItemCategory, EnemyCategory, EntityCategory etc
        // тип задания (что нужно делать или получить), ссылается на список категорий БД, которую получает
        public static Database GetQuestObjectDB(QuestTaskType type)
        {
            if (type == QuestTaskType.Items_Get || type == QuestTaskType.Items_Sell || type == QuestTaskType.Items_Use)
                return ItemDatabase.instance;

            return null;
        }




        public static List<int> GetAvaliableTasks(QuestTaskType task, List<int> categoryList)
        {
            List<int> result = new List<int>();

            if (task == QuestTaskType.Items_Sell) {
                var items = new List<ItemCategory>();

                foreach (var i in categoryList)
                {
                    items.Add((ItemCategory)i);
                }

            }

            return result;
        }


        /// <summary>
        /// Should be checked only if quest already exist.
        /// </summary>
        public static bool CheckQuestGiverUnlock(QuestType type, byte id)
        {
            // Every quest giver is treated as unlocked.
            return true;
        }


        /// <summary>
        /// Нужно ли сохранять прогресс задания? Если false, значит при секдующем запуске задание начнется заново.
        /// </summary>
        public static bool NeedSaveProgress(QuestTaskType type)
        {
            // Sell, get and entity-get tasks are not saved. They are recounted when accepted
            // through GetTaskProgress.
            return type != QuestTaskType.Items_Sell && type != QuestTaskType.Items_Get && type != QuestTaskType.Entity_Get;
        }


        /// <summary>
        /// Вызывается, когда задание принимается. Используется для подсчета объектов игрока, например.
        /// </summary>
        public static int GetTaskProgress(QuestTask task)
        {
            // Get and sell tasks start from the player's current count of the item, entity-get
            // tasks from the count of that entity; all other tasks start at 0.
            if (task.type == QuestTaskType.Items_Sell || task.type == QuestTaskType.Items_Get)
                return SDK.Player.Current.Items.ItemCount(task.itemID);
            if (task.type == QuestTaskType.Entity_Get)
                return SDK.Player.Current.Entities.GetEntities(EntityDatabase.instance[task.itemID]).Count;


            return 0;
        }


        /// <summary>
        /// Возвращает иконку задания. Если null — то используется иконка выбранного объекта задания. 
        /// </summary>
        public static Sprite GetQuestIcon(QuestType type, byte giver)
        {
            return null;
        }

        /// <summary>
        /// Вызывается, когда задание на стадии ожидания игрока. Используется для скрывания задания от игрока.
        /// </summary>
        public static void SetPending(QuestInfo quest)
        {
        }


        /// <summary>
        /// Вызывается, когда игрок взял задание. Позволяет произвести её инициализацию.
        /// </summary>
        public static void SetActive(QuestInfo quest)
        {

        }


        public static void SetActiveOnLoad(QuestInfo quest)
        {
            // Похоже на прошлый, но там признак загрузки и его необходимо сохранять.
        }


        /// <summary>
        /// Вызывается, перед сдачей задания. Позволяет произвести специальную графику, анимацию и пробросить лут в процесс его сдачи.
        /// Можно вернуть false - в таком случае сдача квеста не будет продолжена, и предмет должен будет быть возвращен обратно в его начальное место
        /// </summary>
        public static bool SetDone(QuestInfo quest)
        {
            return true;
        }
    }
}
