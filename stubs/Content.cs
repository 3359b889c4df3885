// Stand-in for the XNA Framework 1.0 (Microsoft.Xna.Framework.Content): the content pipeline's
// assets (font, textures, shaders) are art that is not in the repository, so Load hands back a
// blank placeholder of the asked type.
using System;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public ContentManager(IServiceProvider serviceProvider) { }

        public T Load<T>(string assetName) => (T)Activator.CreateInstance(typeof(T), true);

        public void Unload() { }
    }
}
