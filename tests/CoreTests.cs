/*
 * Checks that starting the game publishes the databases with the contents of the raw data files,
 * and that formulas evaluate with precedence and named arguments, round down in spite of float
 * error and reject malformed text. The first test reads each file through Resources and JSONHelper
 * and compares it with what DataManager exposes; the rest build an Expression from a string and
 * evaluate it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Quests;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Parses the named data file and returns its "entries" array as objects; if the array is
    /// missing, the null default reaches Cast, which throws ArgumentNullException.
    /// </summary>
    static List<JsonObject> FileEntries(string database) =>
        new List<JsonObject>(JSONHelper.Parse(Resources.Load<TextAsset>(database).text).Get("entries", (JsonArray)null).Cast<JsonObject>());

    /// <summary>
    /// Sorted so that database results compare with file ids whatever order either keeps.
    /// </summary>
    static int[] Ids(IEnumerable<DatabaseEntry> entries) => entries.Select(e => e.id).OrderBy(i => i).ToArray();

    [Fact]
    public void TheStartPublishesTheDatabasesOfTheDataFiles()
    {
        Game.Start();
        Assert.All(new object[] { DataManager.items, DataManager.entities, DataManager.quests, DataManager.levelData }, Assert.NotNull);
        Assert.Same(DataManager.tasks, TaskDatabase.instance);

        var unitFile = FileEntries("UnitDatabase");
        Assert.NotEmpty(unitFile);
        foreach (var e in unitFile)
            Assert.Equal(e.Get("name", ""), DataManager.units[e.Get("id", -1)].name);

        var tasks = DataManager.tasks;
        var taskFile = FileEntries("TaskDatabase");
        // Ids of the file tasks that match the predicate, sorted in the same way as Ids so the two
        // arrays compare element by element.
        int[] FileIds(Func<JsonObject, bool> where) => taskFile.Where(where).Select(t => t.Get("id", -1)).OrderBy(i => i).ToArray();
        Assert.Equal(FileIds(t => t.Get("Category", "") == "Citizen"), Ids(tasks.GetByCategory(QuestType.Citizen)));
        Assert.Equal(FileIds(t => t.Get("Category", "") is "Boat" or "Joy"), Ids(tasks.GetByCategory(QuestType.Boat, QuestType.Joy)));

        // The id of the i-th requested item of a file task, or -1 when the request list, its items
        // or that index is absent; ElementAtOrDefault gives null past the end.
        int Requested(JsonObject t, int i) => t.Get("RequestList", (JsonObject)null)?.Get("Items", (JsonArray)null)?.Cast<JsonObject>().ElementAtOrDefault(i)?.Get("Id", -1) ?? -1;
        int itemId = Requested(taskFile[0], 0);
        // The expected producers are the file tasks that request the same item in any of their
        // first 20 slots.
        int[] producers = FileIds(t => Enumerable.Range(0, 20).Any(i => Requested(t, i) == itemId));
        Assert.NotEmpty(producers);
        Assert.Equal(producers, Ids(tasks.GetProducers(DataManager.items[itemId])));

        // With L = 2 and R = 1, the boat formula gives 30 + 10*(1*2+2) = 70.
        var L = new Expression.Arg("L", 2);
        var R = new Expression.Arg("R", 1);
        var boat = tasks.Settings.Find(s => s.Category == QuestType.Boat);
        var order = tasks.Settings.Find(s => s.Category == QuestType.Order);
        Assert.Equal(30 + 10 * (1 * 2 + 2), boat.TaskPrice.Evaluate(L, R), 9);               // file: "30 + 10*(R*2+L)"
        // 2^1.3 is about 2.46, so the default order price is about 50 + 25*5.46 = 186.6.
        Assert.Equal(50 + 25 * (1 * 3 + Math.Pow(2, 1.3)), order.TaskPrice.Evaluate(L, R), 9); // not in the file: the default
        Assert.Equal(2, order.CurrencyRewards[1].Type.id);                                    // file: "E * C"
        Assert.Equal(12, order.CurrencyRewards[1].PriceFormula.Evaluate(new Expression.Arg("E", 3), new Expression.Arg("C", 4)));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData("1 + 2 * 3", 7)]          // precedence
    [InlineData("8 - 2 - 1", 5)]          // left to right
    [InlineData("2 ^ 3 ^ 2", 512)]        // power, right to left
    [InlineData("min(L, 9, SF + 2)", 4)]  // a function
    [InlineData("2 * -L", -8)]            // an argument
    public void FormulasFollowPrecedenceAndTheirArguments(string formula, double expected)
    {
        // L is 4 and SF is 3 in every case: min(4, 9, 3 + 2) = 4, 2 * -4 = -8, and 2^3^2 is read
        // as 2^9 = 512, not 8^2 = 64.
        var value = new Expression(formula).Evaluate(new Expression.Arg("L", 4), new Expression.Arg("SF", 3));
        Assert.Equal(expected, value, 9);
    }

    [Fact]
    public void RoundingDownAbsorbsFloatError()
    {
        // In doubles, 0.29 * 100 comes out just under 29, yet 29 is expected; -2.5 goes down to -3
        // rather than toward zero.
        Assert.Equal(29, new Expression("0.29 * 100").EvaluateToInt());
        Assert.Equal(-3, new Expression("-2.5").EvaluateToInt());
    }

    [Theory]
    [InlineData("1 +", typeof(FormatException))]
    [InlineData("(1 + 2", typeof(FormatException))]
    [InlineData("2 3", typeof(FormatException))]
    [InlineData("1..2", typeof(FormatException))]
    [InlineData("sqrt(4)", typeof(FormatException))]
    [InlineData("l * 2", typeof(ArgumentException))]
    [InlineData(" ", typeof(InvalidOperationException))]
    public void BadFormulasThrow(string formula, Type error)
    {
        // Each malformed case must throw its listed type; lowercase l is not the L argument, so it
        // gives ArgumentException.
        Assert.Throws(error, () => new Expression(formula).Evaluate(new Expression.Arg("L", 1)));
    }
}
