// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game and the host's `key` input name, with the engine's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Escape = 27,
        Space = 32
    }
}
