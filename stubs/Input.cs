// Stand-in for the XNA Framework 1.0 (Microsoft.Xna.Framework.Input): the gamepad. It reports
// Back released unless a test sets State.
namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons
    {
        public ButtonState Back;
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons;
    }

    public static class GamePad
    {
        public static GamePadState State;

        public static GamePadState GetState(PlayerIndex playerIndex) => State;
    }
}
