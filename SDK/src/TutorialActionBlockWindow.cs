/*
 * Tutorial step that blocks the listed window types from opening. Each window gets a CanOpen veto
 * that shows the block text as soaring text and returns false. Only one block set is held at a
 * time, in static fields. A new step first detaches the previous windows, and an empty Types list
 * clears the block. When the tutorial that set the block ends, the veto is removed from its
 * windows.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using JetBrains.Annotations;

public class TutorialActionBlockWindow : TutorialAction
{
    public const string Name = "Windows/Block";

    [TypeSerialisedFilter(typeof (WindowBase), false)] public TypeSerialized[] Types;
    public StringLocale BlockText;

    private static WindowBase[] wnds;
    private static ITutorialStageController BlockOwner;
    private static StringLocale BlockMessage;

    static TutorialActionBlockWindow()
    {
        // A static constructor subscribes once, before the class is first used, so the end handler
        // is never added twice.
        Tutorials.OnEnd += TutorialsOnOnEnd;
    }

    protected override void Begin()
    {
        if (wnds != null)
        {
            foreach (var _windowBase in wnds)
            {
                _windowBase.CanOpen -= CanOpen;
            }
        }

        if (Types.Length > 0)
        {
            BlockOwner = Root;
            BlockMessage = BlockText;

            wnds = new WindowBase[Types.Length];
            for (int _i = Types.Length - 1; _i >= 0; _i--)
            {
                wnds[_i] = GUIManager.Instance.GetWindow(Types[_i]);
                wnds[_i].CanOpen += CanOpen;
            }
        }
        else
        {
            BlockOwner = null;
            BlockMessage = null;
            wnds = null;
        }
        
        Complete();
    }

    private static bool CanOpen()
    {
        SoaringText.instance.Init(BlockMessage);
        return false;
    }

    private static void TutorialsOnOnEnd(Tutorial _tutorial, int _runs)
    {
        // Only the end of the tutorial that owns the current block lifts it. The static fields
        // themselves are left unchanged.
        if (BlockOwner != null && ReferenceEquals(BlockOwner, _tutorial) && wnds != null)
        {
            foreach (WindowBase _windowBase in wnds)
            {
                _windowBase.CanOpen -= CanOpen;
            }
        }
    }
}
