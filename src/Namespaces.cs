// The game's own namespaces that files import without using a type from them: one declaration
// each, so that the using lines compile.
namespace Norletra { }
namespace Norletra.Models { }
namespace Norletra.Events { }
namespace Game { }
namespace Global { }
namespace Cooperation { }
namespace MapKeys { }
namespace Security { }
namespace SimpleUI { }
namespace LinqTools { }
namespace CrownsLib.Exts { }
namespace Renlato.Extensions { }
namespace BuildingEvents { }
namespace com.brimelio.ExceptionHandler { }
namespace mqtt { }
namespace UberSignalR { }
