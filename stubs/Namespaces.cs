// Stand-in for the XNA Framework 1.0: namespaces that the demo's using lines name and nothing
// in it calls; each holds one empty type so that it exists.
namespace Microsoft.Xna.Framework.GamerServices { public static class Guide { } }
namespace Microsoft.Xna.Framework.Media { public static class MediaPlayer { } }
namespace Microsoft.Xna.Framework.Net { public class NetworkSession { } }
namespace Microsoft.Xna.Framework.Storage { public class StorageDevice { } }
