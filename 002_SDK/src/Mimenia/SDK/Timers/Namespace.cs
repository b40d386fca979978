namespace Mimenia.SDK.Timers
{
}
