/*
 * Display choice for item changes; ClaimDropAll passes Drop.
 */
namespace Mimenia.SDK.Items
{
    public enum DisplayType
    {
        Default,
        Normal,
        Drop,
        NoEffects
    }
}
