// Stand-in for UnityEngine.Animator (Unity engine): records the state last played.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string PlayedState { get; private set; }

        public void Play(string stateName)
        {
            PlayedState = stateName;
        }
    }
}
