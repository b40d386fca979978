namespace Mimenia.SDK.Inventory
{
}
