// Stand-in markers for outside libraries: namespaces that the game's files import but whose types
// they never use, so that the using lines compile. Compiled into the game assembly.
namespace NCalc { }
namespace DG.Tweening { }
namespace ExitGames.Client.Photon { }
namespace ExitGames.Client.Photon.StructWrapping { }
namespace Barebones.MasterServer { }
namespace GoogleMobileAds.Api { }
namespace MQTTnet.Adapter { }
namespace MQTTnet.Diagnostics { }
namespace UnityEngine.Serialization { }
namespace UnityEngine.Assertions { }
