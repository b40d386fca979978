// The namespace the first-commit files import; no type of it is called.
namespace Mimenia.SDK.Inventory
{
}
