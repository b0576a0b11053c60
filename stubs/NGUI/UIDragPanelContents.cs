// Stand-in for NGUI's UIDragPanelContents: marks an item of a draggable panel (no dragging here).
public class UIDragPanelContents : UnityEngine.MonoBehaviour
{
}
