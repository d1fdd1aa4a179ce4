// Stand-in for the Unity engine: the UI, navigation and scene-loading types that the game's scripts
// call.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 destination;
        bool moving;

        public void SetDestination(Vector3 target)
        {
            destination = target;
            moving = true;
        }
        // Walks straight to the destination at speed, facing it.
        void Update()
        {
            Vector3 way = destination - transform.position;
            if (!moving || way.sqrMagnitude == 0)
            {
                return;
            }
            transform.rotation = Quaternion.LookRotation(way);
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name)
        {
            Host.sceneToLoad = name;
        }
    }
}
