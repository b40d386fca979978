// Building entity classes live in Mimenia.SDK.Entities; this namespace is only imported (UIMainInterface).
namespace Mimenia.SDK.Entities.BuildingTypes
{
}
