// Namespaces some files import but that hold none of the types they use.
namespace Mimenia.SDK.GUI.Hint { }
namespace Mimenia.SDK.GUI.Animations { }
namespace Mimenia.SDK.Krestiki { }
namespace Mimenia.SDK.UI { }
