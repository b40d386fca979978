// The namespace Mimenia.SDK.ReferencedData is imported by UIChristmasTree; nothing in it is used.
namespace Mimenia.SDK.ReferencedData
{
}
