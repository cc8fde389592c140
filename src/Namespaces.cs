// Namespaces that the game's files only import; nothing is used from them, so each is declared
// here once, empty, for the using lines to resolve.
namespace MiriVio { }
namespace FenroRel { }
namespace MarchingBytes { }
namespace com.ootii.Messages { }
namespace DxLevelEditor { }
namespace ExcelDatabase.Define { }
namespace UI.Cartoon { }
namespace UI.WarmGuide { }
namespace LittleGame { }
namespace Data.Misssion { }
namespace Game.Audio { }
namespace Game.Language { }
namespace Game.Log { }
namespace Game.Tasks { }
namespace UnityEngine.RectTransformExtensions { }
namespace UnityEngine.AI { }
