namespace Mimenia.SDK.Gamble
{
}
