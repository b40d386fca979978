// The namespace Localize is imported by UIVoteInterface; the localisation helpers themselves
// (Localize, CapitalLocalize) are global extension methods in Helpers.
namespace Localize
{
}
