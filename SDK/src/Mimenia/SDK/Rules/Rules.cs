// The tutorial action files import this namespace; nothing of it is called.
namespace Mimenia.SDK.Rules
{
}
