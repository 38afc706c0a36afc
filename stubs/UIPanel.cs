// Stand-in for NGUI's UIPanel: the root that draws its widgets.
public class UIPanel : UnityEngine.MonoBehaviour
{
}
