// Stand-in for the XNA Framework 1.0 (Microsoft.Xna.Framework): the game loop and the device
// manager. Run keeps XNA's order; the device it creates draws nothing.
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One }

    /// <summary>
    /// This GameTime has no members, and Run passes the same object to every frame, unlike XNA's,
    /// which carries the elapsed and total time.
    /// </summary>
    public class GameTime
    {
    }

    public class Game
    {
        internal GraphicsDeviceManager graphics;
        bool exiting;

        public IServiceProvider Services { get; } = new ServiceContainer();

        public void Run()
        {
            graphics.CreateDevice();
            Initialize();
            GameTime time = new GameTime();
            Stopwatch clock = Stopwatch.StartNew();
            for (long frame = 1; !exiting; frame++)
            {
                Update(time);
                if (!exiting)
                    Draw(time);
                long wait = frame * 1000 / 60 - clock.ElapsedMilliseconds;
                if (wait > 0)
                    Thread.Sleep((int)wait);
            }
            UnloadGraphicsContent(true);
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            LoadGraphicsContent(true);
        }

        protected virtual void LoadGraphicsContent(bool loadAllContent) { }
        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager
    {
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public GraphicsDevice GraphicsDevice { get; private set; }

        public GraphicsDeviceManager(Game game)
        {
            game.graphics = this;
        }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
