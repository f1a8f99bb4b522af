// Namespaces that files name in a `using` but from which nothing is needed and that nothing defines.
namespace Connector { }
namespace Connector.SocketIO { }
namespace Connector.Serialization { }
namespace Logic { }
namespace Pomelo.DotNetClient { }
namespace SimpleFramework { }
namespace UVScript.Runtime { }
namespace DarkTonic.MasterAudio { }
namespace D2P_Enums { }
namespace Database { }
namespace Spine.Unity { }
namespace DG.Tweening.Plugins.Options { }
namespace DG.Tweening.Plugins.Core.PathCore { }
namespace T2PChat.Data.Messages.Server { }
namespace T2PChat.Data.Messages.Nomal { }
