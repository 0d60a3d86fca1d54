// Stand-in for Unity UI Extensions' scroll snaps and NicerOutline: pages are the content's children; no scrolling motion or mesh effect.
namespace UnityEngine.UI.Extensions
{
    public abstract class ScrollSnapBase : MonoBehaviour
    {
        // The page container (the scroll view's content); this object's transform when unset.
        public Transform content;
        public int CurrentPage { get; private set; }

        Transform Pages => content != null ? content : transform;

        public void AddChild(GameObject go) => go.transform.SetParent(Pages, false);

        // Moves to a page that exists; other indices are ignored.
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex >= 0 && screenIndex < Pages.childCount) CurrentPage = screenIndex;
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase { }
    public class VerticalScrollSnap : ScrollSnapBase { }
    public class NicerOutline : Shadow { }
}
