// The item slot files import this namespace; nothing of it is called.
namespace Mimenia.SDK.Craft
{
}
